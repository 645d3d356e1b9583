/*
 * Injects the shared global string localizer, which the page markup uses for translated text.
 */
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;
using Microsoft.AspNetCore.Components;
using ELLEDEX.Shared.Models.Options;

namespace ELLEDEX.Client.Shared.Pages
{
    public partial class AboutUs : ComponentBase
    {
        [Inject]
        IStringLocalizer<Global> _L { get; set; } = default!;
    }
}
