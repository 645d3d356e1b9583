// Renderer stand-in for Telerik UI for Blazor: the chart enums the library uses.
namespace Telerik.Blazor;

public enum ChartSeriesType
{
    Line
}

public enum ChartSeriesStyle
{
    Normal,
    Smooth
}

public enum ChartCategoryAxisType
{
    Category
}

public enum DashType
{
    Solid,
    Dot
}
