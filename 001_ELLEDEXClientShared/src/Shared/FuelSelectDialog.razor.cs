/*
 * Shows a dialog listing site fuels, where clicking an item toggles its id in SelectedFuels and
 * the item's icon reflects whether it is selected. The OK button closes the dialog with an Ok
 * result carrying the fuels whose ids are in the set. SelectedFuels is changed in place, so the
 * HashSet instance passed in by the caller reflects every toggle even before Submit.
 */
#nullable enable

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Shared.Models;
using MudBlazor;

namespace ELLEDEX.Client.Shared.Shared {
    public partial class FuelSelectDialog<T> : ComponentBase {

        [Inject]
        private IStringLocalizer<Global> _L { get; set; }

        [CascadingParameter]
        MudDialogInstance MudDialog { get; set; }

        [Parameter]
        public IEnumerable<SiteFuel> Fuels { get; set; } = new List<SiteFuel>();

        [Parameter]
        public HashSet<int> SelectedFuels { get; set; } = new HashSet<int>();

        [Parameter]
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// Returns one of two SVG markup fragments for the item's Icon; the second is used when the
        /// id is in SelectedFuels.
        /// </summary>
        private string GetIcon(int fuelId) {
            if (!SelectedFuels.Contains(fuelId)) {
                return @"<g><rect fill=""none"" height=""24"" width=""24""/></g><g><path d=""M12,2C6.47,2,2,6.47,2,12c0,5.53,4.47,10,10,10s10-4.47,10-10C22,6.47,17.53,2,12,2z M12,20c-4.42,0-8-3.58-8-8 c0-4.42,3.58-8,8-8s8,3.58,8,8C20,16.42,16.42,20,12,20z""/></g>";
            }
            return @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm-2 15l-5-5 1.41-1.41L10 14.17l7.59-7.59L19 8l-9 9z""/>";
        }

        /// <summary>
        /// Toggles membership; the re-render that follows the click event makes GetIcon pick the
        /// other fragment.
        /// </summary>
        private void OnClick(int fuelId) {
            if (SelectedFuels.Contains(fuelId)) {
                SelectedFuels.Remove(fuelId);
            } else {
                SelectedFuels.Add(fuelId);
            }
        }

        /// <summary>
        /// Where is deferred, so the result is a query over Fuels in their original order that
        /// reads SelectedFuels when it is enumerated.
        /// </summary>
        private void Submit() => MudDialog.Close(DialogResult.Ok(Fuels.Where(f => SelectedFuels.Contains(f.FuelId))));

        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenComponent<MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)(dialogContent => {
                dialogContent.OpenComponent<MudContainer>(2);
                // Caps the list at 600px in height and scrolls past that.
                dialogContent.AddAttribute(3, "Style", "max-height: 600px; overflow-y: scroll");
                dialogContent.AddAttribute(4, "ChildContent", (RenderFragment)(containerContent => {
                    containerContent.OpenComponent<MudList<int>>(5);
                    containerContent.AddAttribute(7, "ChildContent", (RenderFragment)(listContent => {
                        foreach (var fuel in Fuels) {
                            listContent.OpenComponent<MudListItem<int>>(8);
                            listContent.AddAttribute(9, "Icon", GetIcon(fuel.FuelId));
                            // Value carries the FuelId, but selection state is tracked by OnClick
                            // and SelectedFuels, not by the list's own selected value.
                            listContent.AddAttribute(10, "Value", fuel.FuelId);
                            // Each foreach iteration has its own fuel variable, so every item's
                            // handler toggles its own FuelId.
                            listContent.AddAttribute(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => OnClick(fuel.FuelId)));
                            listContent.AddAttribute(12, "ChildContent", (RenderFragment)(itemContent => {
                                itemContent.AddContent(13, fuel.Name);
                            }));
                            listContent.CloseComponent();
                        }
                    }));
                    containerContent.CloseComponent();
                }));
                dialogContent.CloseComponent();

                dialogContent.OpenComponent<MudButton>(15);
                dialogContent.AddAttribute(16, "Variant", Variant.Filled);
                dialogContent.AddAttribute(17, "Color", Color.Primary);
                dialogContent.AddAttribute(18, "Size", Size.Large);
                dialogContent.AddAttribute(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
                dialogContent.AddAttribute(20, "ChildContent", (RenderFragment)(buttonContent => {
                    buttonContent.AddContent(21, "Ok");
                }));
                dialogContent.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
