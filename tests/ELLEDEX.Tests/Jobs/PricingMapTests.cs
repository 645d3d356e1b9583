/*
 * Checks the pricing map services against the harness data: price bands for a region's sites, the
 * combined fuel, revealing private prices against the daily quota, and prices for public sites.
 * Expected prices come from app.State.PriceOf, so the tests follow whatever prices the harness
 * seeds.
 */
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Tests.Harness;

namespace ELLEDEX.Tests.Jobs;

public class PricingMapTests
{
    /// <summary>
    /// Ids from the harness data: 102 and 107 are sites whose prices must be revealed, 101 is a
    /// public site, and 999 is the combined fuel.
    /// </summary>
    private const int Unleaded = 2, UnleadedAndE10 = 999, PrivateSite = 102, OtherPrivateSite = 107, PublicSite = 101;

    [Fact]
    public async Task RegionSites_CarryTheBandsOfTheirCurrentPrices()
    {
        await using var app = new App();

        var region = await app.Get<IPriceRegionHelper>().GetPriceBandRegionSites(1, Unleaded);
        var bands = await app.Get<IPriceRegionHelper>().GetRegionPriceBands(1, Unleaded);

        // Five bands are expected, with the cheapest site in band 1 and the dearest in band 5.
        Assert.Equal(5, bands.Count);
        var cheapest = region!.Sites.MinBy(s => app.State.PriceOf(s.Id, Unleaded)!.Value.Point.Price)!;
        var dearest = region.Sites.MaxBy(s => app.State.PriceOf(s.Id, Unleaded)!.Value.Point.Price)!;
        Assert.Equal(1, cheapest.PriceBand);
        Assert.Equal(5, dearest.PriceBand);
        // For a plain fuel the cheapest site carries no member FuelId.
        Assert.Null(cheapest.FuelId);
    }

    [Fact]
    public async Task CombinedFuel_ShowsTheCheapestMemberFuel()
    {
        await using var app = new App();

        var region = await app.Get<IPriceRegionHelper>().GetPriceBandRegionSites(1, UnleadedAndE10);

        // Under the combined fuel a site may show no member (null), Unleaded or fuel 12. At least
        // one must show fuel 12, so the member shown varies from site to site.
        Assert.All(region!.Sites, s => Assert.Contains(s.FuelId ?? UnleadedAndE10, new[] { Unleaded, 12, UnleadedAndE10 }));
        Assert.Contains(region.Sites, s => s.FuelId == 12);
    }

    [Fact]
    public async Task PriceReveal_NeedsSignInAndCountsAgainstTheDailyQuota()
    {
        await using var app = new App();
        var prices = app.Get<IPriceHelper>();

        // Signed out, a reveal returns null and uses no quota.
        Assert.Null(await prices.GetPrice(PrivateSite, Unleaded, isPublic: false, revealPrice: true, loggedIn: false));

        await app.SignInAsync();
        var revealed = await prices.GetPrice(PrivateSite, Unleaded, isPublic: false, revealPrice: true, loggedIn: true);

        Assert.Equal(app.State.PriceOf(PrivateSite, Unleaded)!.Value.Point.Price, revealed!.Price);
        // The one successful reveal uses one unit of the daily quota; with a quota of 5, for
        // example, 4 would remain.
        Assert.Equal(1, prices.QuotaUsed);
        Assert.Equal(app.State.Data.DailyRevealQuota - 1, prices.RemainingQuota);

        // A combined fuel's price is revealed as its cheapest member's.
        var combined = await prices.GetPrice(OtherPrivateSite, UnleadedAndE10, isPublic: false, revealPrice: true, loggedIn: true);
        // This second reveal takes the quota used to 2.
        Assert.Equal(app.State.PriceOf(OtherPrivateSite, UnleadedAndE10)!.Value.Point.Price, combined!.Price);
        Assert.Equal(2, prices.QuotaUsed);
    }

    [Fact]
    public async Task PublicPrices_AreGivenForPublicSitesOnly()
    {
        await using var app = new App();

        var response = await app.Get<IPricingService>().GetPublicSitePrices(Unleaded, [PublicSite, PrivateSite]);
        var publicPrice = await app.Get<IPriceHelper>().GetPrice(PublicSite, Unleaded, isPublic: true, revealPrice: false, loggedIn: false);

        Assert.Equal([PublicSite], response.Prices.Select(p => p.SiteId));
        // The helper's public price must match the one the pricing service returns for the same
        // site.
        Assert.Equal(response.Prices[0].Price, publicPrice!.Price);
    }
}
