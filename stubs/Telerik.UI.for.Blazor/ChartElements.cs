// Renderer stand-in for Telerik UI for Blazor: the chart parts the library declares, with the
// parameters it sets. TelerikChart reads them when it draws.
using Microsoft.AspNetCore.Components;

namespace Telerik.Blazor.Components;

public class ChartChartArea : ChartElement
{
    [Parameter] public string? Background { get; set; }
}

public class ChartTitle : ChartElement
{
    [Parameter] public string? Text { get; set; }
    [Parameter] public string? Color { get; set; }
}

public class ChartTooltip : ChartElement
{
    [Parameter] public bool Visible { get; set; }
    [Parameter] public bool Shared { get; set; }
    [Parameter] public string? Color { get; set; }
    [Parameter] public string? Background { get; set; }
    [Parameter] public RenderFragment<ChartSharedTooltipContext>? SharedTemplate { get; set; }
}

public class ChartSharedTooltipContext
{
    public IEnumerable<ChartTooltipPoint> Points { get; init; } = [];
}

public class ChartTooltipPoint
{
    public object? DataItem { get; init; }
}

public class ChartSeriesItems : ChartElement
{
}

/// <summary>
/// Type and Style are only stored: this stub's chart draws every series as a plain line, whereas
/// Telerik draws the chosen series type.
/// </summary>
public class ChartSeries : ChartElement
{
    [Parameter] public string? Color { get; set; }
    [Parameter] public ChartSeriesType Type { get; set; }
    [Parameter] public object? Data { get; set; }
    [Parameter] public string? Field { get; set; }
    [Parameter] public ChartSeriesStyle Style { get; set; }
}

public class ChartSeriesMarkers : ChartElement
{
    [Parameter] public bool Visible { get; set; } = true;
}

public class ChartValueAxes : ChartElement
{
}

public class ChartValueAxis : ChartElement
{
    [Parameter] public string? Color { get; set; }
    [Parameter] public object? Min { get; set; }
    [Parameter] public object? Max { get; set; }
    [Parameter] public double? MajorUnit { get; set; }
    [Parameter] public object[]? AxisCrossingValue { get; set; }
    [Parameter] public bool NarrowRange { get; set; }
}

public class ChartValueAxisMinorGridLines : ChartElement
{
    [Parameter] public double? Step { get; set; }
    [Parameter] public string? Color { get; set; }
}

public class ChartValueAxisMajorGridLines : ChartElement
{
    [Parameter] public string? Color { get; set; }
    [Parameter] public DashType DashType { get; set; }
}

public class ChartValueAxisTitle : ChartElement
{
    [Parameter] public string? Text { get; set; }
    [Parameter] public double? Rotation { get; set; }
    [Parameter] public string? Color { get; set; }
}

public class ChartCategoryAxes : ChartElement
{
}

public class ChartCategoryAxis : ChartElement
{
    [Parameter] public string? Color { get; set; }
    [Parameter] public ChartCategoryAxisType Type { get; set; }
    [Parameter] public object[]? Categories { get; set; }
}

public class ChartCategoryAxisMajorGridLines : ChartElement
{
    [Parameter] public bool Visible { get; set; } = true;
    [Parameter] public string? Color { get; set; }
    [Parameter] public int Step { get; set; } = 1;
}

public class ChartCategoryAxisTitle : ChartElement
{
    [Parameter] public string? Text { get; set; }
    [Parameter] public string? Color { get; set; }
}

public class ChartCategoryAxisLabels : ChartElement
{
    [Parameter] public string? Color { get; set; }
    [Parameter] public int Step { get; set; } = 1;
}
