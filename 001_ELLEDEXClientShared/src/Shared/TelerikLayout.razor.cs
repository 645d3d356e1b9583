/*
 * Layout that wraps each page's Body in TelerikRootComponent, so Telerik components rendered in
 * any page using this layout sit beneath that root.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;
using Telerik.Blazor.Components;


namespace ELLEDEX.Client.Shared.Shared
{
    public class TelerikLayout: LayoutComponentBase
    {
        [Inject]
        private IStringLocalizer<Global> _L { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikRootComponent>(0);
            // Body is handed over as the root component's ChildContent, which places the page
            // inside it.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(content => content.AddContent(2, Body)));
            builder.CloseComponent();
        }
    }
}
