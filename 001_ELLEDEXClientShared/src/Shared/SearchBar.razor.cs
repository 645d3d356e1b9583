/*
 * Renders a horizontal strip holding an empty container with the id "geocoder", and, unless
 * HideCross is set, a text button with a cross icon. The button links to "/" in the same tab. Its
 * click also asks the cascaded BottomMenuBar to make "HomePanel" the active panel.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;
using MudBlazor;

namespace ELLEDEX.Client.Shared.Shared
{
    public class SearchBar : ComponentBase
    {
        [Inject] private IStringLocalizer<Global> _L { get; set; }
        [CascadingParameter] private BottomMenuBar _bottomMenu { get; set; }
        [Parameter] public bool HideCross { get; set; }

        /// <summary>
        /// The null-conditional call means that, with no BottomMenuBar cascaded from above, a click
        /// only follows the link.
        /// </summary>
        private void SwitchToHomeTab()
            => _bottomMenu?.SetActivePanel("HomePanel");

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddAttribute(1, "Row", true);
            builder.AddAttribute(2, "Spacing", 0);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(stack =>
            {
                // The container is emitted as raw markup with a fixed id and no content of its
                // own, so it can be found by that id.
                stack.AddMarkupContent(4, "<div id=\"geocoder\" class=\"search-bar search-bar-background px-3 py-2\"></div>");
                // When HideCross is true only the container is rendered, and the home navigation
                // is not offered.
                if (!HideCross)
                {
                    stack.OpenElement(5, "div");
                    stack.AddAttribute(6, "class", "search-bar-background py-2 pl-2");
                    stack.OpenComponent<MudButton>(7);
                    stack.AddAttribute(8, "Class", "px-0");
                    stack.AddAttribute(9, "Variant", Variant.Text);
                    stack.AddAttribute(10, "Href", "/");
                    stack.AddAttribute(11, "Target", "_self");
                    // The handler is bound with this component as receiver, so after switching the
                    // panel this component re-renders as well.
                    stack.AddAttribute(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SwitchToHomeTab));
                    stack.AddAttribute(13, "StartIcon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12 19 6.41z\"/>");
                    stack.AddAttribute(14, "IconClass", "search-bar-cross-icon");
                    stack.AddAttribute(15, "Size", Size.Medium);
                    stack.CloseComponent();
                    stack.CloseElement();
                }
            }));
            builder.CloseComponent();
        }
    }
}
