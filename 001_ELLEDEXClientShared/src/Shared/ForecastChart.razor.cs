/*
 * Loads a forecast price chart for the chosen fuel and city whenever parameters are set. It turns
 * the raw graph points, divided by ten, into oldest-first chart points and derives the high, low
 * and latest-price figures shown beside the chart. After the first render it reads the viewport
 * breakpoint to pick the label step and subscribes to breakpoint changes, refreshing the chart
 * when they occur. DisposeAsync removes that subscription with the same Guid key. Colors come from
 * the cascaded theme provider, and axis bounds come from the loaded points.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.ChartModels;
using ELLEDEX.Shared.Models.Forecast;
using MudBlazor;
using Telerik.Blazor.Components;

namespace ELLEDEX.Client.Shared.Shared;

[Route("/forecast")]
public partial class ForecastChart : ComponentBase
{
    [Parameter] public PricingMapFuel Fuel { get; set; }
    [Parameter] public int CityId { get; set; }
    [Parameter] public EventCallback<string> HandleDataError { get; set; }

    [Parameter] public ChartConfiguration Configuration { get; set; }

    [CascadingParameter] protected MudThemeProvider _themeProvider { get; set; }

    [Inject] private IChartService _chartService { get; set; }

    [Inject] private IStringLocalizer<Global> _L { get; set; }


    TelerikChart _chartUi;

    IEnumerable<ChartPoint> _chartPointsData = Enumerable.Empty<ChartPoint>();
    IEnumerable<Forecast> _forecast = Enumerable.Empty<Forecast>();
    private string _cityName;
    private string _fuelName;
    private int _daysSinceHigh;
    private double _lastLow;
    private double _lastHigh;
    private double _avg;
    private int _step;
    private bool _useGraphHighLow = false;

    private Breakpoint[] WEB_VIEW_SIZES =
    {
        Breakpoint.Xl, Breakpoint.Lg
    };

    MudHidden forecastHidden;
    /// <summary>
    /// One key per instance, used for both subscribe and unsubscribe, so each component removes
    /// only its own handler.
    /// </summary>
    private readonly Guid forecastSubscription = Guid.NewGuid();

    [Inject]
    private IBrowserViewportService _browserViewportService { get; set; }

    bool _noForecastAvailable;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            var bp = await _browserViewportService.GetCurrentBreakpointAsync();

            // The subscription below passes fireImmediately false, so the current breakpoint has
            // to be applied here, or the step would stay 0 until the first resize.
            SetInitialChartStep(bp);
            
            await _browserViewportService.SubscribeAsync(forecastSubscription, async args =>
            {
                // wait for chart to re-render to correctly cacl available width
                await Task.Delay(200);

                // Same rule as SetInitialChartStep: label every 7th date on Xl/Lg screens and
                // every 14th on smaller ones.
                _step = WEB_VIEW_SIZES.Contains(args.Breakpoint) ? 7 : 14;

                // refresh the chart to get correct widths
                _chartUi.Refresh();

                // The callback may run outside the renderer's context, so the re-render is
                // marshalled through InvokeAsync.
                await InvokeAsync(StateHasChanged);

            }, fireImmediately: false);
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    public async ValueTask DisposeAsync()
    {
        await _browserViewportService.UnsubscribeAsync(forecastSubscription);
    }
    
    protected override async Task OnParametersSetAsync()
    {
        // With no fuel or a CityId of -1, nothing is fetched and the previously loaded points stay
        // on screen.
        if (Fuel == null || CityId == -1)
        {
            return;
        }

        await GetForecastChartData();
    }

    async Task GetForecastChartData()
    {
        var data = await _chartService.GetForecastChart(Fuel.FuelId, CityId);
        // On a missing payload or graph, only the flag changes and the old chart points are kept.
        if (data != null && data.Graph != null)
        {
            _chartPointsData = TransformChartData(data);
            _noForecastAvailable = false;
        }
        else
        {
            _noForecastAvailable = true;
        }
    }

    #region Data Processing

    IEnumerable<ChartPoint> TransformChartData(ForecastChartResponsePayload data)
    {
        _cityName = data.CityName;
        _fuelName = FuelIdToName();
        _daysSinceHigh = data.DaysSincePeak;

        // A peak of 1850 and a low of 1847 differ by 3, so with no forecast the graph's own max
        // and min are used instead of the reported peak and low.
        _useGraphHighLow = (data.PeakPrice - data.LowPrice) < 5 && (data.Forecast is null || !data.Forecast.Any());
        _lastHigh = _useGraphHighLow ? (data.Graph.MaxBy(p => p.Value)?.Value ?? 0) : data.PeakPrice;
        _lastLow = _useGraphHighLow ? (data.Graph.MinBy(p => p.Value)?.Value ?? 0) : data.LowPrice;

        _lastHigh /= 10;
        _lastLow /= 10;

        var orderedGraph = data.Graph.OrderBy(d => d.DateTimeLocal).ToArray();

        // Taken from the date-ordered copy so it is the newest point; an empty graph yields 0.
        var lastPriceNullable = orderedGraph.LastOrDefault()?.Value;
        var lastPrice = lastPriceNullable != null ?
            lastPriceNullable.Value : 0;
        _avg = lastPrice / 10.0;

        // A null forecast clears the list, so no earlier city's forecast is shown.
        _forecast = data.Forecast ?? Enumerable.Empty<Forecast>();

        var chartPoints = new LinkedList<ChartPoint>();

        // Walking newest-first while prepending leaves the list oldest-first: 03/03, 02/03, 01/03
        // are visited and stored as 01/03, 02/03, 03/03.
        foreach(var pricePoint in data.Graph.OrderByDescending(p => p.DateTimeLocal))
        {
            var chartPoint = new ChartPoint()
            {
                DateStr = pricePoint.DateTimeLocal.ToString("dd/MM"),
                Value = pricePoint.Value / 10.0
            };

            chartPoints.AddFirst(chartPoint);
        }

        return chartPoints;
    }

    string FuelIdToName() => Fuel?.Name;
    #endregion

    #region Chart Formatting

    string GetChartTitle() => $"Averages for last {_chartPointsData.Count()} days";
    
    string GetChartBackgroundColor() => _themeProvider.IsDarkMode ? "#0c444b" : "#ffff";

    string GetChartTitleColor() => _themeProvider.IsDarkMode ? "#ffff" : "black";
    string GetChartTextColor() => _themeProvider.IsDarkMode ? "#ffff" : "#037b8b"; 
    string GetChartYAxisColor() => _themeProvider.IsDarkMode ? "#ffff" : "#037b8b";

    /// <summary>
    /// One unit of headroom above the top point; with no points, null + 1 stays null and the
    /// fallback gives 1.
    /// </summary>
    double GetChartYMax() => _chartPointsData.MaxBy(cp => cp.Value)?.Value + 1 ?? 1;

    double GetChartYMin() => _chartPointsData.MinBy(cp => cp.Value)?.Value ?? 0;

    /// <summary>
    /// The major unit is the full range, so one interval spans the axis: a min of 180 and a max of
    /// 187 give 7.
    /// </summary>
    double GetChartYMajorUnit() => GetChartYMax() - GetChartYMin();

    void SetInitialChartStep(Breakpoint bp)
    {
        _step = WEB_VIEW_SIZES.Contains(bp) ? 7 : 14;
    }
    #endregion

    /// <summary>
    /// Configuration must be set before render; these accessors read it without a null check.
    /// </summary>
    protected bool ShowLastHighLastLow() => Configuration.ShowLastHighLastLow;

    protected bool ShowForecastFaces() => Configuration.ShowForecastFaces;

    protected string ForecastTabTextLowered() => Configuration.ForecastTabText.ToLower();

    private class ChartPoint
    {
        public string DateStr { get; set; }
        public double Value { get; set; }
    }
}
