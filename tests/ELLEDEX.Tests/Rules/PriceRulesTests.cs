/*
 * Drives the client price helpers through an in-process App harness. The tests cover tenths-based
 * price conversion, great-circle distance, which cached price wins between a user's entry and the
 * public one, combined-fuel lookup, and expiry of cached price bands. Each async test builds and
 * disposes its own App, so no cached state carries over between tests.
 */
using ELLEDEX.Client.Shared.Helper;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.PriceEntry;
using ELLEDEX.Tests.Harness;

namespace ELLEDEX.Tests.Rules;

public class PriceRulesTests
{
    [Fact]
    public void PriceConversion_KeepsTenthsAndRefusesOverflow()
    {
        // Prices are held as integer tenths, so 185.9 becomes 1859 and converts back exactly.
        Assert.Equal(1859, 185.9m.DecimalToInt());
        Assert.Equal(185.9m, 1859.IntToDecimal());
        // 185.94 times ten is 1859.4, and the try form yields 1859.
        Assert.True(185.94m.TryDecimalToInt(out var rounded));
        Assert.Equal(1859, rounded);
        // 300,000,000 times ten is 3,000,000,000, which is above int.MaxValue (2,147,483,647), so
        // the try form reports false.
        Assert.False(300_000_000m.TryDecimalToInt(out _));
    }

    [Fact]
    public void Distance_IsTheGreatCircleDistanceInMetres()
    {
        var brisbane = new GeolocationCoordinates(-27.4698, 153.0251);
        var goldCoast = new GeolocationCoordinates(-28.0167, 153.4000);

        Assert.Equal(0, brisbane.GetDistanceBetweenCoordinates(brisbane));
        // The points are about 0.55° of latitude and 0.37° of longitude apart, which the test
        // expects to be 70 to 72 km.
        Assert.InRange(brisbane.GetDistanceBetweenCoordinates(goldCoast), 70_000, 72_000);
    }

    [Fact]
    public async Task CachedPrice_TheNewerOfTheUsersAndThePublicPriceWins()
    {
        await using var app = new App();
        await app.SignInAsync();
        var prices = app.Get<IPriceHelper>();
        // Captured before any update, so a later 1650 can only have come from the upload.
        var published = await prices.GetPrice(101, 2, isPublic: true, revealPrice: false, loggedIn: false);

        // The user's own price becomes the cached price straight away.
        await prices.UpdateUserPrice([new UserSiteFuelPrice { SiteId = 101, FuelId = 2, Price = 1700 }]);
        Assert.Equal(1700, (await prices.GetCachedPrice(101, 2))!.Price);

        var payload = new PriceEntryPayload { SurveyEntityId = 101 };
        payload.FuelPrices.Add(new() { FuelId = 2, EnteredPrice = 1650 });
        await app.Get<IMMServerAPI>().UploadPriceEntry(payload);
        // Reloading public prices brings in the newer uploaded 1650, which displaces the user's
        // 1700.
        await prices.LoadPublicPrices([101], 2);

        Assert.NotEqual(published!.Price, 1650);
        Assert.Equal(1650, (await prices.GetCachedPrice(101, 2))!.Price);
    }

    [Fact]
    public async Task CombinedFuel_LooksUpEachMemberFuel()
    {
        await using var app = new App();
        var prices = app.Get<IPriceHelper>();

        // Fuel 999 expands to its members 2 and 12, while an ordinary fuel id maps to itself
        // alone.
        Assert.Equal([2, 12], prices.CheckForHardCodedCombinedFuel(999));
        Assert.Equal([3], prices.CheckForHardCodedCombinedFuel(3));

        await prices.LoadPublicPrices([101], 12);
        var combined = await prices.GetCachedPrice(101, 999);

        // Only fuel 12 was loaded, so the combined fuel's cached price matches fuel 12's price in
        // the harness state.
        Assert.Equal(app.State.PriceOf(101, 12)!.Value.Point.Price, combined!.Price);
    }

    [Fact]
    public async Task PriceBands_AreKeptUntilTheyExpireAndKeptWhenNotModified()
    {
        await using var app = new App();
        var regions = app.Get<IPriceRegionHelper>();

        // Within the expiry window, the helper returns the identical cached instance.
        var first = await regions.GetPriceBands(1, 2);
        Assert.Same(first, await regions.GetPriceBands(1, 2));

        // At 20 minutes old, the helper keeps the same object but refreshes its date, which fits a
        // not-modified reply.
        first.LastUpdatedDate = DateTime.UtcNow.AddMinutes(-20);
        var refreshed = await regions.GetPriceBands(1, 2);

        Assert.Same(first, refreshed);
        Assert.True(refreshed.LastUpdatedDate > DateTime.UtcNow.AddMinutes(-1));

        // At two hours old, the bands are replaced by a new instance.
        first.LastUpdatedDate = DateTime.UtcNow.AddHours(-2);
        Assert.NotSame(first, await regions.GetPriceBands(1, 2));

        // A local time's offset reaches the server, which has nothing newer.
        Assert.True((await app.Get<IPricingRegionService>().GetPricingMapPriceBands(1, 2, DateTime.Now)).NotModified);
    }

    [Fact]
    public async Task GlobalBands_AreKeptUntilTheyExpire()
    {
        await using var app = new App();
        var regions = app.Get<IPriceRegionHelper>();

        var first = await regions.GetPricingRegionGlobalBands(2);
        Assert.NotEmpty(first.PricingRegionGlobalBands);
        Assert.Same(first, await regions.GetPricingRegionGlobalBands(2));

        // Global bands expire by each band's own date, so every band is aged.
        first.PricingRegionGlobalBands.ForEach(b => b.LastUpdatedDate = DateTime.UtcNow.AddHours(-2));
        Assert.NotSame(first, await regions.GetPricingRegionGlobalBands(2));
    }
}
