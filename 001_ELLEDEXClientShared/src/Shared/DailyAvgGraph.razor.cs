using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models.ChartModels;
using ELLEDEX.Shared.Models.Forecast;
using MudBlazor;
using MudBlazor.Utilities;
using Telerik.Blazor.Components;

namespace ELLEDEX.Client.Shared.Shared;
public partial class DailyAvgGraph
{
    #region Properties/Fields

    private int MAX_FUEL_DISPLAY = 6;

    private IEnumerable<Color> CHIP_COLOR_LIST = new List<Color> { Color.Primary, Color.Secondary, Color.Success, Color.Error, Color.Info, Color.Warning };
    private IEnumerable<string> LINE_COLOR_LIST = new List<string>();
    IDictionary<int, IEnumerable<ChartPoint>> _graphPointsData = new Dictionary<int, IEnumerable<ChartPoint>>();

    [Parameter]
    public EventCallback<string> HandleDataError { get; set; }

    [Inject]
    private IChartService _chartService { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Inject]
    private IStorageService _storageService { get; set; }

    [CascadingParameter]
    protected MudThemeProvider _themeProvider { get; set; }

    private IEnumerable<Country> _countries { get; set; } = Enumerable.Empty<Country>();
    private IEnumerable<City> _cities { get; set; } = Enumerable.Empty<City>();
    private IEnumerable<Fuel> _fuels { get; set; } = Enumerable.Empty<Fuel>();

    private Country? _selectedCountry { get; set; }
    private City? _selectedCity { get; set; }
    private Fuel? _selectedFuel { get; set; }

    private IDictionary<Fuel, int> _displayedFuel { get; set; } = new Dictionary<Fuel, int>();

    private Func<Country, string> CountryToString = co => co?.Name;
    private Func<City, string> CityToString = ci => ci?.Name;
    private Func<Fuel, string> FuelToString = f => f?.Name;

    private int _maxYAxis;
    private int _minYAxis;

    private int _step;

    private TelerikChart _chartUi;

    #endregion

    #region Sizes
    private MudHidden dailyAvgHidden;
    private readonly Guid dailyAvgSubscription = Guid.NewGuid();

    [Inject]
    private IBrowserViewportService _browserViewportService { get; set; }
    private readonly Breakpoint[] WEB_VIEW_SIZES = { Breakpoint.Xl, Breakpoint.Xxl, Breakpoint.Md, Breakpoint.Lg };

    #endregion

    #region Data classes

    class ChartPoint
    {
        public DateTime Date { get; set; }
        public double Value { get; set; }
        public int FuelId { get; set; }
    }

    public class DailyAvgGraphOptions
    {
        public Country Country { get; set; }
        public City City { get; set; }
        public Fuel Fuel { get; set; }
    }

    #endregion

    #region override / events

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Runs after the first render because dailyAvgHidden is assigned through @ref, which
            // is only set once the component has rendered.
            SetInitialChartStep(await _browserViewportService.GetCurrentBreakpointAsync());

            await _browserViewportService
                                                           .SubscribeAsync(dailyAvgSubscription, async args =>
                                                           {
                                                               // Chart resize jolts before settling on new size which
                                                               // but this removes the jolting and the delay is not noticable
                                                               await Task.Delay(200);
                                                               // Wide breakpoints label every 7th date and narrower
                                                               // ones every 14th, keeping the date labels from
                                                               // overlapping.
                                                               _step = WEB_VIEW_SIZES.Contains(args.Breakpoint) ? 7 : 14;
                                                               // The chart is refreshed before the re-render so it
                                                               // redraws at the new size along with the new label
                                                               // step.
                                                               _chartUi.Refresh();
                                                               await InvokeAsync(StateHasChanged);
                                                           }, fireImmediately: false);
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    public async ValueTask DisposeAsync()
    {
        // Without unsubscribing, the breakpoint callback keeps firing after disposal and calls
        // _chartUi.Refresh on a chart that is gone.
        await _browserViewportService.UnsubscribeAsync(dailyAvgSubscription);
    }

    protected override async Task OnInitializedAsync()
    {
        await GetDailyAvgGraph();
        await LoadPreviousGraphOptions();
        await LoadPreviousSelectedFuels();

        StateHasChanged();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Line colours are rebuilt from the active palette each time parameters are set, so
        // switching between light and dark mode recolours the series; chip colours use the enum
        // and follow the theme on their own.
        Palette pr = _themeProvider.IsDarkMode ? _themeProvider.Theme.PaletteDark : _themeProvider.Theme.PaletteLight;

        CHIP_COLOR_LIST = new List<Color> { Color.Primary, Color.Secondary, Color.Success, Color.Error, Color.Info, Color.Warning };

        LINE_COLOR_LIST = new List<string> { pr.Primary.Value, pr.Secondary.Value, pr.Success.Value, pr.Error.Value, pr.Info.Value, pr.Warning.Value };

    }
    #endregion

    #region Render tree methods

    /// <summary>
    /// Get a list of country, cities and fuels as well as daily avg reports
    /// that have been fetched.
    /// </summary>
    private async Task GetDailyAvgGraph()
    {
        var data = await _chartService.GetDailyAvgGraph();

        if (_chartService.HasError())
        {
            await HandleDataError.InvokeAsync("Metro Chart");
        }

        if (data is not null)
        {
            _countries = data.Countries;
            // The first country is preselected so the city list has entries before any choice is
            // restored from storage.
            _selectedCountry = _countries.Any() ? _countries.ElementAt(0) : null;

            _cities = data.Cities;
            _fuels = data.Fuels;

            TransformGraphPointData(data.GraphData);
        }
    }

    /// <summary>
    /// Loop through the list of graph points and separate them into a dictionary by fuel
    /// </summary>
    private void TransformGraphPointData(IEnumerable<DailyAvgGraphPoint> graphPoints)
    {
        // DistinctBy keeps one entry per FuelId, since Dictionary.Add below throws on a duplicate
        // key. Points whose Value is null are dropped, so a fuel may end up with an empty series.
        foreach (var f in _fuels.DistinctBy(f => f.FuelId))
        {
            var chartPoints = graphPoints.Where(gp => gp.Value is not null && f.FuelId == gp.FuelId)
                                .Select(gp => new ChartPoint()
                                {
                                    Value = (double)gp.Value,
                                    Date = gp.Date,
                                    FuelId = f.FuelId
                                })
                                .ToList();

            _graphPointsData.Add(f.FuelId, chartPoints);
        }
    }


    /// <summary>
    /// return a list of graph points for the fuel passed
    /// </summary>
    private IEnumerable<ChartPoint> GetGraphPointsData(Fuel f)
    {
        // Throws KeyNotFoundException for a fuel whose id was not in the fetched fuel list.
        return _graphPointsData[f.FuelId];
    }

    /// <summary>
    /// Return the data category that will be plotted on X-Axis
    /// </summary>
    private IEnumerable<string> GetChartCategory()
    {
        var categories = Enumerable.Empty<string>();

        if (_graphPointsData.Any())
        {
            // Categories come from the first fuel series only, so every other series is plotted
            // against these dates by index; a series with a different set of dates lines up
            // against the wrong labels.
            categories = _graphPointsData.Values.First().Select(gp => gp.Date.ToString("dd/MM"));
        }

        return categories;
    }

    /// <summary>
    /// Return a list of cities for the selected country
    /// </summary>
    private IEnumerable<City> GetCityForSelectedCountry()
    {
        if (_selectedCountry == null)
        {
            return Enumerable.Empty<City>();
        }

        return _cities.Where(c => c.CountryId == _selectedCountry.CountryId);
    }

    /// <summary>
    /// Return a list of fuels for the selected city
    /// </summary>
    private IEnumerable<Fuel> GetFuelForSelectedCity()
    {
        if (_selectedCity == null)
        {
            return Enumerable.Empty<Fuel>();
        }

        return _fuels.Where(f => f.CityId == _selectedCity.CityId)
                     .OrderBy(f => f.Name);
    }

    /// <summary>
    /// Change the selected country
    /// </summary>
    private async Task ChangeSelectedCountry(Country c)
    {
        _selectedCountry = c;
        // City and fuel belong to the old country, so both are cleared before saving.
        _selectedCity = null;
        _selectedFuel = null;
        await SaveOptionsToStorage();
    }

    /// <summary>
    /// Change the selected city
    /// </summary>
    private async Task ChangeSelectedCity(City c)
    {
        _selectedCity = c;

        // Check if the new city has the same fuel, if yes set above and clear selection otherwise
        _selectedFuel = GetFuelForSelectedCity()
                            .Where(f => f.Name.Equals(_selectedFuel?.Name))
                            .FirstOrDefault();
        await SaveOptionsToStorage();
    }

    /// <summary>
    /// Change the selected fuel
    /// </summary>
    private async Task ChangeSelectedFuel(Fuel f)
    {
        _selectedFuel = f;
        await SaveOptionsToStorage();
    }

    /// <summary>
    /// Add the selected fuel to the graph
    /// </summary>
    private async Task AddFuelToDisplay()
    {

        // Counted against the displayed fuels before adding, so re-adding a fuel already on the
        // graph is refused once six are shown. Six matches both colour lists, which GetChipColor
        // and GetLineColor index by position.
        if (_displayedFuel.Count() == MAX_FUEL_DISPLAY)
        {
            DisplayMaxFuelAlert();

            return;
        }

        if (_selectedFuel != null)
        {
            // The value is the 1-based position shown in the chip and tooltip. TryAdd leaves the
            // dictionary unchanged when the fuel is already displayed, but the axis range below is
            // still recomputed from it.
            _displayedFuel.TryAdd(_selectedFuel, _displayedFuel.Count() + 1);

            WidenYAxis(_selectedFuel.FuelId);

            await SaveToStorage();
        }
    }

    /// <summary>
    /// Pads the axis 5% below the lowest price and 5% above the highest, truncated to int: a
    /// minimum of 150.4 gives 142 and a maximum of 180.0 gives 189. A fuel with no priced points
    /// leaves the range as it is.
    /// </summary>
    private void WidenYAxis(int fuelId)
    {
        if (_graphPointsData[fuelId].Any())
        {
            var minValue = (int)(_graphPointsData[fuelId].MinBy(cp => cp.Value).Value * 0.95);
            var maxValue = (int)(_graphPointsData[fuelId].MaxBy(cp => cp.Value).Value * 1.05);

            // Zero stands for "no axis range yet", so the first fuel added always sets the
            // minimum; afterwards the range only widens and never shrinks until Clear All resets
            // both bounds to zero.
            _minYAxis = minValue < _minYAxis || _minYAxis == 0 ? minValue : _minYAxis;
            _maxYAxis = maxValue > _maxYAxis ? maxValue : _maxYAxis;
        }
    }

    /// <summary>
    /// Save the displayed fuel option - selected country, city and fuel 
    /// </summary>
    private async Task SaveToStorage()
    {
        var fuelList = new Dictionary<int, int>();

        foreach (var f in _displayedFuel)
        {
            // Stored as FuelId to position, because Fuel objects are not kept;
            // LoadPreviousSelectedFuels maps the ids back to fuels.
            fuelList.Add(f.Key.FuelId, f.Value);
        }

        await _storageService.SaveSelectedDailyAvgGraphFuel(fuelList);
    }

    /// <summary>
    /// Save the selected country, city and fuel option
    /// </summary>
    private async Task SaveOptionsToStorage()
    {
        var option = new DailyAvgGraphOptions
        {
            Country = _selectedCountry,
            City = _selectedCity,
            Fuel = _selectedFuel
        };

        await _storageService.SaveDailyAvgGraphOptions(option);
    }

    /// <summary>
    /// Display a snackbar / message indicating max fuel amount is reached.
    /// </summary>
    private void DisplayMaxFuelAlert()
    {
        Snackbar.Clear();
        Snackbar.Configuration.PositionClass = Defaults.Classes.Position.BottomCenter;
        Snackbar.Add("A maximum of 6 items are viewable at a time, please clear the graph if you wish to view more.", Severity.Warning);
    }

    /// <summary>
    /// Clear all selected fuel
    /// </summary>
    private async Task ClearDisplayedFuel()
    {
        // A new dictionary is made instead of clearing the old one, leaving it untouched if it is
        // already empty.
        _displayedFuel = _displayedFuel.Count == 0 ? _displayedFuel : new Dictionary<Fuel, int>();
        _minYAxis = _maxYAxis = 0;

        await SaveToStorage();
        _chartUi.Refresh();
        StateHasChanged();
    }

    /// <summary>
    /// Get the assigned color for the selected fuel chip
    /// </summary>
    private Color GetChipColor(int index)
    {
        var color = Color.Primary;

        if (CHIP_COLOR_LIST.Any())
        {
            // Index above five throws; AddFuelToDisplay caps display at six, so index stays within
            // range.
            color = CHIP_COLOR_LIST.ElementAt(index);
        }

        return color;
    }

    private string GetChartBackgroundColor()
    {
        if (_themeProvider.IsDarkMode)
        {
            return "#0c444b";
        }
        else
        {
            return "#ffff";
        }
    }

    private string GetChartTitleColor()
    {
        if (_themeProvider.IsDarkMode)
        {
            return "#ffff";
        }
        else
        {
            return "black";
        }
    }

    private string GetChartYAxisColor()
    {

        if (_themeProvider.IsDarkMode)
        {
            return "#ffff";
        }
        else
        {
            return "#037b8b";
        }
    }

    /// <summary>
    /// Return the hex to color the graph points
    /// </summary>
    private string GetLineColor(int i)
    {
        var lineColor = _themeProvider.Theme.PaletteLight.Primary.Value;

        if (LINE_COLOR_LIST.Any())
        {
            lineColor = LINE_COLOR_LIST.ElementAt(i);
        }

        return lineColor;

    }

    /// <summary>
    /// Return the text apppended to the tooltip for each graph point
    /// </summary>
    private string GetToolTipFuelText(ChartPoint p)
    {
        var text = string.Empty;

        if (p != null)
        {
            // First throws when the point's FuelId is not in the fuel list, and the indexer below
            // throws when the fuel is not displayed; both hold for every plotted point because
            // series are built only from _displayedFuel.
            var fuel = _fuels.Where(f => f.FuelId == p.FuelId).First();
            var position = _displayedFuel[fuel];

            text = $"{position}. {_cities.Where(c => c.CityId == fuel.CityId).FirstOrDefault()?.Name}-{fuel.Name}:";
        }

        return text;
    }

    /// <summary>
    /// If there are previously saved options, try to get them from storage
    /// </summary>
    private async Task LoadPreviousGraphOptions()
    {
        DailyAvgGraphOptions options = await _storageService.GetDailyAvgGraphOptions();

        if (options?.Country != null)
        {
            // Each level is restored only when its parent matched, and lookup is by id against
            // freshly fetched data, so options saved for data that no longer exists are ignored.
            _selectedCountry = _countries.Where(c => c.CountryId == options.Country.CountryId).FirstOrDefault();

            if (_selectedCountry != null && options.City != null)
            {
                _selectedCity = _cities.Where(c => c.CityId == options.City.CityId).FirstOrDefault();

                if (_selectedCity != null && options.Fuel != null)
                {
                    _selectedFuel = _fuels.Where(f => f.FuelId == options.Fuel.FuelId).FirstOrDefault();
                }
            }
        }
    }

    /// <summary>
    /// Try getting the list of previously selected fuels for the graph
    /// </summary>
    async Task LoadPreviousSelectedFuels()
    {
        var response = await _storageService.GetSelectedDailyAvgGraphFuel();

        if (response != null)
        {
            foreach (KeyValuePair<int, int> kvp in response)
            {
                var fuel = _fuels.Where(f => f.FuelId == kvp.Key).FirstOrDefault();

                if (fuel != null)
                {
                    // Add throws on a duplicate fuel, which cannot come from storage because its
                    // keys are unique fuel ids.
                    _displayedFuel.Add(fuel, kvp.Value);

                    WidenYAxis(fuel.FuelId);
                }
            }
        }
    }

    private void SetInitialChartStep(Breakpoint bp)
    {
        _step = WEB_VIEW_SIZES.Contains(bp) ? 7 : 14;
    }
    #endregion

    #region Localization
    [Inject]
    private IStringLocalizer<Global> _L { get; set; }
    #endregion
}
