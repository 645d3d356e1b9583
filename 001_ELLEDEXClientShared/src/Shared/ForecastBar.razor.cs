/*
 * Renders a single static ForecastBar heading, with no parameters or state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;
using MudBlazor;


namespace ELLEDEX.Client.Shared.Shared
{
    public class ForecastBar: ComponentBase
    {
        [Inject]
        private IStringLocalizer<Global> _L { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A single markup call is enough because this content never changes between renders.
            builder.AddMarkupContent(0, "<h3>ForecastBar</h3>");
        }
    }
}
