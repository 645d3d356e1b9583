/*
 * Runs the home map page: on start it checks whether the mobile app version is supported, shows
 * onboarding, restores the cached price band region and works out the environment name. After each
 * render it sets the map wrapper CSS class from the browser breakpoint and the active bottom menu
 * panel. It also adds the geocoder control once per layout, with separate flags for web and mobile
 * widths. The handler methods pass data between the pricing map, the price band components, the
 * site details panel and the price reveal bar, and save the region and site through the storage
 * service. FuelChangeHandler waits on a task that HandleMapLoad completes, so fuel changes only
 * reach the map after it has loaded.
 */
using Blazor.Mapbox.Models;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using ELLEDEX.Shared.Models.PriceBand;
using ELLEDEX.Shared.Models.Site;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Client.Shared.Services;
using ELLEDEX.Shared.Models;
using ELLEDEX.Client.Shared.Shared;
using System.Text.RegularExpressions;
using ELLEDEX.Shared.Models.BrandFilter;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Shared.Dialogs;
using ELLEDEX.Shared.Models.Options;
using Microsoft.Extensions.Localization;
using ELLEDEX.Shared.Models.Enum;

namespace ELLEDEX.Client.Shared.Pages
{
    [Route("/{search:bool?}")]
    public partial class Index : ComponentBase, IAsyncDisposable
    {
        [Inject]
        private IStringLocalizer<Global> _L { get; set; } = default!;

        /// <summary>
        /// Nullable query and route value. OnInitialized and OnParametersSetAsync turn null into
        /// false, because OnAfterRenderAsync reads Search.Value and would throw on null.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery]
        public bool? Search { get; set; }

        [Inject]
        private IStorageService _storageService { get; set; } = default!;

        [Inject]
        private IUserPreferenceService _userPreferenceService { get; set; } = default!;

        [Inject]
        private NavigationManager _navigationManager { get; set; } = default!;

        [Inject]
        private IDeviceInfoProvider _deviceInfoProvider { get; set; } = default!;

        [Inject]
        private ISnackbar Snackbar { get; set; } = default!;

        [Inject]
        private IDialogService DialogService { get; set; } = default!;

        [Inject]
        private IUserAgentService _userAgentService { get; set; } = default!;

        [Inject]
        private IGeolocationService _geolocationService { get; set; } = default!;

        [Inject]
        private ApplicationSettings _settings { get; set; } = default!;

        [Inject]
        private IMMServerAPI _MMServerAPI { get; set; } = default!;

        /// <summary>
        /// Supplies the active panel ID ("HomePanel" or "SearchPanel"), which decides the map
        /// layout. ToggleClassCss reads it without a try block, unlike the lifecycle methods.
        /// </summary>
        [CascadingParameter]
        public BottomMenuBar bottomMenu { get; set; } = default!;

        /// <summary>
        /// The child component references are null until the markup renders them, which is why some
        /// callers test for null before use.
        /// </summary>
        private PricingMapComponent _pricingMap = default!;

        private PriceBandComponent _priceBandComponent = default!;
        private PriceBandComponent _globalPriceBandComponent = default!;

        private PriceRevealBar _priceRevealBar = default!;

        private SiteDetails _siteDetails = default!;

        private MudHidden _fuelSelectHidden = default!;

        /// <summary>
        /// When true, ToggleClassCss picks an "extended" class ahead of the price reveal bar class.
        /// Moving to a web breakpoint resets it to false.
        /// </summary>
        private bool _showExtendedSiteDetails = false;

        // Used to ensure we remove the map box control on viewport width transitions.
        private bool _webMapBoxControlAttached = false;

        // Responsive break points for the above to be true.
        private readonly Breakpoint[] WEB_VIEW_SIZES = { Breakpoint.Md, Breakpoint.Lg, Breakpoint.Xl, Breakpoint.Xxl };

        // Unique ID for Fuel select responsiveness subscription.
        private readonly Guid _fuelSelectSubscription = Guid.NewGuid();

        [Inject]
        private IBrowserViewportService _browserViewportService { get; set; } = default!;

        /// <summary>
        /// Stops AddMapboxControlMobile from running on every mobile render. It is cleared on the
        /// home panel, after a web geocoder is attached and after a geocode result, so the next
        /// search adds the control again.
        /// </summary>
        private bool _mobileMapBoxControlAttached { get; set; } = false;

        /// <summary>
        /// ToggleClassCss chooses this value. _previousMapDivClass holds the value from before that
        /// call, so OnAfterRenderAsync can tell whether the layout changed.
        /// </summary>
        private string _mapDivClass = "map-wrapper";
        private string _previousMapDivClass { get; set; }

        /// <summary>
        /// Set by OnGeoCodeResultClicked and cleared after the next mobile render. That render then
        /// does a plain resize instead of ResizeWithSiteDetails.
        /// </summary>
        private bool _searched = false;

        private bool _shouldRender { get; set; } = true;

        /// <summary>
        /// Filled by GetEnvironment: either "Android" or the device type name.
        /// </summary>
        private string Environment { get; set; } = "";

        /// <summary>
        /// OnZoomChange always sets these two flags to opposite values, so only one kind of price
        /// band shows at a time.
        /// </summary>
        private bool ShowSelectedRegionBand { get; set; } = true;
        private bool ShowGlobalBands { get; set; } = false;

        /// <summary>
        /// Completed by HandleMapLoad. A TaskCompletionSource can only be completed once, so a
        /// second SetResult call on the same instance would throw.
        /// </summary>
        private TaskCompletionSource _mapLoadComplete = new();

        // Used to block the app show should the running version be unsupported.
        private bool canUseApp = false;

        // Set this to the method that will be displaying the why the app cannot be used.
        private string versionMessage;

        protected override void OnInitialized()
        {
            // Used to ensure the get parameter is specified.
            Search = Search ?? false;

            base.OnInitialized();
        }

        /// <summary>
        /// Waits one second, then checks the version. Onboarding and the cached region are loaded
        /// only for a supported version, and any error from the cache is ignored so the page still
        /// loads. The environment name is worked out in either case.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await Task.Delay(1000);

            // Check version first and only continue if it's supported.
            canUseApp = await VerifyVersionSupported();
            if (canUseApp)
            {
                await GetOnboard();

                try
                {
                    await LoadCachedSiteDetails();
                } catch (Exception)
                {
                }
            }

            Environment = await GetEnvironment();
        }

        protected override async Task OnParametersSetAsync()
        {
            // Used to ensure the get parameter is specified.
            Search = Search ?? false;

            try
            {
                // After the result on mobile map grid do not available.
                if (bottomMenu.GetActivePanel().ID == "HomePanel" && _mobileMapBoxControlAttached)
                {
                    _mobileMapBoxControlAttached = false;
                }
            } catch (Exception)
            {
            }
        }

        /// <summary>
        /// On the first render it may activate the home panel and registers the breakpoint
        /// callback. On every render at narrow widths it recalculates the map class, may add the
        /// mobile geocoder and resizes the map.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                try
                { 
                    // If home bottom navbar clicked show the map.
                    if (bottomMenu.GetActivePanel().ID == "HomePanel")
                    {
                        // Calls the home panel's click handler so the map is shown when the page
                        // first opens on that panel.
                        await bottomMenu.GetActivePanel().OnClick.InvokeAsync();

                        _mobileMapBoxControlAttached = false;
                    }

                    // Subscribe to fuel select breakpoint updates.
                    await _browserViewportService.SubscribeAsync(_fuelSelectSubscription, async args =>
                    {
                        if (WEB_VIEW_SIZES.Contains(args.Breakpoint))
                        {
                            _showExtendedSiteDetails = false;
                            _mapDivClass = "map-wrapper";

                            // This litle delay is required for the div map-wrapper .mapboxgl-control-container element to be created.
                            await Task.Delay(100);

                            // Add search map box control for web views only.
                            await AddMapboxControlWeb();

                            await _pricingMap.Map.Resize();
                        }
                        else
                        {
                            _webMapBoxControlAttached = false;
                        }
                    }, fireImmediately: false);
                } catch (Exception)
                {
                }
            }

            // Check the current browser breakpoint.
            var breakpoint = await _browserViewportService.GetCurrentBreakpointAsync();

            // If web view has been confirmed then skip this whole bit.
            if (!WEB_VIEW_SIZES.Contains(breakpoint))
            {
                _previousMapDivClass = _mapDivClass;

                await ToggleClassCss();

                // Search is true on the search route, so the mobile geocoder is added once there.
                // The flag is set before the await so a render that overlaps this one does not add
                // it twice.
                if (Search.Value && !_mobileMapBoxControlAttached)
                {
                    _mobileMapBoxControlAttached = true;
                    await AddMapboxControlMobile();
                }

                _webMapBoxControlAttached = false;

                try
                {
                    // Resize map upon loading new site, since it is required for movefit to happen.
                    if (!_searched && _previousMapDivClass != _mapDivClass)
                    {
                        await _pricingMap.Map.ResizeWithSiteDetails();
                    }
                    else
                    {
                        await _pricingMap.Map.Resize();
                    }

                    _searched = false;
                } catch (Exception)
                {   
                }
            }
        }

        /// <summary>
        /// Removes the breakpoint callback, but only when the _fuelSelectHidden reference has been
        /// set.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            // Unsubscribing an id that was never subscribed does nothing.
            if (_fuelSelectHidden != null)
            {
                await _browserViewportService.UnsubscribeAsync(_fuelSelectSubscription);
            }
        }

        /// <summary>
        /// The onboarding dialog appears only inside the MAUI app, and only while storage reports
        /// the user has not onboarded.
        /// </summary>
        public async Task GetOnboard()
        {
            var hasUserOnboarded = await _storageService.HasUserOnboarded();
            if (!hasUserOnboarded && _deviceInfoProvider.IsMauiApp())
            {
                OnboardingDialog.Show(DialogService);
            }
        }

        /// <summary>
        /// Puts the cached region back into the price band only when a cached region and a selected
        /// fuel both exist and their FuelId values match. For example, a region cached for fuel 2
        /// with fuel 5 now selected clears the site details instead.
        /// </summary>
        private async Task LoadCachedSiteDetails()
        {
            var cachedRegion = await _storageService.GetMapSelectedRegion();
            var fuel = await _storageService.GetSitePanelSelectedFuel();

            if (cachedRegion != null && fuel != null && cachedRegion.FuelId == fuel.FuelId)
            {
                _priceBandComponent?.SetPriceBandRegion(cachedRegion);
            }
            else
            {
                if (_siteDetails != null)
                {
                    await _siteDetails.Clear();
                }
            }
        }

        /// <summary>
        /// Chooses the map class from the panel and whether a site is selected. Without a site it
        /// is the base class ("map-wrapper" or "map-wrapper-search"). With a site, extended details
        /// come first, then a visible price reveal bar, then plain site details. Other panels leave
        /// the class as it is. StateHasChanged runs only when the class really changes, because
        /// this is called from OnAfterRenderAsync and calling it every time would keep
        /// re-rendering.
        /// </summary>
        public async Task ToggleClassCss()
        {
            //  Check the current bottom menu
            if (bottomMenu.GetActivePanel().ID.ToString() == "HomePanel")
            {
                if (_siteDetails?.SiteName != null)
                {
                    if (_showExtendedSiteDetails)
                    {
                        if (_mapDivClass != "map-wrapper-site-details-extended")
                        {
                            _mapDivClass = "map-wrapper-site-details-extended";
                            StateHasChanged();
                        }
                    } 
                    else if (_priceRevealBar != null && !_priceRevealBar.Hide)
                    {
                        if (_mapDivClass != "map-wrapper-site-details-price-reveal-bar")
                        {
                            _mapDivClass = "map-wrapper-site-details-price-reveal-bar";
                            StateHasChanged();
                        }
                    }
                    else if (_mapDivClass != "map-wrapper-site-details")
                    {
                        _mapDivClass = "map-wrapper-site-details";
                        StateHasChanged();
                    }    
                }
                else if (_mapDivClass != "map-wrapper")
                {
                    _mapDivClass = "map-wrapper";
                    StateHasChanged();
                }
            }
            else if (bottomMenu.GetActivePanel().ID.ToString() == "SearchPanel")
            {
                if (_siteDetails?.SiteName != null)
                {
                    if (_showExtendedSiteDetails)
                    {
                        if (_mapDivClass != "map-wrapper-search-site-details-extended")
                        {
                            _mapDivClass = "map-wrapper-search-site-details-extended";
                            StateHasChanged();
                        }
                    }
                    else if (_priceRevealBar != null && !_priceRevealBar.Hide)
                    {
                        if (_mapDivClass != "map-wrapper-search-site-details-price-reveal-bar")
                        {
                            _mapDivClass = "map-wrapper-search-site-details-price-reveal-bar";
                            StateHasChanged();
                        }
                    }
                    else if (_mapDivClass != "map-wrapper-search-site-details")
                    {
                        _mapDivClass = "map-wrapper-search-site-details";
                        StateHasChanged();
                    }
                }
                else if (_mapDivClass != "map-wrapper-search")
                {
                    _mapDivClass = "map-wrapper-search";
                    StateHasChanged();
                }
            }
        }

        /// <summary>
        /// Attaches the geocoder to the element with id "geocoder". An ArgumentNullException from
        /// rapid width changes is ignored.
        /// </summary>
        private async Task AddMapboxControlMobile()
        {
            try
            {
                await _pricingMap.Map.AddGeocoder("geocoder");
            }
            catch(ArgumentNullException)
            {
                // Image the user is quickly going back and forth between the mobile and non mobile sizes!
            }
        }

        /// <summary>
        /// The flag is set before the delay so overlapping breakpoint callbacks add the control
        /// only once. After a successful add the mobile flag is cleared, so narrowing the window
        /// adds the mobile control again.
        /// </summary>
        private async Task AddMapboxControlWeb()
        {
            if (!_webMapBoxControlAttached)
            {
                _webMapBoxControlAttached = true;
                await Task.Delay(100);
                try
                {
                    await _pricingMap.Map.AddGeocoder("geocoder");
                    _mobileMapBoxControlAttached = false;
                }
                catch (ObjectDisposedException)
                {
                    // Image the user is quickly going back and forth between the mobile and non mobile sizes!
                }
            }
        }

        /// <summary>
        /// Waits until the map has loaded, then changes the fuel on the map. If a site is selected
        /// (SiteId other than 0), its price is revealed again for the new fuel. The returned
        /// region, when there is one, updates the price band and is saved.
        /// </summary>
        private async void FuelChangeHandler(PricingMapFuel fuel)
        {
            // Wait for the map to be fully loaded.
            await _mapLoadComplete.Task;

            // Setup callback to setup the price band component.
            PriceBandRegionEventCallback selectedRegion = await _pricingMap.FuelChange(fuel);
            if (_siteDetails.SiteId != 0)
            {
                // Public sites always reveal automatically, whatever the user preference says.
                bool autoReveal = await _userPreferenceService.GetAutoRevealEnabled() || _siteDetails.Public;
                await _pricingMap.RevealPrice(_siteDetails.SiteId, _siteDetails.Public, autoReveal);
            }

            if (selectedRegion != null)
            {
                _priceBandComponent.SetPriceBandRegion(selectedRegion);
                await _storageService.SaveMapSelectedRegion(selectedRegion);
            }
         }

        private async Task BrandFilterChangeHandler(BrandFilter brands)
        {
            // Setup callback to propagate changes.
            await _pricingMap.BrandFilterChange(brands);
        }

        private void OnSiteDetailsSwipe(SwipeEventArgs e)
        {
        }

        /// <summary>
        /// Accepts null, which clears the selection: the null-conditional reads pass nulls to the
        /// reveal bar and the band highlight, and the null label is saved.
        /// </summary>
        public async Task OnSiteClick(SiteLabel siteLabel)
        {
            await _siteDetails.SetSiteLabel(siteLabel);

            _priceRevealBar.UpdatePriceRevealBarVisibility(siteLabel?.Public, siteLabel?.QuotaRemaining, siteLabel?.QuotaUsed);
            _priceBandComponent.SetHighLightedPriceBand(siteLabel?.PriceBand);

            await _storageService.SaveMapSelectedSite(siteLabel);
        }

        public async Task OnPriceReveal(PriceRevealProperties priceReveal)
        {
            _siteDetails.PriceReveal(priceReveal);

            _priceRevealBar.UpdatePriceRevealBarVisibility(priceReveal.Public, priceReveal.QuotaRemaining, priceReveal.QuotaUsed);
            _priceBandComponent.SetHighLightedPriceBand(priceReveal.PriceBand);
        }

        /// <summary>
        /// Clears the selected site when the saved site belongs to another region. A missing saved
        /// site gives a null RegionId, which never equals the new RegionId, so the site is also
        /// cleared in that case.
        /// </summary>
        public async Task OnSelectedRegionChange(PriceBandRegionEventCallback selectedRegion)
        {
            // Refresh the price band component
            _priceBandComponent.SetPriceBandRegion(selectedRegion);
            await _storageService.SaveMapSelectedRegion(selectedRegion);

            // Invalidate the site if the region doesn't match the event callback
            if ((await _storageService.GetMapSelectedSite())?.RegionId != selectedRegion.RegionId)
            {
                await OnSiteClick(null);
                await _storageService.SaveMapSelectedSite(null);
            }
        }

        /// <summary>
        /// A reveal the user clicks always passes autoReveal as true.
        /// </summary>
        public async Task OnPriceRevealClicked(PriceRevealCallback priceReveal)
        {
            await _pricingMap.RevealPrice(priceReveal.SiteId, priceReveal.Public, true);
        }

        /// <summary>
        /// A missing service, a null result and any exception all lead to the same warning: device
        /// settings advice inside the MAUI app, browser advice on the web. Otherwise the double
        /// coordinates become a float LngLat for the map.
        /// </summary>
        public async Task OnGeoLocatorClicked()
        {
            GeolocationCoordinates? coords;
            try
            {
                coords = null;
                if (_geolocationService != null)
                {
                    coords = await _geolocationService.GetGeolocationCoordinates();
                }
            }
            catch (Exception)
            {
                coords = null;
            }

            if (coords == null)
            {
                string geolocateMessage = _deviceInfoProvider.IsMauiApp() ? "Please turn on location permissions for this app in your device settings" : "Please enable location services on your browser";
                DisplayWarningMessage(geolocateMessage, Severity.Warning);
                return;
            }

            LngLat location = new LngLat()
            {
                Lng = (float)coords.Value.Longitude,
                Lat = (float)coords.Value.Latitude
            };

            await _pricingMap.GeolocateTriggered(location);
        }

        /// <summary>
        /// Flips Search so the target URL differs from the current one, which makes the router
        /// reload the page. For example, true becomes "/?search=False". A null Search stays null.
        /// It then resets the mobile geocoder flag and returns to the home panel.
        /// </summary>
        public async Task OnGeoCodeResultClicked()
        {
            _searched = true;

            // Invert boolean result and enforce the router reloads the page.
            Search = Search.HasValue ? !Search : null;
            _navigationManager.NavigateTo($"/?search={Search}", forceLoad: false);

            _mobileMapBoxControlAttached = false;

            bottomMenu.SetActivePanel("HomePanel");
        }

        /// <summary>
        /// Removes any current snackbars first, so only this message is shown, at the bottom
        /// centre.
        /// </summary>
        private void DisplayWarningMessage(string message, Severity severity)
        {
            Snackbar.Clear();
            Snackbar.Configuration.PositionClass = Defaults.Classes.Position.BottomCenter;
            Snackbar.Add(message, severity);
        }

        /// <summary>
        /// Completes the map load task, which lets any waiting FuelChangeHandler call continue.
        /// When the URL supplied no geolocation, it clears the site selection and tries to locate
        /// the user.
        /// </summary>
        public async Task HandleMapLoad(bool userAttemptedGeolocation)
        {
            // Notify subscribers that map has been loaded.
            _mapLoadComplete.SetResult();

            await _siteDetails.HandleLoginPriceEntry();

            // If there is no geolocation set from the URL (LAT, LON).
            if (!userAttemptedGeolocation)
            {
                _pricingMap.UnselectSite();
                await _siteDetails.SetSiteLabel(null);

                // Do a geolocation trigger on the first load of the map.
                await OnGeoLocatorClicked();
            }
        }

        /// <summary>
        /// Only the MAUI app is checked. It looks up the configured AppVersion in the server's
        /// version dictionary. A supported entry returns true. A known but unsupported version
        /// stores its UpdateMessage, and an unknown version stores a fixed message. Any exception,
        /// such as being offline, returns true so the app stays usable. Outside the app the result
        /// is always true.
        /// </summary>
        public async Task<bool> VerifyVersionSupported()
        {
            // Only bother checking for the mobile app.
            if (_deviceInfoProvider.IsMauiApp())
            {
                var appVersionId = _settings.AppVersion;
                try
                {
                    SupportedVersion? appVersion;

                    (await _MMServerAPI.GetVersions()).TryGetValue(appVersionId, out appVersion);
                    if (appVersion != null && appVersion.IsSupported)
                    {
                        return true;
                    }

                    versionMessage = appVersion != null ? appVersion.UpdateMessage :
                                              "Unidentified app version not supported, please re-download the app.";

                    return false;
                } catch
                {
                    //when offline get this
                    return true;
                }
            }

            return true;
        }

        /// <summary>
        /// Only non-desktop devices outside the MAUI app look at the user agent. An empty user
        /// agent falls back to the device type name.
        /// </summary>
        public async Task<string> GetEnvironment()
        {
            //check if the app is running in mobile android
            if (_deviceInfoProvider.GetDeviceType() != DeviceType.Desktop && !_deviceInfoProvider.IsMauiApp())
            {
                var userAgent = await _userAgentService.GetUserAgent();

                if (string.IsNullOrEmpty(userAgent))
                {
                    return _deviceInfoProvider.GetDeviceType().ToString();
                }

                string mobilePattern = "Chrome/[.0-9]* Mobile";
                string desktopPattern = @"Chrome/[.0-9]* (?!Mobile)";

                Match matchMobile = Regex.Match(userAgent, mobilePattern);
                Match matchDesktop = Regex.Match(userAgent, desktopPattern);

                // The two patterns together match "Chrome/" followed by digits and dots, then a
                // space. So any such Chrome user agent that also contains "Android" returns
                // "Android", whether or not it says Mobile.
                if ((matchMobile.Success || matchDesktop.Success) && userAgent.Contains("Android")) 
                {
                    return "Android";
                }
            }

            return _deviceInfoProvider.GetDeviceType().ToString();
        }

        /// <summary>
        /// Applies the saved greyscale option to both price band components. The region band shows
        /// only when the zoom is strictly above MinZoomLevel. For example, with MinZoomLevel 10, a
        /// zoom of 10 shows the global bands and 10.5 shows the region band.
        /// </summary>
        private async void OnZoomChange(double zoomLevel)
        {
            // Persist the greyscale setting across to the zoomed out components
            bool greyScale = await _storageService.GetGreyScaleOption();
            if (_priceBandComponent != null)
            {
                _priceBandComponent.SetGreyScale(greyScale);
            }
            if (_globalPriceBandComponent != null)
            {
                _globalPriceBandComponent.SetGreyScale(greyScale);
            }

            bool showPriceBands = zoomLevel > _settings.MinZoomLevel;
            ShowSelectedRegionBand = showPriceBands;
            ShowGlobalBands = !showPriceBands;

            StateHasChanged();
        }

        private void OnGlobalPriceBandsChange(PriceBandRegionEventCallback bands)
        {
            // Does nothing while the global price band component has not rendered yet.
            _globalPriceBandComponent?.SetPriceBandRegion(bands);
        }
    }
}
