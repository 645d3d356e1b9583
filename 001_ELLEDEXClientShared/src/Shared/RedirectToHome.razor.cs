/*
 * Serves /redirecttohome. When first initialised, it sends the user to the app root through
 * client-side routing, adding a history entry instead of replacing the current one.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;


namespace ELLEDEX.Client.Shared.Shared
{
    [Route("/redirecttohome")]
    public class RedirectToHome: ComponentBase
    {
        [Inject]
        NavigationManager navigationManager { get; set; }

        [Inject]
        private IStringLocalizer<Global> _L { get; set; }

        protected override void OnInitialized()
        {
            navigationManager.NavigateTo("/", forceLoad: false, replace: false);
        }
    }
}
