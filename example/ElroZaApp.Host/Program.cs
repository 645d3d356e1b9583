// The example host: what 002's MauiProgram and MainPage do, here where MAUI can't run. It reads
// 002's embedded settings (this machine's appsettings.json and the command line override them),
// makes MauiProgram's registrations through the same extension methods, with the sign-in
// stand-in for MobileAuthorisationService and the library's GeolocationService for
// MauiGeolocationService, and shows Main in #app of its host page, as the BlazorWebView does;
// it registers the query value supplier that BlazorWebView brings and AddServerSideBlazor does not.
using ELLEDEX.Client.Shared.Extensions;
using ELLEDEX.Client.Shared.Services.Implementation;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models.Options;
using ElroZaApp;
using ElroZaApp.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Configuration.Json;
using Microsoft.Extensions.FileProviders;
using SignIn;
using System.Reflection;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();
builder.Configuration.Sources.Insert(0, new JsonStreamConfigurationSource
{
    Stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ElroZaApp.appsettings.PRODAU.json")!
});

builder.Services.BindApplicationSettings<AzureB2CConfiguration>(builder.Configuration, "AzureAdB2C");
builder.Services.AddAuthorizationCore();
builder.Services.BindApplicationSettings<SignInSettings>(builder.Configuration, "SignIn");
builder.Services.AddSingleton<SignInStandIn>();
builder.Services.AddScoped<AuthenticationStateProvider>(s => s.GetRequiredService<SignInStandIn>());
builder.Services.AddScoped<IAccessTokenProvider>(s => s.GetRequiredService<SignInStandIn>());
builder.Services.AddScoped<IAuthorisationService>(s => s.GetRequiredService<SignInStandIn>());
builder.Services.AddScoped<IGeolocationService, GeolocationService>();
builder.Services.AddScoped<IDeviceInfoProvider, MauiDeviceInfoProvider>();
builder.Services.AddScoped<ICookieConsentService, AllAllowedCookieConsentService>();
builder.Services.AddMauiHybridServices(builder.Configuration);
builder.Services.AddMauiHybridHttpClient(builder.Configuration["ApiUrl"]);

builder.Services.AddServerSideBlazor(options => options.RootComponents.RegisterForJavaScript<Main>("main"));
builder.Services.AddSupplyValueFromQueryProvider();

var app = builder.Build();
app.UseStaticFiles();
app.UseStaticFiles(new StaticFileOptions
{
    FileProvider = new PhysicalFileProvider(Path.GetFullPath(Path.Combine(app.Environment.ContentRootPath, "..", "..", "stubs", "mapbox-gl"))),
    RequestPath = "/mapbox-gl",
    ContentTypeProvider = new FileExtensionContentTypeProvider { Mappings = { [".geojson"] = "application/geo+json" } }
});
app.MapBlazorHub();
app.MapFallbackToFile("index.html");
app.Run();

public partial class Program;
