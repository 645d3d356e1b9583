/*
 * Price bands and pricing regions for a fuel, each fetched for one region or for a list of
 * regions, plus the global bands for a fuel. Registered scoped as PriceRegionHelper.
 */
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.PriceBand;

namespace ELLEDEX.Client.Shared.Services.Interface;

public interface IPriceRegionHelper
{
	Task<PriceBandRegion> GetPriceBands(int regionId, int fuelId);
	Task<List<PriceBandRegion>> GetPriceBands(List<int> regionIds, int fuelId);
	Task<PricingRegion?> GetPricingRegion(int regionId);
	Task<List<PricingRegion>> GetPricingRegions(List<int> regionIds);
	Task<PricingRegion?> GetPriceBandRegionSites(int regionId, int fuelId);
	Task<List<PricingRegion>> GetPriceBandRegionSites(List<int> regionIds, int fuelId);
	Task<List<PriceBand>> GetRegionPriceBands(int regionId, int fuelId);
	Task<PricingRegionGlobalBandsResponse> GetPricingRegionGlobalBands(int fuelId);
}
