/*
 * Builds the MauiApp. It registers the App type with Sentry reporting, fonts and the Blazor web
 * view, loads settings from a JSON file embedded in the assembly, then registers authentication,
 * device, consent, geolocation and HTTP services. The embedded configuration must be added before
 * BindApplicationSettings, AddMauiHybridServices and the ApiUrl lookup, since they read it. One
 * MobileAuthorisationService singleton backs three scoped interfaces.
 */
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using ELLEDEX.Client.Shared.Extensions;
using ELLEDEX.Client.Shared.Services.Implementation;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models.Options;
using ElroZaApp.Services;
using Sentry.Maui;
using System.Reflection;
using Microsoft.AspNetCore.Components.WebView.Maui;
using Sentry;
using System;

namespace ElroZaApp
{
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            builder.UseMauiApp<App>().UseSentry(options =>
            {
                options.Dsn = "https://00000000000000000000000000000000@o0.ingest.sentry.io/0";
                options.Environment = "PRODAU";
                // 0.05 traces about one transaction in twenty.
                options.TracesSampleRate = 0.05;
            }).ConfigureFonts(fonts =>
			{
				fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
			});
            builder.Services.AddMauiBlazorWebView();
            builder.Services.AddBlazorWebViewDeveloperTools();
            // The file name becomes the resource name "ElroZaApp.appsettings.PRODAU.json" inside
            // BuildMauiConfiguration.
            builder.Configuration.AddConfiguration(BuildMauiConfiguration("appsettings.PRODAU.json"));

            builder.Services.BindApplicationSettings<AzureB2CConfiguration>(builder.Configuration, "AzureAdB2C");

            builder.Services.AddAuthorizationCore();
            builder.Services.AddSingleton<MobileAuthorisationService>();
            // Each scoped registration resolves the same singleton, so
            // AuthenticationStateProvider, IAccessTokenProvider and IAuthorisationService share
            // one authentication state.
            builder.Services.AddScoped<AuthenticationStateProvider>(s => s.GetRequiredService<MobileAuthorisationService>());
            builder.Services.AddScoped<IAccessTokenProvider>(s => s.GetRequiredService<MobileAuthorisationService>());
            builder.Services.AddScoped<IAuthorisationService>(s => s.GetRequiredService<MobileAuthorisationService>());
            builder.Services.AddSingleton<SentryHttpMessageHandler>();
            builder.Services.AddSingleton<IGeolocationService, MauiGeolocationService>();

            builder.Services.AddScoped<IDeviceInfoProvider, MauiDeviceInfoProvider>();
            builder.Services.AddScoped<ICookieConsentService, AllAllowedCookieConsentService>();

            builder.Services.AddMauiHybridServices(builder.Configuration);

            // The indexer yields null if the loaded configuration has no ApiUrl key.
            builder.Services.AddMauiHybridHttpClient(builder.Configuration["ApiUrl"]);

            return builder.Build();
        }

        private static IConfigurationRoot BuildMauiConfiguration(string file)
        {
            // The resource name is the assembly's namespace prefix plus the file name.
            // GetManifestResourceStream returns null when no resource has that name.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream($"ElroZaApp.{file}"))
            {
                // Build loads the JSON immediately, so the values are already read when the stream
                // is disposed on leaving the using block.
                return new ConfigurationBuilder()
                    .AddJsonStream(stream)
                    .Build();
            }
        }
    }
}
