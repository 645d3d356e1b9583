using Bunit;
using ELLEDEX.Client.Shared.Extensions;
using ELLEDEX.Client.Shared.Services.Implementation;
using ELLEDEX.Client.Shared.Services.Interface;
using ElroZa.Web.Server;
using ElroZaApp.Services;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using MudBlazor;
using SignIn;

namespace ELLEDEX.Tests.Harness;

/// <summary>
/// The program as the example host joins it: 002's settings, the library's registrations, the
/// sign-in stand-in, and the server stand-in in process behind the named client.
/// </summary>
public sealed class App : IAsyncDisposable
{
    public WebApplicationFactory<Program> Server { get; }

    public BunitContext Context { get; } = new();

    public BrowserStorage Storage { get; } = new();

    public List<string> ServerLog { get; } = [];

    public App()
    {
        // Server log lines are captured so tests can read what only the server logs, such as the
        // verification codes ProfileTests reads back.
        Server = new WebApplicationFactory<Program>().WithWebHostBuilder(b =>
            b.ConfigureLogging(l => l.AddProvider(new LogCapture(ServerLog))));
        // The production settings file is read first and the in-memory values are added after it,
        // so these three keys take the place of the file's values.
        var configuration = new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.PRODAU.json"))
            .AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["ApiUrl"] = "http://localhost/",
                ["SignIn:UserId"] = "1",
                ["SignIn:AccessToken"] = "test-user-token-1"
            })
            .Build();

        var services = Context.Services;
        services.BindApplicationSettings<SignInSettings>(configuration, "SignIn");
        services.AddAuthorizationCore();
        services.AddSingleton<SignInStandIn>();
        // One SignInStandIn serves all three interfaces, so signing in through
        // IAuthorisationService changes what the token and authentication state providers report.
        services.AddScoped<AuthenticationStateProvider>(s => s.GetRequiredService<SignInStandIn>());
        services.AddScoped<IAccessTokenProvider>(s => s.GetRequiredService<SignInStandIn>());
        services.AddScoped<IAuthorisationService>(s => s.GetRequiredService<SignInStandIn>());
        services.AddScoped<IGeolocationService, GeolocationService>();
        services.AddScoped<IDeviceInfoProvider, MauiDeviceInfoProvider>();
        services.AddScoped<ICookieConsentService, AllAllowedCookieConsentService>();
        services.AddMauiHybridServices(configuration);
        services.AddMauiHybridHttpClient(configuration["ApiUrl"]);
        // The named API client's primary handler is the in-process server's, so its requests never
        // leave the test.
        services.AddHttpClient(ServiceCollectionExtensions.ApiClientName)
            .ConfigurePrimaryHttpMessageHandler(() => Server.Server.CreateHandler());
        // Every JS interop call the components make goes to Storage.
        services.AddSingleton<IJSRuntime>(Storage);
    }

    public T Get<T>() where T : notnull => Context.Services.GetRequiredService<T>();

    /// <summary>
    /// A component as MainLayout shows it: beside the popover provider, with the theme cascaded.
    /// </summary>
    public IRenderedComponent<T> Render<T>(Action<ComponentParameterCollectionBuilder<T>>? parameters = null) where T : IComponent
    {
        // Each call renders another popover provider before the component.
        Context.Render<MudPopoverProvider>();
        return Context.Render<T>(p =>
        {
            p.AddCascadingValue(new MudThemeProvider { Theme = new MudTheme() });
            parameters?.Invoke(p);
        });
    }

    public ServerState State => Server.Services.GetRequiredService<ServerState>();

    public Task SignInAsync() => Get<IAuthorisationService>().LoginAsync();

    public async ValueTask DisposeAsync()
    {
        // Some tests dispose Server themselves before this runs, so it can be disposed a second
        // time here.
        await Context.DisposeAsync();
        await Server.DisposeAsync();
    }

    private sealed class LogCapture(List<string> lines) : ILoggerProvider, ILogger
    {
        public ILogger CreateLogger(string categoryName) => this;
        public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;
        /// <summary>
        /// Lines below Information are dropped, so a value a test reads from ServerLog must be
        /// logged at Information or above.
        /// </summary>
        public bool IsEnabled(LogLevel logLevel) => logLevel >= LogLevel.Information;
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        {
            // The server logs from request threads while a test is running, so adds are
            // serialised.
            lock (lines)
            {
                lines.Add(formatter(state, exception));
            }
        }

        public void Dispose()
        {
        }
    }
}
