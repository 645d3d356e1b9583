/*
 * Renders one forecast entry as a tile. The tile is a flat, outlined paper panel holding a centred
 * stack with the abbreviated weekday, then either "Today" or the day and month, and below them a
 * face image chosen from the forecast rating. The render tree is built by hand in C#. GetFace is
 * called twice per render, once for the image source and once for its alt text. Forecast must be
 * set before rendering, because every branch reads its date and rating.
 */
#nullable enable

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Shared.Models.ChartModels;
using ELLEDEX.Shared.Models.Enum;
using MudBlazor;

namespace ELLEDEX.Client.Shared.Shared {
    public partial class ForecastFace : ComponentBase {
        [Inject]
        private IStringLocalizer<Global> _L { get; set; }

        [Parameter]
        public Forecast Forecast { get; set; }

        /// <summary>
        /// Maps the forecast rating to a bundled face image path. Any rating other than Sad, Neutral
        /// or Happy yields an empty string, which is passed on as the image source.
        /// </summary>
        private string GetFace() {
            return Forecast.Value switch {
                ForecastRating.Sad => "_content/ELLEDEX.Client.Shared/assets/faces/sad_face_200x200@4x.png",
                ForecastRating.Neutral => "_content/ELLEDEX.Client.Shared/assets/faces/straight_face_200x200@4x.png",
                ForecastRating.Happy => "_content/ELLEDEX.Client.Shared/assets/faces/happy_smile_200x200@4x.png",
                _ => "",
            };
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            // Sequence numbers are fixed literals for each source position so Blazor's diffing can
            // match frames between renders; keep them constant and unique when editing.
            builder.OpenComponent<MudPaper>(0);
            builder.AddAttribute(1, "Class", "mud-theme-tertiary");
            builder.AddAttribute(2, "Elevation", 0);
            builder.AddAttribute(3, "Outlined", true);
            builder.AddAttribute(4, "Square", true);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(paperContent => {
                paperContent.OpenComponent<MudStack>(6);
                paperContent.AddAttribute(7, "Justify", (Justify?)Justify.Center);
                paperContent.AddAttribute(8, "AlignItems", (AlignItems?)AlignItems.Center);
                paperContent.AddAttribute(9, "Spacing", 0);
                paperContent.AddAttribute(10, "ChildContent", (RenderFragment)(stackContent => {
                    stackContent.OpenComponent<MudText>(11);
                    stackContent.AddAttribute(12, "Typo", Typo.button);
                    stackContent.AddAttribute(13, "Class", "pt-0");
                    stackContent.AddAttribute(14, "GutterBottom", false);
                    stackContent.AddAttribute(15, "Align", Align.Center);
                    stackContent.AddAttribute(16, "ChildContent", (RenderFragment)(textContent => {
                        // The "ddd" format gives the current culture's abbreviated weekday, e.g.
                        // "Mon"; the <br> that follows puts the second line under it.
                        textContent.AddContent(17, Forecast.DateTimeLocal.ToString("ddd"));
                        textContent.AddMarkupContent(18, "<br>");
                        // The == comparison covers the whole DateTime, time of day included, so
                        // this branch is taken only when DateTimeLocal equals midnight of the
                        // machine's current date; a value for today at 14:00 falls to the else
                        // branch.
                        if (Forecast.DateTimeLocal == DateTime.Today) {
                            textContent.OpenComponent<MudText>(19);
                            textContent.AddAttribute(20, "Typo", Typo.button);
                            textContent.AddAttribute(21, "ChildContent", (RenderFragment)(todayContent => {
                                todayContent.AddMarkupContent(22, "Today");
                            }));
                            textContent.CloseComponent();
                        } else {
                            textContent.OpenComponent<MudText>(23);
                            textContent.AddAttribute(24, "Typo", Typo.button);
                            textContent.AddAttribute(25, "ChildContent", (RenderFragment)(dateContent => {
                                // Day and month with leading zeros, e.g. 5 March renders as
                                // "05/03".
                                dateContent.AddContent(26, Forecast.DateTimeLocal.ToString("dd/MM"));
                            }));
                            textContent.CloseComponent();
                        }
                    }));
                    stackContent.CloseComponent();

                    stackContent.OpenComponent<MudImage>(28);
                    stackContent.AddAttribute(29, "Class", "pa-sm-5");
                    stackContent.AddAttribute(30, "Fluid", true);
                    stackContent.AddAttribute(31, "ObjectFit", ObjectFit.ScaleDown);
                    stackContent.AddAttribute(32, "ObjectPosition", ObjectPosition.Center);
                    // Src and Alt both get the same path; for a rating other than Sad, Neutral or
                    // Happy both are the empty string.
                    stackContent.AddAttribute(33, "Src", GetFace());
                    stackContent.AddAttribute(34, "Alt", GetFace());
                    stackContent.CloseComponent();
                }));
                paperContent.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
