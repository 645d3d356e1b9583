/*
 * Price lookups for one site and fuel, from a user cache and a non-user cache, with quota counts
 * and a map of combined fuels. Registered scoped as PriceHelper.
 */
using ELLEDEX.Client.Shared.Helper;
using ELLEDEX.Shared.Models;

namespace ELLEDEX.Client.Shared.Services.Interface;

public interface IPriceHelper
{
	int? QuotaUsed { get; }
	int? RemainingQuota { get; }
	Dictionary<int, List<int>>? hardcodedCombinedFuelMap { get; set; }
	Task<PriceRecord?> GetCachedPrice(int SiteId, int FuelId);
	Task<PriceRecord?> GetNonUserCachedPrice(int SiteId, int FuelId);
	Task<PriceRecord?> GetUserCachedPrice(int SiteId, int FuelId);
	Task<PriceRecord?> GetPrice(int siteId, int fuelId, bool isPublic, bool revealPrice, bool loggedIn);
	Task UpdateUserPrice(IEnumerable<UserSiteFuelPrice> enteredPrices);
	List<int> CheckForHardCodedCombinedFuel(int fuelId);
	Task LoadPublicPrices(List<int> siteIds, int fuelId);
}
