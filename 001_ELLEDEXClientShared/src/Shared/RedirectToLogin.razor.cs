/*
 * Starts a login when first initialised, passing an empty return address. It first stores a
 * signing-in flag through the storage service, so the flag is already saved when LoginAsync
 * begins.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Services.Interface;


namespace ELLEDEX.Client.Shared.Shared
{
    public class RedirectToLogin: ComponentBase
    {
        [Inject]
        private IStorageService StorageService { get; set; }

        [Inject]
        private IAuthorisationService AuthService { get; set; }

        [Inject]
        private IStringLocalizer<Global> _L { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await StorageService.SetUserSigningIn(true);
            await AuthService.LoginAsync(CancellationToken.None, "");
        }
    }
}
