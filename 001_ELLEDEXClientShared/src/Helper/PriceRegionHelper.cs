/*
 * Keeps pricing regions, fuel price bands per region and global bands per fuel in memory, and
 * refetches from the pricing region service once an entry's LastUpdatedDate is older than a
 * configured number of minutes. Single-region band lookups send the stale entry's timestamp so the
 * service can answer not-modified, while batch lookups simply reload every missing or stale
 * region. The site methods merge a region with its bands by site id and write the band data onto
 * the site objects, which are the same instances held in the region cache.
 */
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.Options;
using ELLEDEX.Shared.Models.PriceBand;

namespace ELLEDEX.Client.Shared.Helper
{
    public class PriceRegionHelper : IPriceRegionHelper
    {
        /// <summary>
        /// Freshness window in minutes for pricing regions, also used for global bands.
        /// </summary>
        private readonly int _pricingRegionTimeoutMinutes = 0;
        /// <summary>
        /// Freshness window in minutes for per-region price bands.
        /// </summary>
        private readonly int _pricingBandRegionTimeoutMinutes = 0;
        private IPricingRegionService _pricingRegionService { get; set; }
        /// <summary>
        /// Keyed by "regionId_fuelId", so region 4 with fuel 2 is stored under "4_2".
        /// </summary>
        private Dictionary<string, PriceBandRegion> _priceBandRegions = new();
        private Dictionary<int, PricingRegion> _pricingRegions = new();
        private Dictionary<int, PricingRegionGlobalBandsResponse> _pricingRegionGlobalBands = new();

        public PriceRegionHelper(IPricingRegionService pricingRegionService, ApplicationSettings settings)
        {
            this._pricingRegionService = pricingRegionService;
            _pricingRegionTimeoutMinutes = settings.PricingRegionTimeoutMinutes;
            _pricingBandRegionTimeoutMinutes = settings.PricingBandRegionTimeoutMinutes;
        }

        /// <summary>
        /// Returns the cached bands when fresh, otherwise reloads them and replaces the cache
        /// entry.
        /// </summary>
        public async Task<PriceBandRegion> GetPriceBands(int regionId, int fuelId)
        {
            string priceBandKey = $"{regionId}_{fuelId}";
            DateTime lastRefreshed = DateTime.MinValue;

            if (_priceBandRegions.TryGetValue(priceBandKey, out var priceBandRegion))
            {
                // With a 15-minute timeout at 12:00 the cutoff is 11:45, so an entry stamped 11:50
                // is returned and one stamped 11:40 is reloaded; a zero timeout makes nearly every
                // entry stale.
                DateTime expireDate = DateTime.UtcNow.AddMinutes(-_pricingBandRegionTimeoutMinutes);
                if (priceBandRegion.LastUpdatedDate >= expireDate)
                    return priceBandRegion;

                // Passing the stale entry's timestamp lets the service reply not-modified; with no
                // cached entry DateTime.MinValue is sent.
                lastRefreshed = priceBandRegion.LastUpdatedDate;
            }

            var results = await GetPricingMapPriceBands(regionId, fuelId, lastRefreshed);
            _priceBandRegions[priceBandKey] = results;
            return results;
        }

        /// <summary>
        /// Splits the ids into fresh cache hits and ids to load, then fetches every id to load in
        /// one service call.
        /// </summary>
        public async Task<List<PriceBandRegion>> GetPriceBands(List<int> regionIds, int fuelId)
        {
            List<PriceBandRegion> response = new();
            List<int> loadPricingRegionIds = new();
            foreach (int regionId in regionIds)
            {
                string priceBandKey = $"{regionId}_{fuelId}";
                if (_priceBandRegions.TryGetValue(priceBandKey, out var priceBandRegion))
                {
                    DateTime expireDate = DateTime.UtcNow.AddMinutes(-_pricingBandRegionTimeoutMinutes);
                    if (priceBandRegion.LastUpdatedDate >= expireDate)
                    {
                        response.Add(priceBandRegion);
                        continue;
                    }
                }
                loadPricingRegionIds.Add(regionId);
            }

            // Skips the service call when every requested region was fresh.
            if (!loadPricingRegionIds.Any())
                return response;

            var responseData = await _pricingRegionService.GetPricingMapPriceBands(loadPricingRegionIds, fuelId);
            foreach (var r in responseData)
            {
                var priceBandRegion = CastResponseToPriceBandRegions(r, fuelId);
                // The key comes from the response's region id, not the requested id, so the cache
                // matches what the service actually returned.
                string priceBandKey = $"{priceBandRegion.RegionId}_{fuelId}";
                _priceBandRegions[priceBandKey] = priceBandRegion;
                response.Add(priceBandRegion);
            }
            return response;
        }

        /// <summary>
        /// Fetches one region's bands, honouring a not-modified reply from the service.
        /// </summary>
        private async Task<PriceBandRegion> GetPricingMapPriceBands(int regionId, int fuelId, DateTime lastUpdatedDate)
        {
            string priceBandKey = $"{regionId}_{fuelId}";

            var response = await _pricingRegionService.GetPricingMapPriceBands(regionId, fuelId, lastUpdatedDate);
            // On not-modified the cached entry is reused and restamped with now, keeping it fresh
            // for another full timeout window.
            if (response.NotModified)
            {
                var existingBand = _priceBandRegions[priceBandKey];
                existingBand.LastUpdatedDate = DateTime.UtcNow;
                return existingBand;
            }

            return CastResponseToPriceBandRegions(response, fuelId);
        }

        /// <summary>
        /// Every converted entry is stamped with the current UTC time, which starts its freshness
        /// window.
        /// </summary>
        private PriceBandRegion CastResponseToPriceBandRegions(PricingMapPriceBandResponse response, int fuelId)
        {
            return new PriceBandRegion
            {
                LastUpdatedDate = DateTime.UtcNow,
                RegionId = response.Id,
                FuelId = fuelId,
                SiteBands = response.SiteBands,
                PriceBands = response.PriceBands
            };
        }

        /// <summary>
        /// Routes through the batch lookup so caching and expiry rules are shared; returns null
        /// when nothing comes back.
        /// </summary>
        public async Task<PricingRegion?> GetPricingRegion(int regionId)
        {
            var pricingRegions = await GetPricingRegions(new List<int> { regionId });
            if (pricingRegions.Any())
            {
                return pricingRegions.First();
            }
            return null;
        }

        public async Task<List<PricingRegion>> GetPricingRegions(List<int> regionIds)
        {
            List<PricingRegion> returnList = new();
            List<int> loadPricingRegionIds = new List<int>();
            // One cutoff is computed for the whole batch, so every id is judged against the same
            // moment.
            DateTime expireDate = DateTime.UtcNow.AddMinutes(-_pricingRegionTimeoutMinutes);

            foreach (int i in regionIds)
            {
                if (_pricingRegions.TryGetValue(i, out var pricingRegion) && pricingRegion.LastUpdatedDate >= expireDate)
                {
                    returnList.Add(pricingRegion);
                }
                else
                {
                    loadPricingRegionIds.Add(i);
                }
            }
            if (loadPricingRegionIds.Any())
            {
                // Loaded regions are appended after the cached ones, so the result order can
                // differ from the requested order.
                var pricingRegionResponse = await RetrievePricingRegions(loadPricingRegionIds);
                returnList.AddRange(pricingRegionResponse);
            }
            return returnList;
        }

        /// <summary>
        /// Stamps each region with now before caching it by PricingRegionId and returns the same
        /// instances.
        /// </summary>
        private async Task<List<PricingRegion>> RetrievePricingRegions(List<int> loadPricingRegionIds)
        {
            var pricingRegions = await _pricingRegionService.GetPricingRegions(loadPricingRegionIds);

            foreach (var i in pricingRegions)
            {
                i.LastUpdatedDate = DateTime.UtcNow;
                _pricingRegions[i.PricingRegionId] = i;
            }
            return pricingRegions;
        }

        /// <summary>
        /// Loads the region and its bands, then writes band details onto each site of the region.
        /// </summary>
        public async Task<PricingRegion?> GetPriceBandRegionSites(int regionId, int fuelId)
        {
            var pricingRegion = await this.GetPricingRegion(regionId);
            var pricingBandRegion = await this.GetPriceBands(regionId, fuelId);
            if (pricingRegion?.Sites != null)
            {
                // ToDictionary throws if two band entries share a SiteId; missing bands give an
                // empty map, so every site takes the fallback values.
                Dictionary<int, PricingMapBandSite> siteBands = pricingBandRegion?.SiteBands?.ToDictionary(pbs => pbs.SiteId) ?? new Dictionary<int, PricingMapBandSite>();
                foreach (var site in pricingRegion.Sites)
                {
                    if (siteBands.TryGetValue(site.Id, out var siteBand))
                    {
                        site.PriceBand = siteBand.Band;
                        site.PriceBandLastUpdatedDate = siteBand.TransactionDateUtc;
                        site.CollectionMethod = siteBand.CollectionMethod;
                        // Fuel is set only when the band shows a different fuel: requesting fuel 2
                        // with DisplayFuelId 3 gives 3, DisplayFuelId 2 gives null.
                        site.FuelId = siteBand.DisplayFuelId != fuelId ? siteBand.DisplayFuelId : null;
                    }
                    else
                    {
                        // Sites without a band get band 0, the current time, no collection method
                        // and the default fuel.
                        site.PriceBand = 0;
                        site.PriceBandLastUpdatedDate = DateTime.UtcNow;
                        site.CollectionMethod = null;
                        site.FuelId = default;
                    }
                }
            }
            return pricingRegion;
        }

        /// <summary>
        /// Batch form of the single-region method, applying the same per-site rules to every
        /// region.
        /// </summary>
        public async Task<List<PricingRegion>> GetPriceBandRegionSites(List<int> regionIds, int fuelId)
        {
            var pricingRegions = await this.GetPricingRegions(regionIds);
            var pricingBandRegions = await this.GetPriceBands(regionIds, fuelId);
            foreach (var pricingRegion in pricingRegions)
            {
                // SingleOrDefault throws if two band entries share a region id; a null result
                // sends all of that region's sites to the fallback.
                var pricingBandRegion = pricingBandRegions.SingleOrDefault(r => r.RegionId == pricingRegion.PricingRegionId);
                if (pricingRegion?.Sites != null)
                {
                    Dictionary<int, PricingMapBandSite> siteBands = pricingBandRegion?.SiteBands?.ToDictionary(pbs => pbs.SiteId) ?? new Dictionary<int, PricingMapBandSite>();
                    foreach (var site in pricingRegion.Sites)
                    {
                        if (siteBands.TryGetValue(site.Id, out var siteBand))
                        {
                            site.PriceBand = siteBand.Band;
                            site.PriceBandLastUpdatedDate = siteBand.TransactionDateUtc;
                            site.CollectionMethod = siteBand.CollectionMethod;
                            site.FuelId = siteBand.DisplayFuelId != fuelId ? siteBand.DisplayFuelId : null;
                        }
                        else
                        {
                            site.PriceBand = 0;
                            site.PriceBandLastUpdatedDate = DateTime.UtcNow;
                            site.CollectionMethod = null;
                            site.FuelId = default;
                        }
                    }
                }
            }
            return pricingRegions;
        }

        public async Task<List<PriceBand>> GetRegionPriceBands(int regionId, int fuelId)
        {
            var pricingRegion = await this.GetPriceBands(regionId, fuelId);
            return pricingRegion.PriceBands;
        }

        /// <summary>
        /// Global bands use the pricing region timeout, not the band timeout.
        /// </summary>
        public async Task<PricingRegionGlobalBandsResponse> GetPricingRegionGlobalBands(int fuelId)
        {
            DateTime expireDate = DateTime.UtcNow.AddMinutes(-_pricingRegionTimeoutMinutes);

            if (_pricingRegionGlobalBands.ContainsKey(fuelId))
            {
                // The cached entry counts as fresh only if every region band in it is within the
                // window; All on an empty list is true, so an empty cached entry is returned.
                if (_pricingRegionGlobalBands[fuelId].PricingRegionGlobalBands.All(r => r.LastUpdatedDate >= expireDate))
                    return _pricingRegionGlobalBands[fuelId];
            }
            else
            {
                _pricingRegionGlobalBands.Add(fuelId, new PricingRegionGlobalBandsResponse
                {
                    GlobalBands = new List<GlobalBand>(),
                    PricingRegionGlobalBands = new List<PricingRegionGlobalBand>()
                });
            }

            // The fetched result replaces any entry for this fuel, including the empty one just
            // added.
            var result = await _pricingRegionService.GetPricingRegionGlobalBands(fuelId);
            _pricingRegionGlobalBands[fuelId] = result;
            return result;
        }
    }
}
