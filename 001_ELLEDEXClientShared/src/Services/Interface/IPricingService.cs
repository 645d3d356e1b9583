/*
 * Public prices for a list of sites and one fuel.
 */
using ELLEDEX.Shared.Models.PriceReveal;

namespace ELLEDEX.Client.Shared.Services.Interface;

public interface IPricingService
{
	Task<PriceRevealPublicResponse> GetPublicSitePrices(int FuelId, List<int> SiteIds);
}
