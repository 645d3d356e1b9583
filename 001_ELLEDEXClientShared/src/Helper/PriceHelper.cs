/*
 * Keeps two price caches keyed by site and fuel: one filled from the pricing services and one
 * entered by the user. Both are loaded lazily from storage and pruned by age. GetPrice reads them
 * through GetCachedPrice first. On a miss it fetches public prices, or private ones for a
 * logged-in user who reveals the price, writes them into the cache and storage, then reads the
 * cache again. Combined fuel ids expand to their member fuels, and the record with the latest
 * transaction date wins. Private responses also update the quota figures.
 */
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.Options;
using System.Collections.Generic;
#nullable enable
namespace ELLEDEX.Client.Shared.Helper;

public class PriceHelper : IPriceHelper
{
    private IPricingService _pricingService { get; set; }
    private IStorageService _storageService { get; set; }
    private IMMServerAPI _privatePrices { get; set; }
    private readonly int _priceTimeoutMinutes;
    private readonly int _userPriceTimeoutMinutes;
    /// <summary>
    /// Null means not yet loaded; the first read loads both dictionaries together from storage.
    /// </summary>
    private Dictionary<string, PriceRecord>? _prices;
    private Dictionary<string, PriceRecord>? _userPrices;

    public int? QuotaUsed { get; private set; }
    public int? RemainingQuota { get; private set; }
    public Dictionary<int, List<int>>? hardcodedCombinedFuelMap { get; set; }

    public PriceHelper(
        IPricingService pricingService,
        IStorageService storageService, IMMServerAPI MMServerAPI, ApplicationSettings settings)
    {
        _pricingService = pricingService;
        _storageService = storageService;
        _privatePrices = MMServerAPI;
        _priceTimeoutMinutes = settings.PriceTimeoutMinutes;
        _userPriceTimeoutMinutes = settings.UserPriceTimeoutMinutes;
    }

    private async Task LoadPriceRecords()
    {
        Dictionary<string, PriceRecord>? cachedPrices = await _storageService.GetCachedPrices() ?? [];
        Dictionary<string, PriceRecord>? cachedUserPrices = await _storageService.GetUserCachedPrices();

        _prices = RemoveExpiredRecords(cachedPrices, _priceTimeoutMinutes);
        _userPrices = RemoveExpiredRecords(cachedUserPrices, _userPriceTimeoutMinutes);
    }

    /// <summary>
    /// Keeps records whose UpdateDate plus the timeout is still in the future: with 30 minutes, a
    /// record updated at 10:00 UTC survives until 10:30. Every cached record must carry an
    /// UpdateDate.
    /// </summary>
    private Dictionary<string, PriceRecord> RemoveExpiredRecords(Dictionary<string, PriceRecord> prices, int minutesToLive)
        => prices.Where(kvp
            => kvp.Value.UpdateDate!.Value.AddMinutes(minutesToLive) > DateTime.UtcNow)
            .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

    /// <summary>
    /// Site 42 and fuel 2 give the key 42_2, so each pair holds one record.
    /// </summary>
    private static string PriceKey(int SiteId, int FuelId) => $"{SiteId}_{FuelId}";

    /// <summary>
    /// Gets the cached price details for a specific site and fuel combination.
    /// </summary>
    /// <param name="SiteId"></param>
    /// <param name="FuelId"></param>
    /// <returns>The result of the user cached price or the non user cached price whichever is latest. If neither exists, null is returned</returns>
    public async Task<PriceRecord?> GetCachedPrice(int SiteId, int FuelId)
    {
        PriceRecord? userPriceRecord = null;
        // A combined id such as 999 expands to its members 2 and 12, and both caches are searched
        // for each of them.
        List<int> fuelIds = CheckForHardCodedCombinedFuel(FuelId);
        Dictionary<int, PriceRecord> userPriceRecords = [];

        List<PriceRecord> nonUserPriceRecords = [];
        foreach(var fuelId in fuelIds)
        {
            var usrPrice = await GetUserCachedPrice(SiteId, fuelId);
            if(usrPrice != null)
            {
                // User records are stored without a fuel id, so the member fuel is stamped onto
                // the cached record itself for the pairing below.
                usrPrice.FuelId = fuelId;
                userPriceRecords.Add(fuelId, usrPrice);
            }

            var nonUsrPrice = await GetNonUserCachedPrice(SiteId, fuelId);
            if (nonUsrPrice != null)
            {
                nonUserPriceRecords.Add(nonUsrPrice);
            }
        }

        PriceRecord? nonUserPriceRecord = null;
        if(nonUserPriceRecords.Count > 0)
        {
            // Among non-user records, the one with the latest transaction wins.
            nonUserPriceRecord = nonUserPriceRecords.OrderByDescending(pr => pr.TransactionDate).First();
        }

        // A non-user record carries FuelId only when it was stored for a member fuel of a combined
        // request, so the user record for that same member is chosen; otherwise the latest user
        // record is taken.
        if (nonUserPriceRecord != null && nonUserPriceRecord.FuelId != null)
        {
            userPriceRecords.TryGetValue(nonUserPriceRecord.FuelId.Value, out userPriceRecord);
        }
        else
        {
            userPriceRecord = userPriceRecords.Values.OrderByDescending(pr => pr.TransactionDate).FirstOrDefault();
        }
        
        if (nonUserPriceRecord == null && userPriceRecord == null)
            return null;

        if(nonUserPriceRecord == null)
        {
            return userPriceRecord;
        }
        else if(userPriceRecord == null)
        {
            return nonUserPriceRecord;
        }

        // A tie, or a user record with no transaction date, falls to the non-user record.
        if (userPriceRecord.TransactionDate > nonUserPriceRecord.TransactionDate)
            return userPriceRecord;
        else
            return nonUserPriceRecord;
    }

    public async Task<PriceRecord?> GetNonUserCachedPrice(int SiteId, int FuelId)
    {
        if (_prices == null)
            await LoadPriceRecords();

        string priceKey = PriceKey(SiteId, FuelId);
        // Age is checked again because records loaded earlier can pass the timeout while the app
        // keeps running.
        if (_prices!.TryGetValue(priceKey, out var price) && price.UpdateDate > DateTime.UtcNow.AddMinutes(-_priceTimeoutMinutes))
            return price;

        return null;
    }

    public async Task<PriceRecord?> GetUserCachedPrice(int SiteId, int FuelId)
    {
        if (_userPrices == null)
            await LoadPriceRecords();

        string priceKey = PriceKey(SiteId, FuelId);
        if (_userPrices!.TryGetValue(priceKey, out var price) && price.UpdateDate > DateTime.UtcNow.AddMinutes(-_userPriceTimeoutMinutes))
            return price;

        return null;
    }

    public async Task<PriceRecord?> GetPrice(int siteId, int fuelId, bool isPublic, bool revealPrice, bool loggedIn)
    {
        // Fuel id 0 returns null without touching the caches or services.
        if (fuelId == 0) return null;

        var retVal = await GetCachedPrice(siteId, fuelId);
        if (retVal != null)
            return retVal;

        // The public lookup takes precedence whatever the login state; after fetching, the cache
        // is read again instead of using the response directly.
        if (isPublic)
        {
            await LoadPublicPrices(new List<int> { siteId }, fuelId);
            return await GetCachedPrice(siteId, fuelId);
        }
        else if(loggedIn && revealPrice)
        {
            try
            {
                // Asks for the requested fuel id for this one site and takes the first price
                // returned.
                var privatePriceResponse = await _privatePrices.GetSitePrices(fuelId, new List<int>() { siteId });
                var privatePrice = privatePriceResponse.Prices.FirstOrDefault();
                if (privatePrice!.Price != null)
                {
                    retVal = new PriceRecord()
                    {
                        Price = privatePrice.Price,
                        UpdateDate = DateTime.UtcNow,
                        TransactionDate = privatePrice.TransactionDateUtc,
                        FuelId = privatePrice.FuelId == fuelId ? null : privatePrice.FuelId,
                        CollectionMethod = privatePrice.CollectionMethod
                    };

                    // Kept under the fuel the price is for, so a combined fuel's price is found
                    // under its member fuel, as LoadPublicPrices keeps it.
                    _prices![PriceKey(siteId, privatePrice.FuelId)] = retVal;
                    _storageService.SavePriceRecords(_prices);

                    // Reading back through GetCachedPrice lets a newer user-entered price, or
                    // another member of a combined fuel, win over the fetched one.
                    retVal = await GetCachedPrice(siteId, fuelId);
                }
                else
                {
                    // A missing price is returned as a record with a null Price but is not cached,
                    // so the next call queries again.
                    retVal = new PriceRecord()
                    {
                        Price = null,
                        UpdateDate = DateTime.UtcNow,
                        TransactionDate = privatePrice?.TransactionDateUtc,
                        FuelId = privatePrice?.FuelId == fuelId ? null : privatePrice?.FuelId,
                        CollectionMethod = privatePrice?.CollectionMethod
                    };
                }

                // Quota figures change only when the request completed; any exception skips them
                // and returns null.
                QuotaUsed = privatePriceResponse.QuotaUsed;
                RemainingQuota = privatePriceResponse.RemainingQuota;

                return retVal;
            }
            catch 
            {
                return null;
            }
        }

        return null;
    }

    public async Task UpdateUserPrice(IEnumerable<UserSiteFuelPrice> enteredPrices)
    {
        // Each entered price overwrites the user record for its site and fuel; the whole user
        // dictionary is saved once after the loop.
        foreach (var p in enteredPrices)
        {
            string priceKey = PriceKey(p.SiteId, p.FuelId);

            // This assumes the user cache has already been loaded by an earlier read, or else the
            // null-forgiving access throws; entered prices count as transacted now and carry
            // the unverified community collection method.
            _userPrices![priceKey] = new PriceRecord()
            {
                Price = p.Price,
                UpdateDate = DateTime.UtcNow,
                TransactionDate = DateTime.UtcNow,
                CollectionMethod = CollectionMethods.CommunitySourcingUnverified
            };
        }

        await _storageService.SaveUserPriceRecords(_userPrices!);
    }

    /// <summary>
    /// Checks if fuelId is a hardcoded combined fuel and returns a list of the combined fuelIds
    /// </summary>
    /// <param name="fuelId"></param>
    /// <returns>List of fuelIds if it is hardcoded combined fuel otherwise just return the fuelId as a list of 1</returns>
    public List<int> CheckForHardCodedCombinedFuel(int fuelId)
    {
        // The default map is built only when none was assigned: 999 maps to 2 and 12, 1000 to 3
        // and 14, and any other id, such as 5, returns [5].
        if (hardcodedCombinedFuelMap == null)
        {
            hardcodedCombinedFuelMap = new Dictionary<int, List<int>>
            {
                { 999, new List<int>{2,12} },
                { 1000, new List<int>{3,14} }
            };
        }
            
        hardcodedCombinedFuelMap.TryGetValue(fuelId, out List<int>? hardcodedCombinedFuelIds);
        return hardcodedCombinedFuelIds ?? [fuelId];
    }
    
    public async Task LoadPublicPrices(List<int> siteIds, int fuelId)
    {
        // Loading first means fetched prices are merged into the existing records rather than
        // replacing the dictionary.
        if(_prices == null)
            await LoadPriceRecords();

        try
        {
            var pricesResponse = await _pricingService.GetPublicSitePrices(fuelId, siteIds);

            if (pricesResponse?.Prices != null && pricesResponse.Prices.Any())
            {
                foreach (var price in pricesResponse.Prices)
                {
                    if (price?.Price == null)
                        continue;

                    // Keyed by the returned fuel id, so prices for a combined request land under
                    // each member fuel; FuelId is kept on the record only when it differs from the
                    // requested one.
                    string priceKey = PriceKey(price.SiteId, price.FuelId);

                    _prices![priceKey] = new PriceRecord()
                    {
                        Price = price.Price,
                        UpdateDate = DateTime.UtcNow,
                        TransactionDate = price.TransactionDateUtc,
                        FuelId = price.FuelId == fuelId ? null : price.FuelId,
                        CollectionMethod = price.CollectionMethod
                    };
                }

                // Storage is written only when the response held prices; any failure is swallowed
                // and the method just returns.
                await _storageService.SavePriceRecords(_prices!);
            }
        }
        catch
        {
            return;
        }
    }
}

/// <summary>
/// UpdateDate is when the record entered the cache and drives expiry. TransactionDate decides which
/// record wins. FuelId names the member fuel when the record answers a combined fuel.
/// </summary>
public class PriceRecord
{
    public int? Price { get; set; }
    public DateTime? TransactionDate { get; set; }
    public DateTime? UpdateDate { get; set; }
    public string? CollectionMethod { get; set; }
    public int? FuelId { get; set; }
}
