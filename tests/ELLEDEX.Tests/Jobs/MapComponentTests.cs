using Bunit;
using Blazor.Mapbox;
using ELLEDEX.Client.Shared.Services.Implementation;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Client.Shared.Shared;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.PriceBand;
using ELLEDEX.Shared.Models.Site;
using ELLEDEX.Tests.Harness;
using Microsoft.JSInterop;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ELLEDEX.Tests.Jobs;

public class MapComponentTests
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>
    /// One GeoJSON feature carrying regionid and name, as the map's rendered-features query returns
    /// it.
    /// </summary>
    private static string Region(int id, string name) =>
        JsonSerializer.Serialize(new[] { new { type = "Feature", properties = new { regionid = id, name } } });

    /// <summary>
    /// The map as Index places it, loaded over region 1, with Unleaded chosen; onMapLoad does
    /// Index's part when the map has loaded.
    /// </summary>
    private static async Task<IRenderedComponent<PricingMapComponent>> LoadMap(App app, List<SiteLabel> clicked, List<PriceRevealProperties> revealed, Func<PricingMapComponent, Task>? onMapLoad = null)
    {
        // A query naming the counties layer finds region 1; a query of any other layer finds no
        // features.
        app.Storage.Map.Features = layers => layers.Contains("counties") ? Region(1, "Brisbane North") : "[]";
        // map is declared before rendering so the load callback can reach it; the callback only
        // runs after Render has returned and map is set.
        IRenderedComponent<PricingMapComponent>? map = null;
        map = app.Render<PricingMapComponent>(p => p
            .Add(c => c.OnSiteClick, clicked.Add)
            .Add(c => c.OnPriceReveal, revealed.Add)
            .Add(c => c.OnMapLoadCallback, _ => onMapLoad?.Invoke(map!.Instance) ?? Task.CompletedTask));
        // Runs the load callback on the renderer's dispatcher, as the map's load event would.
        await map.InvokeAsync(() => map.FindComponent<MapboxMap>().Instance.OnLoadCallback());
        // The map finishes loading without rendering again, so its flag is polled.
        for (var waited = TimeSpan.Zero; !map.Instance.MapLoaded && waited < Wait; waited += TimeSpan.FromMilliseconds(50))
        {
            await Task.Delay(50);
        }

        Assert.True(map.Instance.MapLoaded);
        return map;
    }

    [Fact]
    public async Task FuelChange_DrawsTheRegionsSitesInTheBandsOfTheirPrices()
    {
        await using var app = new App();
        var map = await LoadMap(app, [], []);
        // Public prices of sites 101 to 105 for fuel 2 are loaded before the bands are drawn.
        await app.Get<IPriceHelper>().LoadPublicPrices([101, 102, 103, 104, 105], 2);

        PriceBandRegionEventCallback? bands = null;
        await map.InvokeAsync(async () => bands = await map.Instance.FuelChange(new PricingMapFuel { FuelId = 2 }));

        // Region 1 comes from the counties query; the region has five price bands.
        Assert.Equal((1, 5), (bands!.RegionId, bands.PriceBands.Count));
        var expected = app.State.PriceBands(1, 2, DateTime.MinValue).SiteBands.ToDictionary(s => s.SiteId, s => s.Band);
        // Each drawn feature carries its SiteId and its band in PB.
        var drawn = app.Storage.Map.Source("Source_1").GetProperty("features").EnumerateArray()
            .ToDictionary(f => f.GetProperty("properties").GetProperty("SiteId").GetInt32(), f => f.GetProperty("properties").GetProperty("PB").GetInt32());
        Assert.Equal(expected.OrderBy(b => b.Key), drawn.OrderBy(b => b.Key));
    }

    [Fact]
    public async Task FuelChange_WithoutARegion_GivesNoBands()
    {
        await using var app = new App();
        // Never loaded, so no region has been found.
        var map = app.Render<PricingMapComponent>();

        // bands starts non-null, so the null assertion shows FuelChange returned null rather than
        // that nothing was assigned.
        PriceBandRegionEventCallback? bands = new(0, "", 0, []);
        await map.InvokeAsync(async () => bands = await map.Instance.FuelChange(new PricingMapFuel { FuelId = 2 }));

        Assert.Null(bands);
    }

    [Fact]
    public async Task SiteClick_PicksTheTopSiteAndItsRevealCountsAgainstTheQuota()
    {
        await using var app = new App();
        await app.SignInAsync();
        List<SiteLabel> clicked = [];
        List<PriceRevealProperties> revealed = [];
        var map = await LoadMap(app, clicked, revealed);
        await map.InvokeAsync(() => map.Instance.FuelChange(new PricingMapFuel { FuelId = 2 }));

        // Three sites under the click: the highest order wins, and of two equal the first.
        var sites = app.Storage.Map.Source("Source_1").GetProperty("features").EnumerateArray().Take(3)
            .Select((f, i) => { var node = JsonNode.Parse(f.GetRawText())!; node["properties"]!["O"] = i == 0 ? 1500 : 1900; return node; })
            .ToList();
        // The click's feature query now finds these three sites.
        app.Storage.Map.Features = layers => layers.Contains("counties") ? Region(1, "Brisbane North") : new JsonArray([.. sites]).ToJsonString();
        var click = new { lngLat = new { lng = 153.0, lat = -27.35 }, point = new { x = 100, y = 100 } };
        await map.InvokeAsync(() =>
        {
            app.Storage.Map.Fire(MapboxMap.Events.MouseDown);
            app.Storage.Map.Fire(MapboxMap.Events.MouseUp, click);
            app.Storage.Map.Fire(MapboxMap.Events.MoveEnd);
        });

        var expected = sites[1]["properties"]!["SiteId"]!.GetValue<int>();
        map.WaitForAssertion(() => Assert.Equal(expected, Assert.Single(clicked).SiteId), Wait);

        await map.InvokeAsync(() => map.Instance.RevealPrice(expected, false, true));
        var reveal = Assert.Single(revealed);
        // Prices are held in tenths: 1865 becomes 186.5 and is shown as "186.5".
        Assert.Equal((app.State.PriceOf(expected, 2)!.Value.Point.Price / 10m).ToString("###.0"), reveal.Price);
        // The reveal uses one of the daily quota.
        Assert.Equal(app.State.Data.DailyRevealQuota - 1, reveal.QuotaRemaining);
    }

    [Fact]
    public async Task UserLocation_IsDrawnOnLoadAndAfterAStyleLoadAndNoLongerOnceTheMapIsGone()
    {
        await using var app = new App();
        var geolocation = (GeolocationService)app.Get<IGeolocationService>();
        // Counts addLayer calls whose second argument holds the user location layer.
        int Drawn() => app.Storage.Map.Calls.Count(c => c.Identifier == "addLayer" && ((string)c.Args[1]!).Contains("Layer_userLocationLayer"));

        // As Index does: the position found while the map loads is shown.
        var map = await LoadMap(app, [], [], m => m.GeolocateTriggered(new Blazor.Mapbox.Models.LngLat { Lat = -27.39f, Lng = 153.0f }));
        map.WaitForAssertion(() => Assert.Equal(1, Drawn()), Wait);
        // A style load draws the layer again, so the count goes from 1 to 2.
        await map.InvokeAsync(() => app.Storage.Map.Fire(MapboxMap.Events.StyleLoad));
        map.WaitForAssertion(() => Assert.Equal(2, Drawn()), Wait);

        await app.Context.DisposeComponentsAsync();
        // Once the components are gone, a position update must make no further map call; the delay
        // gives a late handler time to show itself.
        var calls = app.Storage.Map.Calls.Count;
        geolocation.OnPositionUpdated(new GeolocationCoordinates(-27.40, 153.1));
        await Task.Delay(200);
        Assert.Equal(calls, app.Storage.Map.Calls.Count);
    }

    [Fact]
    public async Task Locate_GivesTheBrowsersPositionAndAFailedRequestEndsCleanly()
    {
        await using var app = new App();
        var geolocation = (GeolocationService)app.Get<IGeolocationService>();

        // With no position set in Storage the request throws.
        await Assert.ThrowsAsync<JSException>(geolocation.GetGeolocationCoordinates);
        app.Storage.Position = new GeolocationCoordinates(-27.47, 153.02);
        Assert.Equal(app.Storage.Position, await geolocation.GetGeolocationCoordinates());

        await geolocation.DisposeAsync();
    }

    [Fact]
    public async Task SiteDetails_FollowsGreyScaleUntilItIsGone()
    {
        await using var app = new App();
        var preferences = app.Get<IUserPreferenceService>();
        var details = app.Render<SiteDetails>();
        await details.InvokeAsync(() => details.Instance.SetSiteLabel(new SiteLabel { SiteId = 101, Name = "Northway Sandgate", PriceBand = 2, Price = "186.5" }));

        await details.InvokeAsync(() => preferences.HandleGreyScaleModeChanged(true));
        // The instance is kept so it can still be read after disposal.
        var shown = details.Instance;
        Assert.EndsWith("pin-2-grey.png", shown.PriceBandImage);

        await app.Context.DisposeComponentsAsync();
        await preferences.HandleGreyScaleModeChanged(false);
        // After disposal the component no longer follows the setting, so it stays grey.
        Assert.EndsWith("pin-2-grey.png", shown.PriceBandImage);
    }
}
