/*
 * Registered scoped as StorageService, most settings come as a save and get pair. MainLayout reads
 * dark mode here on start and writes it on each toggle, and BottomMenuBar sets the signing-in flag
 * before sign-in and before sign-out.
 */
using Blazor.Mapbox.Models;
using ELLEDEX.Client.Shared.Helper;
using static ELLEDEX.Client.Shared.Shared.DailyAvgGraph;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.BrandFilter;
using ELLEDEX.Shared.Models.PriceBand;
using ELLEDEX.Shared.Models.Site;

namespace ELLEDEX.Client.Shared.Services.Interface;

/// <summary>
/// The app's selections, preferences and cached prices in the browser's local storage.
/// </summary>
public interface IStorageService
{
	bool StorePreferenceData { get; }
	ValueTask SaveSitePanelSelectedFuel(PricingMapFuel fuel);
	ValueTask<PricingMapFuel?> GetSitePanelSelectedFuel();
	ValueTask SaveMapSelectedRegion(PriceBandRegionEventCallback region);
	ValueTask<PriceBandRegionEventCallback?> GetMapSelectedRegion();
	ValueTask SavePricingMapConfig(PricingMapConfigPayload config);
	ValueTask<PricingMapConfigPayload?> GetPricingMapConfig();
	ValueTask SaveSelectedDailyAvgGraphFuel(IDictionary<int, int> displayedFuel);
	ValueTask<IDictionary<int, int>?> GetSelectedDailyAvgGraphFuel();
	ValueTask SaveMapSelectedSite(SiteLabel site);
	ValueTask<SiteLabel?> GetMapSelectedSite();
	ValueTask SaveMapView(LngLatZoom lngLatZoom);
	ValueTask SaveMapSelectedItems(MapSelectedItems mapSelectedItems);
	ValueTask<LngLatZoom?> GetMapView();
	ValueTask<MapSelectedItems?> GetMapSelectedItems();
	Task<MapStyle?> GetMapStyle();
	ValueTask SaveMapStyle(MapStyle layer);
	Task<bool> GetAutoRevealEnabled();
	ValueTask SaveAutoRevealEnabled(bool enabled);
	ValueTask SetUserOnboarded();
	ValueTask<bool> HasUserOnboarded();
	ValueTask SaveDailyAvgGraphOptions(DailyAvgGraphOptions options);
	ValueTask<DailyAvgGraphOptions?> GetDailyAvgGraphOptions();
	ValueTask SetGreyScaleOption(bool useGreyScale);
	ValueTask<bool> GetGreyScaleOption();
	ValueTask SetDarkMode(bool useDarkMode);
	ValueTask<bool> GetDarkMode();
	ValueTask SaveBrandFilter(BrandFilter brandFilter);
	Task<BrandFilter?> GetBrandFilter();
	/// <summary>
	/// Cached prices are keyed by string; the user's own prices go to a separate dictionary through
	/// SaveUserPriceRecords.
	/// </summary>
	ValueTask SavePriceRecords(Dictionary<string, PriceRecord> prices);
	ValueTask<Dictionary<string, PriceRecord>?> GetCachedPrices();
	ValueTask SaveUserPriceRecords(Dictionary<string, PriceRecord> prices);
	Task<Dictionary<string, PriceRecord>> GetUserCachedPrices();
	/// <summary>
	/// BottomMenuBar sets this to true before both LoginAsync and SignOutAsync, so it marks either
	/// kind of switch.
	/// </summary>
	ValueTask SetUserSigningIn(bool userSigningIn);
	ValueTask<bool> UserSigningIn();
	/// <summary>
	/// These two pairs hold whether a price reveal or a price entry should follow once sign-in
	/// completes.
	/// </summary>
	Task SetUserPriceRevealAfterLogin(bool reveal);
	Task<bool> GetUserPriceRevealAfterLogin();
	Task SetUserPriceEntryAfterLogin(bool reveal);
	Task<bool> GetUserPriceEntryAfterLogin();
}
