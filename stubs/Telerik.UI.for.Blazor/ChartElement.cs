// Renderer stand-in for Telerik UI for Blazor: a part of a chart's description. It renders only
// its child parts and tells its chart of its parameters, which the chart then draws.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Telerik.Blazor.Components;

public abstract class ChartElement : ComponentBase, IDisposable
{
    [CascadingParameter]
    internal TelerikChart? Chart { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    protected override void OnParametersSet() => Chart?.Register(this);

    protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);

    public void Dispose() => Chart?.Unregister(this);
}
