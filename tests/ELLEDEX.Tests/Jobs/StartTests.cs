/*
 * Checks start-up wiring: every service the pages inject resolves from the harness container,
 * settings and localized strings load, and the version check answers for the running app version.
 */
using Blazored.LocalStorage;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models.Options;
using ELLEDEX.Tests.Harness;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace ELLEDEX.Tests.Jobs;

public class StartTests
{
    [Fact]
    public async Task EveryServiceThePagesInject_ResolvesThroughTheRealRegistration()
    {
        await using var app = new App();
        Type[] injected =
        [
            typeof(ApplicationSettings), typeof(PriceEntryApplicationSettings), typeof(IMMServerAPI), typeof(IContactUsService),
            typeof(IChartService), typeof(IPricingRegionService), typeof(IPricingService), typeof(IStorageService),
            typeof(IUserPreferenceService), typeof(ISessionService), typeof(IUserAgentService), typeof(IMapBoxSettingsService),
            typeof(IPriceHelper), typeof(IPriceRegionHelper), typeof(IHttpClientInterceptorService), typeof(ISnackbar),
            typeof(IDialogService), typeof(IBrowserViewportService), typeof(ILocalStorageService), typeof(IStringLocalizer<Global>)
        ];

        // GetService returns null for an unregistered type rather than throwing, so a missing
        // registration fails this assertion for that type.
        Assert.All(injected, type => Assert.NotNull(app.Context.Services.GetService(type)));
        Assert.Equal("1.0.0", app.Get<ApplicationSettings>().AppVersion);
        Assert.Equal(100000, app.Get<PriceEntryApplicationSettings>().MaxDistance);

        var localizer = app.Get<IStringLocalizer<Global>>();
        // ResourceNotFound is false only when the key is found, so these two keys confirm the
        // resources are loaded.
        Assert.False(localizer["Profile.UpdatePassword.Success"].ResourceNotFound);
        Assert.False(localizer["MapsLayers.MapboxNavigationNight.Label"].ResourceNotFound);
    }

    [Fact]
    public async Task VersionCheck_AsksTheServerForThisAppVersion()
    {
        await using var app = new App();

        var versions = await app.Get<IMMServerAPI>().GetVersions();

        // The version read from settings must be supported, while 0.9.0 is not and must come with
        // an update message.
        Assert.True(versions[app.Get<ApplicationSettings>().AppVersion!].IsSupported);
        Assert.False(versions["0.9.0"].IsSupported);
        Assert.NotEmpty(versions["0.9.0"].UpdateMessage);
    }
}
