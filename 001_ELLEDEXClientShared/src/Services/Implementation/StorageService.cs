/*
 * Persists UI choices, map state, cached prices and sign-in flags in browser local storage, each
 * under a fixed key. Some setters write only while cookie consent allows preference data; getters
 * read whatever is stored. When consent is needed, a consent change that withdraws preference
 * permission removes the preference keys. Per-user entries are prefixed with the signed-in user's
 * id claim plus "/". The prefix is looked up again on every call, so it follows the current
 * authentication state.
 */
using Blazor.Mapbox.Models;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using ELLEDEX.Client.Shared.Helper;
using ELLEDEX.Client.Shared.Services.Interface;
using static ELLEDEX.Client.Shared.Shared.DailyAvgGraph;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.BrandFilter;
using ELLEDEX.Shared.Models.PriceBand;
using ELLEDEX.Shared.Models.Site;

namespace ELLEDEX.Client.Shared.Services.Implementation;
public class StorageService : IStorageService
{
    /// <summary>
    /// Its IsPreferenceAllowed value decides whether the consent-gated setters write anything.
    /// </summary>
    private readonly ICookieConsentService _cookieConsentService;
    /// <summary>
    /// These strings are the actual storage keys. Changing one leaves data stored under the old key
    /// unread.
    /// </summary>
    private const string SitePanelFuelKey = "SitePanelFuelSelect";
    private const string MapRegionKey = "MapRegionKey";
    private const string MapSiteKey = "MapSiteKey";
    private const string MapViewKey = "MapViewKey";
    private const string MapSelectedItemsKey = "MapSelectedItemsKey";
    private const string PricingMapConfigKey = "PricingMapConfigKey";
    private const string DailyAvgGraphKey = "DailyAvgGraphKey";
    private const string DailyAvgGraphOptionsKey = "DailyAvgGraphOptionsKey";
    /// <summary>
    /// Only used with the user prefix, so a user with id 42 gets the stored key
    /// "42/SiteFuelPrices".
    /// </summary>
    private const string UserSiteFuelPricesKey = "SiteFuelPrices";
    private const string MapStyleKey = "CurrentMapStyle";
    private const string OnboardKey = "OnboardKey";
    private const string GreyScaleKey = "GreyScaleKey";
    private const string DarkModeKey = "DarkModeKey";
    private const string BrandFilterKey = "BrandFilterKey";
    /// <summary>
    /// AutoReveal, PriceRevealSignInKey and PriceEntrySignInKey are likewise stored only under the
    /// user prefix.
    /// </summary>
    private const string AutoRevealKey = "AutoReveal";
    private const string PriceRecordsKey = "PriceRecordsKey";
    private const string UserSignInKey = "UserSignInKey";
    private const string PriceRevealSignInKey = "PriceRevealSignInKey";
    private const string PriceEntrySignInKey = "PriceEntrySignInKey";

    private readonly ILocalStorageService _localStorage;
    private readonly AuthenticationStateProvider _authProvider;

    /// <summary>
    /// Evaluated on every access, so the gated setters follow consent changes without any cached
    /// copy.
    /// </summary>
    public bool StorePreferenceData => _cookieConsentService.IsPreferenceAllowed;

    public StorageService(ILocalStorageService localStorage, AuthenticationStateProvider authStateProvider, ICookieConsentService cookieConsentService)
    {
        _localStorage = localStorage;
        _authProvider = authStateProvider;
        _cookieConsentService = cookieConsentService;

        // Subscribes only when consent is needed. Otherwise ConsentChanged never runs and stored
        // preferences are never wiped by this class.
        if (_cookieConsentService.IsConsentNeeded)
        {
            _cookieConsentService.ConsentChanged += ConsentChanged;
        }
    }

    /// <summary>
    /// async void matches the EventHandler signature, so the code raising the event does not wait
    /// for the removal to finish.
    /// </summary>
    private async void ConsentChanged(object? sender, EventArgs e)
    {
        if (!StorePreferenceData)
        {
            // The user id is needed because two of the removed keys are per user. Only the current
            // user's copies are deleted. Keys not listed, such as the brand filter, grey scale,
            // site panel fuel and cached price records, are kept.
            var userId = await UserId();
            await _localStorage.RemoveItemsAsync(new List<string>()
            {
                DarkModeKey,
                MapRegionKey,
                DailyAvgGraphKey,
                DailyAvgGraphOptionsKey,
                MapViewKey,
                MapSelectedItemsKey,
                MapStyleKey,
                userId + AutoRevealKey,
                OnboardKey,
                userId + UserSiteFuelPricesKey,
            });
        }
    }

    /// <summary>
    /// Builds the per-user key prefix, for example claim value 42 gives "42/". With no such claim,
    /// null + "/" gives just "/", so all anonymous sessions share the same prefixed keys.
    /// </summary>
    private async Task<string> UserId()
    {
        var authState = await _authProvider.GetAuthenticationStateAsync();
        return authState.User.Claims.FirstOrDefault(c => c.Type == "elroZaUserId")?.Value + "/";
    }

    /// <summary>
    /// Not consent-gated, so it writes even when preference storage is not allowed.
    /// </summary>
    public ValueTask SaveSitePanelSelectedFuel(PricingMapFuel fuel)
    {
        return _localStorage.SetItemAsync(SitePanelFuelKey, fuel);
    }

    public ValueTask<PricingMapFuel?> GetSitePanelSelectedFuel()
    {
        return _localStorage.GetItemAsync<PricingMapFuel>(SitePanelFuelKey);
    }

    /// <summary>
    /// When preference data is not allowed, this silently does nothing and returns a completed
    /// task.
    /// </summary>
    public ValueTask SaveMapSelectedRegion(PriceBandRegionEventCallback region)
    {
        if (!StorePreferenceData)
        {
            return ValueTask.CompletedTask;
        }
        return _localStorage.SetItemAsync(MapRegionKey, region);
    }

    public ValueTask<PriceBandRegionEventCallback?> GetMapSelectedRegion()
    {
        return _localStorage.GetItemAsync<PriceBandRegionEventCallback>(MapRegionKey);
    }

    public ValueTask SavePricingMapConfig(PricingMapConfigPayload config)
    {
        return _localStorage.SetItemAsync(PricingMapConfigKey, config);
    }

    public ValueTask<PricingMapConfigPayload?> GetPricingMapConfig()
    {
        return _localStorage.GetItemAsync<PricingMapConfigPayload>(PricingMapConfigKey);
    }

    public ValueTask SaveSelectedDailyAvgGraphFuel(IDictionary<int, int> displayedFuel)
    {
        if (!StorePreferenceData)
        {
            return ValueTask.CompletedTask;
        }
        return _localStorage.SetItemAsync(DailyAvgGraphKey, displayedFuel);
    }

    /// <summary>
    /// Reads regardless of consent, so a value saved earlier stays readable until it is removed.
    /// </summary>
    public ValueTask<IDictionary<int, int>?> GetSelectedDailyAvgGraphFuel()
    {
        return _localStorage.GetItemAsync<IDictionary<int, int>?>(DailyAvgGraphKey);
    }

    public ValueTask SaveMapSelectedSite(SiteLabel site)
    {
        return _localStorage.SetItemAsync(MapSiteKey, site);
    }

    public ValueTask<SiteLabel?> GetMapSelectedSite()
    {
        return _localStorage.GetItemAsync<SiteLabel>(MapSiteKey);
    }

    public ValueTask SaveMapView(LngLatZoom lngLatZoom)
    {
        return _localStorage.SetItemAsync(MapViewKey, lngLatZoom);
    }

    public ValueTask SaveMapSelectedItems(MapSelectedItems mapSelectedItems)
    {
        return _localStorage.SetItemAsync(MapSelectedItemsKey, mapSelectedItems);
    }

    public ValueTask<LngLatZoom?> GetMapView()
    {
        return _localStorage.GetItemAsync<LngLatZoom>(MapViewKey);
    }

    public ValueTask<MapSelectedItems?> GetMapSelectedItems()
    {
        return _localStorage.GetItemAsync<MapSelectedItems>(MapSelectedItemsKey);
    }

    /// <summary>
    /// The ContainKeyAsync check makes a missing key return null. A direct read would give the
    /// enum's default value, which cannot be told apart from a saved style 0.
    /// </summary>
    public async Task<MapStyle?> GetMapStyle()
    {
        if (await _localStorage.ContainKeyAsync(MapStyleKey))
        {
            return await _localStorage.GetItemAsync<MapStyle>(MapStyleKey);
        }
        return null;
    }

    public ValueTask SaveMapStyle(MapStyle layer)
    {
        if (!StorePreferenceData)
        {
            return ValueTask.CompletedTask;
        }
        // Stored as its integer value and read back by GetMapStyle as the MapStyle enum.
        return _localStorage.SetItemAsync(MapStyleKey, (int)layer);
    }   

    /// <summary>
    /// Calls UserId twice, and each call fetches the authentication state again. Returns false when
    /// this user has no saved setting.
    /// </summary>
    public async Task<bool> GetAutoRevealEnabled()
    {
        if (await _localStorage.ContainKeyAsync(await UserId() + AutoRevealKey))
        {
            return await _localStorage.GetItemAsync<bool>(await UserId() + AutoRevealKey);
        }
        return false;
    }

    /// <summary>
    /// Declared async because the user prefix must be awaited before the key is known. It writes
    /// only with consent.
    /// </summary>
    public async ValueTask SaveAutoRevealEnabled(bool enabled)
    {
        if (StorePreferenceData)
        {
            await _localStorage.SetItemAsync(await UserId() + AutoRevealKey, enabled);
        }
    }
    
    public ValueTask SetUserOnboarded()
    {
        if (!StorePreferenceData)
        {
            return ValueTask.CompletedTask;
        }
        return _localStorage.SetItemAsync(OnboardKey, true);
    }

    /// <summary>
    /// Not consent-gated on read, so an onboarding flag set earlier is still reported until
    /// ConsentChanged removes it.
    /// </summary>
    public ValueTask<bool> HasUserOnboarded()
    {
        return _localStorage.GetItemAsync<bool>(OnboardKey);
    }

    public ValueTask SaveDailyAvgGraphOptions(DailyAvgGraphOptions options)
    {
        if (!StorePreferenceData)
        {
            return ValueTask.CompletedTask;
        }
        return _localStorage.SetItemAsync(DailyAvgGraphOptionsKey, options);
    }

    public ValueTask<DailyAvgGraphOptions?> GetDailyAvgGraphOptions()
    {
        return _localStorage.GetItemAsync<DailyAvgGraphOptions>(DailyAvgGraphOptionsKey);
    }

    public ValueTask SetGreyScaleOption(bool useGreyScale)
    {
        return _localStorage.SetItemAsync(GreyScaleKey, useGreyScale);
    }

    public ValueTask<bool> GetGreyScaleOption()
    {
        return _localStorage.GetItemAsync<bool>(GreyScaleKey);
    }

    public ValueTask SetDarkMode(bool useDarkMode)
    {
        if (!StorePreferenceData)
        {
            return ValueTask.CompletedTask;
        }
        return _localStorage.SetItemAsync(DarkModeKey, useDarkMode);
    }

    public ValueTask<bool> GetDarkMode()
    {
        return _localStorage.GetItemAsync<bool>(DarkModeKey);
    }

    public ValueTask SaveBrandFilter(BrandFilter brandFilter)
    {
        return _localStorage.SetItemAsync(BrandFilterKey, brandFilter);
    }

    /// <summary>
    /// As in GetMapStyle, checking the key first lets a missing filter come back as null.
    /// </summary>
    public async Task<BrandFilter?> GetBrandFilter()
    {
        if (await _localStorage.ContainKeyAsync(BrandFilterKey))
        {
            return await _localStorage.GetItemAsync<BrandFilter>(BrandFilterKey);
        }
        return null;
    }

    /// <summary>
    /// Shared key, neither user-prefixed nor consent-gated, unlike SaveUserPriceRecords.
    /// </summary>
    public ValueTask SavePriceRecords(Dictionary<string, PriceRecord> prices)
    {
        return _localStorage.SetItemAsync(PriceRecordsKey, prices);
    }

    public ValueTask<Dictionary<string, PriceRecord>?> GetCachedPrices()
    {
        return _localStorage.GetItemAsync<Dictionary<string, PriceRecord>?>(PriceRecordsKey);
    }

    public async ValueTask SaveUserPriceRecords(Dictionary<string, PriceRecord> prices)
    {
        if (StorePreferenceData)
        {
            await _localStorage.SetItemAsync(await UserId() + UserSiteFuelPricesKey, prices);
        }
    }

    /// <summary>
    /// Returns a new empty dictionary when this user has nothing stored, so callers get a
    /// dictionary rather than null when the key is absent.
    /// </summary>
    public async Task<Dictionary<string, PriceRecord>> GetUserCachedPrices()
    {
        if (await _localStorage.ContainKeyAsync(await UserId() + UserSiteFuelPricesKey))
        {
            return await _localStorage.GetItemAsync<Dictionary<string, PriceRecord>>(await UserId() + UserSiteFuelPricesKey);
        }

        return new Dictionary<string, PriceRecord>();
    }

    /// <summary>
    /// Stored under a single global key that does not depend on the signed-in user, and written
    /// regardless of consent.
    /// </summary>
    public ValueTask SetUserSigningIn(bool userSigningIn)
    {
        return _localStorage.SetItemAsync(UserSignInKey, userSigningIn);
    }

    public ValueTask<bool> UserSigningIn()
    {
        return _localStorage.GetItemAsync<bool>(UserSignInKey);
    }

    /// <summary>
    /// Keyed by the current user prefix and written regardless of consent. The matching getter
    /// reads the same prefixed key.
    /// </summary>
    public async Task SetUserPriceRevealAfterLogin(bool reveal)
    {
        await _localStorage.SetItemAsync(await UserId() + PriceRevealSignInKey, reveal);
    }

    public async Task<bool> GetUserPriceRevealAfterLogin()
    {
        return await _localStorage.GetItemAsync<bool>(await UserId() + PriceRevealSignInKey);
    }

    /// <summary>
    /// Same pattern as SetUserPriceRevealAfterLogin, under its own key.
    /// </summary>
    public async Task SetUserPriceEntryAfterLogin(bool reveal)
    {
        await _localStorage.SetItemAsync(await UserId() + PriceEntrySignInKey, reveal);
    }

    public async Task<bool> GetUserPriceEntryAfterLogin()
    {
        return await _localStorage.GetItemAsync<bool>(await UserId() + PriceEntrySignInKey);
    }
}
