/*
 * Chooses the fuel and city for the reports page's forecast chart and which tab opens first. On
 * each parameter set it loads the fuel list from the stored map config or the pricing service,
 * then reads the forecastCity and forecastFuel query values. Only if both selections are still
 * unset does it fall back to the fuel stored by the site panel, then to the city of the stored
 * selected site or, failing that, of the stored selected region. Tab visibility and text come from
 * application settings copied once at initialization.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Client.Shared.Shared;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.Forecast;
using ELLEDEX.Shared.Models.Options;
using ELLEDEX.Shared.Models.Site;
using MudBlazor;

namespace ELLEDEX.Client.Shared.Pages
{
    public partial class Reports : ComponentBase
    {
        [Inject]
        IStringLocalizer<Global> _L { get; set; } = default!;
        [Inject]
        IStorageService _storageService { get; set; } = default!;
        [Inject]
        private IPricingRegionService _pricingRegionService { get; set; } = default!;
        [Inject]
        NavigationManager _navigationManager { get; set; } = default!;
        [Inject]
        private ISnackbar Snackbar { get; set; } = default!;

        public PricingMapFuel? SelectedFuel { get; set; }
        public int? SelectedCityId { get; set; }
        MudTabs _tabs { get; set; } = default!;
        MudTabPanel _forecastTab { get; set; } = default!;
        MudTabPanel _dailyAvgTab { get; set; } = default!;
        MudTabPanel _regionalAvgTab { get; set; } = default!;

        [Inject]
        ApplicationSettings _settings { get; set; } = default!;

        /// <summary>
        /// Snapshot of tab settings read by the visibility helpers; OnInitializedAsync builds it
        /// before OnParametersSetAsync picks a tab.
        /// </summary>
        ChartConfiguration _configuration = new();

        private IEnumerable<PricingMapFuel> _fuelList { get; set; } = Enumerable.Empty<PricingMapFuel>();

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            GetChartConfiguration();
        }

        private void GetChartConfiguration()
        {
            _configuration = new ChartConfiguration() {
                ShowMetroTab = _settings.ShowMetroTab,
                ShowRegionalTab = _settings.ShowRegionalTab,
                ForecastTabText = _settings.ForecastTabText,
                ShowLastHighLastLow = _settings.ShowLastHighLastLow,
                ShowForecastFaces = _settings.ShowForecastFaces
            };
        }

        protected override async Task OnParametersSetAsync()
        {
            // The fuel list must load first because the query-string fuel id is looked up in it.
            await GetForecastChartSources();
            GetQueryStringParams();

            // Stored selections are used only when the query string set neither value. For
            // example, forecastCity=5 with a fuel id that matches no fuel leaves the city at 5 and
            // the fuel null, so the fallback is skipped and the forecast tab stays disabled.
            if(SelectedFuel is null && SelectedCityId is null)
            {
                await GetSelectedFuel();
                if(SelectedFuel is not null)
                {
                    await GetSelectedSite();
                    // A city found from the selected site wins, and the region mapping is tried
                    // only when none was found.
                    if(SelectedCityId is null)
                    {
                        await GetSelectedRegion();
                    }
                }
            }
            // If neither the metro nor the regional tab is configured, no panel is activated here.
            if (ForecastChartDisabled())
            {
                if (MetroTabVisible())
                {
                    _tabs.ActivatePanel(_dailyAvgTab, false);
                }
                else if (RegionalTabVisible())
                {
                    _tabs.ActivatePanel(_regionalAvgTab, false);
                }
            }
            else
            {
                _tabs.ActivatePanel(_forecastTab, false);
            }
        }

        private void GetQueryStringParams()
        {
            var queryStrings = QueryHelpers.ParseQuery(_navigationManager.ToAbsoluteUri(_navigationManager.Uri).Query);
            // Both keys must be present and both must parse as integers, otherwise the current
            // selections stay as they are. For forecastCity=12&forecastFuel=3 the city becomes 12
            // and the fuel becomes the first entry with FuelId 3, or null if none matches.
            if (queryStrings.TryGetValue("forecastCity", out var cityStr) && queryStrings.TryGetValue("forecastFuel", out var fuelStr))
            {
                if (int.TryParse(cityStr, out var cityId) && int.TryParse(fuelStr, out var fuelId))
                {
                    SelectedCityId = cityId;
                    SelectedFuel = _fuelList.Where(f => f.FuelId == fuelId).FirstOrDefault();
                }
            }
        }

        private async Task GetSelectedFuel()
        {
            PricingMapFuel? value = await _storageService.GetSitePanelSelectedFuel();
            // A null stored fuel leaves SelectedFuel null, which stops the site and region
            // lookups.
            SelectedFuel = value;
        }

        private async Task GetSelectedSite()
        {
            SiteLabel? value = await _storageService.GetMapSelectedSite();
            if (value is not null)
            {
                // The stored label gives only a site id, so the city id is resolved from it.
                SelectedCityId = await _pricingRegionService.GetSiteCityId(value.SiteId);
            }
        }
        private async Task GetSelectedRegion()
        {
            MapSelectedItems? value = await _storageService.GetMapSelectedItems();
            if(value is not null)
            {
                // The city comes from the region id of the stored map selection.
                SelectedCityId = await _pricingRegionService.GetCityMappedToRegion(value.RegionId);
            }
        }
        private async Task GetForecastChartSources()
        {
            var config = await _storageService.GetPricingMapConfig();
            // A missing config or missing fuel types leave _fuelList null, which triggers the
            // service lookup below.
            _fuelList = config?.FuelTypes;
            // When no map config is stored, the fuel types are fetched from the service for
            // country 1.
            if(_fuelList is null)
            {
                config = await _pricingRegionService.GetPricingMapConfig(1);
                _fuelList = config?.FuelTypes;
            }
        }

        protected bool ForecastChartDisabled()
        {
            // If selected fuel or selected city null, disable tab
            if(SelectedFuel is null || SelectedCityId is null)
            {
                return true;
            }
            // If Combined fuel selected, disable tab
            if(SelectedFuel.Combined is true)
            {
                return true;
            }
            return false;
        }

        private int GetCityId()
        {
            // Returns -1 when no city is selected, so callers always get an int.
            return SelectedCityId ?? -1;
        }
        private void ErrorDisplayingDataAlert(string component)
        {
            // Clearing first leaves only this warning visible. The position is set on the shared
            // Snackbar configuration, so later messages use it too.
            Snackbar.Clear();
            // Display snackbar in the centre of the screen
            Snackbar.Configuration.PositionClass = Defaults.Classes.Position.BottomCenter;
            Snackbar.Add("There was an error while trying to display data for the " + component, Severity.Warning);
        }

        /// <summary>
        /// These helpers read the initialization snapshot rather than the injected settings.
        /// </summary>
        protected bool MetroTabVisible()
        {
            return _configuration.ShowMetroTab;
        }

        protected bool RegionalTabVisible()
        {
            return _configuration.ShowRegionalTab;
        }

        protected string ForecastTabText()
        {
            return _configuration.ForecastTabText;
        }
    }
}
