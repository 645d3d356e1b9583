/*
 * Declares a routable Blazor page at /map whose only member is an injected string localizer.
 */
using ELLEDEX.Client.Shared.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.WebUtilities;

namespace ELLEDEX.Client.Shared.Pages
{
    [Route("/map")]
    public partial class MapPage : ComponentBase
    {
        /// <summary>
        /// Blazor sets this after construction, so it is still null inside any constructor.
        /// </summary>
        [Inject]
        IStringLocalizer<Global> _L { get; set; }
    }
}
