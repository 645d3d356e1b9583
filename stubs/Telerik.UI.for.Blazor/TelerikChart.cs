// Renderer stand-in for Telerik UI for Blazor: a chart that draws its line series plainly as SVG
// from the bound Data and Field, on the value axis's range and the category axis's labels.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Collections;
using System.Globalization;

namespace Telerik.Blazor.Components;

public class TelerikChart : ComponentBase
{
    private const double Left = 60, Right = 780, Top = 40, Bottom = 330;
    private readonly List<ChartElement> _elements = [];
    private ChartCanvas? _canvas;

    [Parameter] public string? Class { get; set; }
    [Parameter] public string? Width { get; set; }
    [Parameter] public string? Height { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    public void Refresh() => _ = InvokeAsync(StateHasChanged);

    internal void Register(ChartElement element)
    {
        if (!_elements.Contains(element))
        {
            _elements.Add(element);
        }
    }

    internal void Unregister(ChartElement element) => _elements.Remove(element);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", Class);
        builder.AddAttribute(2, "style", $"width:{Width};height:{Height}");
        builder.OpenComponent<CascadingValue<TelerikChart>>(3);
        builder.AddComponentParameter(4, "Value", this);
        builder.AddComponentParameter(5, "IsFixed", true);
        builder.AddComponentParameter(6, "ChildContent", ChildContent);
        builder.CloseComponent();
        builder.OpenComponent<ChartCanvas>(7);
        builder.AddComponentParameter(8, "Draw", (RenderFragment)DrawChart);
        builder.AddComponentReferenceCapture(9, c => _canvas = (ChartCanvas)c);
        builder.CloseComponent();
        builder.CloseElement();
    }

    // The parts register while they render, after this chart; they are all known here.
    protected override void OnAfterRender(bool firstRender) => _canvas?.Redraw();

    private T? Find<T>() where T : ChartElement => _elements.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Every series becomes one polyline, whatever its Type or Style, and tooltips and markers are
    /// never drawn; Telerik renders the chosen series type, tooltips and markers.
    /// </summary>
    private void DrawChart(RenderTreeBuilder builder)
    {
        var series = _elements.OfType<ChartSeries>()
            .Select(s => (s.Color, Values: ValuesOf(s)))
            .ToList();
        var all = series.SelectMany(s => s.Values).OfType<double>().ToList();
        var axis = Find<ChartValueAxis>();
        var min = ToDouble(axis?.Min) ?? (all.Count > 0 ? all.Min() : 0);
        var max = ToDouble(axis?.Max) ?? (all.Count > 0 ? all.Max() : 1);
        if (max <= min)
        {
            max = min + 1;
        }

        var categories = Find<ChartCategoryAxis>()?.Categories ?? [];
        var count = Math.Max(categories.Length, series.Count == 0 ? 0 : series.Max(s => s.Values.Count));
        double X(int i) => count <= 1 ? Left : Left + i * (Right - Left) / (count - 1);
        double Y(double v) => Bottom - (v - min) * (Bottom - Top) / (max - min);

        var seq = 0;
        builder.OpenElement(seq++, "svg");
        builder.AddAttribute(seq++, "viewBox", "0 0 800 380");
        builder.AddAttribute(seq++, "width", "100%");
        builder.AddAttribute(seq++, "height", "100%");
        Rect(builder, ref seq, Find<ChartChartArea>()?.Background ?? "white");
        Text(builder, ref seq, 400, 22, Find<ChartTitle>()?.Text, Find<ChartTitle>()?.Color, "middle");

        var unit = axis?.MajorUnit is > 0 ? axis.MajorUnit.Value : (max - min) / 5;
        for (var v = min; v <= max + 1e-9 && (max - min) / unit <= 50; v += unit)
        {
            Line(builder, ref seq, Left, Y(v), Right, Y(v), "#ccc");
            Text(builder, ref seq, Left - 6, Y(v) + 4, v.ToString("0.#", CultureInfo.InvariantCulture), axis?.Color, "end");
        }

        var step = Math.Max(1, Find<ChartCategoryAxisLabels>()?.Step ?? 1);
        for (var i = 0; i < categories.Length; i += step)
        {
            Text(builder, ref seq, X(i), Bottom + 20, categories[i]?.ToString(), Find<ChartCategoryAxisLabels>()?.Color, "middle");
        }

        foreach (var (color, values) in series)
        {
            var points = values.Select((v, i) => v is double d ? FormattableString.Invariant($"{X(i):0.#},{Y(d):0.#}") : null).OfType<string>();
            builder.OpenElement(seq++, "polyline");
            builder.AddAttribute(seq++, "points", string.Join(" ", points));
            builder.AddAttribute(seq++, "fill", "none");
            builder.AddAttribute(seq++, "stroke", color ?? "black");
            builder.AddAttribute(seq++, "stroke-width", "2");
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    private static List<double?> ValuesOf(ChartSeries series)
    {
        var items = (series.Data as IEnumerable)?.Cast<object?>() ?? [];
        return items.Select(item => item == null || series.Field == null
                ? null
                : ToDouble(item.GetType().GetProperty(series.Field)?.GetValue(item)))
            .ToList();
    }

    private static double? ToDouble(object? value) =>
        value == null ? null : Convert.ToDouble(value, CultureInfo.InvariantCulture);

    private static void Rect(RenderTreeBuilder builder, ref int seq, string fill)
    {
        builder.OpenElement(seq++, "rect");
        builder.AddAttribute(seq++, "width", "800");
        builder.AddAttribute(seq++, "height", "380");
        builder.AddAttribute(seq++, "fill", fill);
        builder.CloseElement();
    }

    private static void Line(RenderTreeBuilder builder, ref int seq, double x1, double y1, double x2, double y2, string stroke)
    {
        builder.OpenElement(seq++, "line");
        builder.AddAttribute(seq++, "x1", x1.ToString(CultureInfo.InvariantCulture));
        builder.AddAttribute(seq++, "y1", y1.ToString(CultureInfo.InvariantCulture));
        builder.AddAttribute(seq++, "x2", x2.ToString(CultureInfo.InvariantCulture));
        builder.AddAttribute(seq++, "y2", y2.ToString(CultureInfo.InvariantCulture));
        builder.AddAttribute(seq++, "stroke", stroke);
        builder.CloseElement();
    }

    private static void Text(RenderTreeBuilder builder, ref int seq, double x, double y, string? text, string? color, string anchor)
    {
        builder.OpenElement(seq++, "text");
        builder.AddAttribute(seq++, "x", x.ToString(CultureInfo.InvariantCulture));
        builder.AddAttribute(seq++, "y", y.ToString(CultureInfo.InvariantCulture));
        builder.AddAttribute(seq++, "fill", color ?? "black");
        builder.AddAttribute(seq++, "font-size", "12");
        builder.AddAttribute(seq++, "text-anchor", anchor);
        builder.AddContent(seq++, text);
        builder.CloseElement();
    }

    private sealed class ChartCanvas : ComponentBase
    {
        [Parameter] public RenderFragment? Draw { get; set; }

        public void Redraw() => StateHasChanged();

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, Draw);
    }
}
