/*
 * Shows regional average fuel prices per city in a grid that the user can narrow by state and by
 * locality text. On first initialisation the averages are fetched once from the chart service and
 * reshaped into display rows, plus a list of the states they contain. If the service reports an
 * error, the parent is told through HandleDataError, and the rows are still built from whatever
 * the call returned. The state dropdown filters the rows before the grid gets them. The search box
 * then filters inside the grid through its quick filter. Both controls write fields that each
 * re-render reads again.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Extensions;
using ELLEDEX.Shared.Models.ChartModels;
using MudBlazor;
using MudBlazor.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace ELLEDEX.Client.Shared.Shared;

public class RegionalCityAvgTable : ComponentBase
{
    [Inject] private IStringLocalizer<Global> _L { get; set; }
    [Parameter] public EventCallback<string> HandleDataError { get; set; }
    /// <summary>
    /// Both collections start empty, so the render that happens before the fetch completes draws an
    /// empty dropdown and an empty grid instead of hitting null.
    /// </summary>
    IEnumerable<string> _states { get; set; } = Enumerable.Empty<string>();
    IEnumerable<TablePoint> _data { get; set; } = Enumerable.Empty<TablePoint>();
    private string _searchString { get; set; }
    [CascadingParameter] protected MudThemeProvider _themeProvider { get; set; }
    /// <summary>
    /// This sentinel must match the first entry TransformData puts in _states and the literal
    /// GetTableData compares against; if the three differ, choosing the top option would filter
    /// every row out.
    /// </summary>
    string _selectedState { get; set; } = "All states";
    [Inject] private IChartService _chartService { get; set; }
    /// <summary>
    /// Passed as the grid's QuickFilter delegate, so the grid calls it once per row it is about to
    /// show.
    /// </summary>
    private bool FilterState(TablePoint tp) => FilterStateFunc(tp);

    protected override async Task OnInitializedAsync()
    {
        await GetRegionalCityAvgData();
    }

    private async Task GetRegionalCityAvgData()
    {
        // The service's error flag is checked after the call returns, so the data call has to come
        // first.
        var data = await _chartService.GetRegionalCityAvgData();
        if (_chartService.HasError())
        {
            await HandleDataError.InvokeAsync("Regional Table");
        }
        TransformData(data.Averages);
    }

    private void TransformData(IEnumerable<RegionalAverage> data)
    {
        var states = new List<string>();
        states.Add("All states");
        // Each abbreviation appears once, after the fixed "All states" entry; for rows in NSW,
        // NSW, WA the list becomes "All states", "NSW", "WA".
        states.AddRange(data.Select(ra => ra.StateAbbrev).Distinct());
        _states = states; 
        // The Select is deferred, so each enumeration, once per render, runs the projection again
        // and creates fresh TablePoint objects.
        _data = data.Select(ra => new TablePoint
        {
            CityName = ra.CityName,
            StateAbbrev = ra.StateAbbrev,
            DslAvg = ra.DslAvg == 0 ? "N/A" : ra.DslAvg.ToString(),
            E10Avg = ra.E10Avg == 0 ? "N/A" : ra.E10Avg.ToString(),
            LpgAvg = ra.LpgAvg == 0 ? "N/A" : ra.LpgAvg.ToString(),
            UlpAvg = ra.UlpAvg == 0 ? "N/A" : ra.UlpAvg.ToString()
        });
    }

    private bool FilterStateFunc(TablePoint tp)
    {
        string cityName = tp.CityName;
        // An empty or whitespace-only search keeps every row; otherwise the city name must contain
        // the text, ignoring case, so "cast" keeps "Newcastle".
        if (string.IsNullOrWhiteSpace(_searchString) || cityName.Contains(_searchString, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }
        return false;
    }

    private IEnumerable<TablePoint> GetTableData()
    {
        // The comparison is ordinal and case-sensitive, so the selected value has to be exactly
        // one of the abbreviations collected in TransformData.
        if (_selectedState.Equals("All states"))
        {
            return _data;
        }
        else
        {
            return _data.Where(tp => tp.StateAbbrev.Equals(_selectedState));
        }
    }
    private string GetFooterText()
    {
        // Yesterday is taken from the local clock each time this runs, and Ordinal() formats its
        // day number.
        var yesterday = DateTime.Today.AddDays(-1);
        return $"Prices at: {yesterday.Day.Ordinal()} {yesterday:MMMM yyyy} (7 Day Rolling Averages)";
    }
    private MudColor GetMudThemeSurface()
    {
        // The colour follows whichever palette, dark or light, is active at render time, so
        // switching modes re-colours the column on the next render.
        Palette themeColors = _themeProvider.IsDarkMode ? _themeProvider.Theme.PaletteDark : _themeProvider.Theme.PaletteLight;
        return themeColors.Surface;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddAttribute(1, "Class", "pt-2 mt-1 justify-center mud-width-full mud-theme-tertiary reports");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudSelect<string>>(3);
            paper.AddAttribute(4, "Class", "pb-2 px-2");
            paper.AddAttribute(5, "Placeholder", "State");
            paper.AddAttribute(6, "Margin", Margin.Dense);
            paper.AddAttribute(7, "Variant", Variant.Outlined);
            paper.AddAttribute(8, "Dense", true);
            paper.AddAttribute(9, "AnchorOrigin", Origin.BottomCenter);
            paper.AddAttribute(10, "Value", _selectedState);
            // A callback created with this component as receiver re-renders it after the
            // assignment, so the grid's Items are recomputed with the new state.
            paper.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _selectedState = value));
            paper.AddAttribute(12, "ChildContent", (RenderFragment)(select =>
            {
                // One option per collected state; the loop reuses sequence numbers 13 and 14,
                // which Blazor allows for items produced by the same code location.
                foreach (var state in _states)
                {
                    select.OpenComponent<MudSelectItem<string>>(13);
                    select.AddAttribute(14, "Value", state);
                    select.CloseComponent();
                }
            }));
            paper.CloseComponent();

            paper.OpenComponent<MudDataGrid<TablePoint>>(16);
            // The grid receives rows already narrowed by state; the search filter runs afterwards,
            // over that smaller set.
            paper.AddAttribute(17, "Items", GetTableData());
            paper.AddAttribute(18, "SortMode", SortMode.None);
            paper.AddAttribute(19, "Filterable", false);
            paper.AddAttribute(20, "Hover", true);
            paper.AddAttribute(21, "Elevation", 0);
            paper.AddAttribute(22, "QuickFilter", new Func<TablePoint, bool>(FilterState));
            paper.AddAttribute(23, "FixedHeader", true);
            // With FixedHeader set, this viewport-relative height makes the rows scroll inside the
            // grid while the header stays visible.
            paper.AddAttribute(24, "Height", "calc(100vh - 350px)");
            paper.AddAttribute(25, "Breakpoint", Breakpoint.None);
            paper.AddAttribute(26, "ToolBarContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<MudText>(27);
                toolbar.AddAttribute(28, "Typo", Typo.h6);
                toolbar.AddAttribute(29, "ChildContent", (RenderFragment)(title => title.AddContent(30, "Regional Average")));
                toolbar.CloseComponent();
                toolbar.OpenComponent<MudSpacer>(32);
                toolbar.CloseComponent();
                toolbar.OpenComponent<MudTextField<string>>(34);
                toolbar.AddAttribute(35, "Class", "mt-0");
                // With Immediate on, _searchString updates after 200 ms without typing instead of
                // waiting for blur, and each update re-filters the grid.
                toolbar.AddAttribute(36, "DebounceInterval", 200d);
                toolbar.AddAttribute(37, "Immediate", true);
                toolbar.AddAttribute(38, "Placeholder", "Search Locality");
                toolbar.AddAttribute(39, "Adornment", Adornment.Start);
                toolbar.AddAttribute(40, "AdornmentIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
                toolbar.AddAttribute(41, "IconSize", Size.Medium);
                toolbar.AddAttribute(42, "Underline", false);
                toolbar.AddAttribute(43, "Value", _searchString);
                toolbar.AddAttribute(44, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _searchString = value));
                toolbar.CloseComponent();
            }));
            paper.AddAttribute(45, "Columns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<PropertyColumn<TablePoint, string>>(46);
                columns.AddAttribute(47, "Property", (Expression<Func<TablePoint, string>>)(x => x.CityName));
                columns.AddAttribute(48, "Title", "Locality");
                columns.AddAttribute(49, "StickyLeft", false);
                // The header and the cells of the locality column get a solid background in the
                // current theme's surface colour.
                columns.AddAttribute(50, "Style", $"background:{GetMudThemeSurface()};");
                columns.AddAttribute(51, "CellStyle", $"background:{GetMudThemeSurface()};");
                columns.CloseComponent();
                columns.OpenComponent<PropertyColumn<TablePoint, string>>(53);
                columns.AddAttribute(54, "Property", (Expression<Func<TablePoint, string>>)(x => x.UlpAvg));
                columns.AddAttribute(55, "Title", "Unleaded");
                columns.CloseComponent();
                columns.OpenComponent<PropertyColumn<TablePoint, string>>(57);
                columns.AddAttribute(58, "Property", (Expression<Func<TablePoint, string>>)(x => x.DslAvg));
                columns.AddAttribute(59, "Title", "Diesel");
                columns.CloseComponent();
                columns.OpenComponent<PropertyColumn<TablePoint, string>>(61);
                columns.AddAttribute(62, "Property", (Expression<Func<TablePoint, string>>)(x => x.E10Avg));
                columns.AddAttribute(63, "Title", "E10");
                columns.CloseComponent();
                columns.OpenComponent<PropertyColumn<TablePoint, string>>(65);
                columns.AddAttribute(66, "Property", (Expression<Func<TablePoint, string>>)(x => x.LpgAvg));
                columns.AddAttribute(67, "Title", "LPG");
                columns.CloseComponent();
            }));
            paper.CloseComponent();

            paper.OpenComponent<MudText>(69);
            paper.AddAttribute(70, "Typo", Typo.subtitle2);
            paper.AddAttribute(71, "Align", Align.Center);
            paper.AddAttribute(72, "ChildContent", (RenderFragment)(footer => footer.AddContent(73, GetFooterText())));
            paper.CloseComponent();
            paper.OpenElement(75, "p");
            paper.AddAttribute(76, "class", "mud-typography-align-center");
            paper.AddMarkupContent(77, "© Example Pty Ltd ");
            // The year comes from the local clock at render time.
            paper.AddContent(78, DateTime.Now.Year.ToString());
            paper.CloseElement();
        }));
        builder.CloseComponent();
    }

    private class TablePoint
    {
        public string StateAbbrev { get; set; }
        public string CityName { get; set; }
        public string UlpAvg { get; set; }
        public string DslAvg { get; set; }
        public string E10Avg { get; set; }
        public string LpgAvg { get; set; }
    }
}
