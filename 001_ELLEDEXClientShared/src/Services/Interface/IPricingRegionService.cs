/*
 * The pricing map's server data: regions, price bands, the per-country map configuration, city and
 * site lookups, site brands and global bands. Registered scoped as PricingRegionService.
 */
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.PriceBand;

namespace ELLEDEX.Client.Shared.Services.Interface;

public interface IPricingRegionService
{
	Task<List<PricingRegion>> GetPricingRegions(List<int> loadPricingRegionIds);
	Task<PricingMapPriceBandResponse> GetPricingMapPriceBands(int regionId, int fuelId, DateTime lastTimestamp);
	Task<List<PricingMapPriceBandResponse>> GetPricingMapPriceBands(List<int> regionIds, int fuelId);
	/// <summary>
	/// IStorageService keeps a copy of this same payload type through SavePricingMapConfig and
	/// GetPricingMapConfig.
	/// </summary>
	Task<PricingMapConfigPayload> GetPricingMapConfig(int countryId, DateTime? lastUpdatedDate = null);
	Task<int?> GetCityMappedToRegion(int regionId);
	Task<int?> GetSiteCityId(int siteId);
	Task<Dictionary<int, Brand>> GetSiteBrands();
	Task<PricingRegionGlobalBandsResponse> GetPricingRegionGlobalBands(int fuelId);
}
