using Blazored.LocalStorage;
using ELLEDEX.Client.Shared.Helper;
using ELLEDEX.Client.Shared.Services.Implementation;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models.Options;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor.Services;
using Toolbelt.Blazor.Extensions.DependencyInjection;

namespace ELLEDEX.Client.Shared.Extensions;

/// <summary>
/// The library's registrations, made by the host app beside its own (sign-in, geolocation,
/// device info, cookie consent).
/// </summary>
public static class ServiceCollectionExtensions
{
	public const string ApiClientName = "ElroZa.Web.Server";

	/// <summary>
	/// Binds the section into one instance that is injected as it is.
	/// </summary>
	public static IServiceCollection BindApplicationSettings<T>(this IServiceCollection services, IConfiguration configuration, string sectionName)
		where T : class, new()
	{
		var settings = new T();
		configuration.GetSection(sectionName).Bind(settings);
		return services.AddSingleton(settings);
	}

	public static IServiceCollection AddMauiHybridServices(this IServiceCollection services, IConfiguration configuration)
	{
		services.AddMudServices();
		services.AddLocalization();
		services.AddBlazoredLocalStorage();
		services.AddTelerikBlazor();
		services.AddHttpClientInterceptor();
		services.AddCascadingAuthenticationState();

		services.BindApplicationSettings<ApplicationSettings>(configuration, nameof(ApplicationSettings));
		services.BindApplicationSettings<PriceEntryApplicationSettings>(configuration, nameof(PriceEntryApplicationSettings));

		services.AddScoped<IHttpClientInterceptorService, HttpClientInterceptorService>();
		services.AddScoped<IMMServerAPI, MMServerHttpAPI>();
		services.AddScoped<IContactUsService, ContactUsService>();
		services.AddScoped<IChartService, ChartService>();
		services.AddScoped<IPricingRegionService, PricingRegionService>();
		services.AddScoped<IPricingService, PricingService>();
		services.AddScoped<IStorageService, StorageService>();
		services.AddScoped<IUserPreferenceService, UserPreferenceService>();
		services.AddScoped<ISessionService, SessionService>();
		services.AddScoped<IUserAgentService, UserAgentService>();
		services.AddScoped<IMapBoxSettingsService, MapBoxSettingsService>();
		services.AddScoped<IPriceHelper, PriceHelper>();
		services.AddScoped<IPriceRegionHelper, PriceRegionHelper>();
		return services;
	}

	/// <summary>
	/// The web server's client at apiUrl (ending in "/"), with the interceptor on each request; the
	/// services that take a plain HttpClient get this client too.
	/// </summary>
	public static IServiceCollection AddMauiHybridHttpClient(this IServiceCollection services, string? apiUrl)
	{
		services.AddHttpClient(ApiClientName, client => client.BaseAddress = new Uri(apiUrl!)).EnableIntercept();
		services.AddScoped(sp => sp.GetRequiredService<IHttpClientFactory>().CreateClient(ApiClientName));
		return services;
	}
}
