/*
 * Reacts to an exception passed in by its parent. A missing access token shows a login-failure
 * message box, signs the user out and, in a MAUI app, force-reloads the root page. Any other
 * exception force-reloads the root page at once. Only an empty div is rendered, so the component
 * works purely through these side effects.
 */
using MudBlazor;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;

using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Client.Shared.Resources;

namespace ELLEDEX.Client.Shared.Shared;

public class ErrorHandler : ComponentBase
{
    #region Inject

    [Inject] private ISnackbar _snackbar { get; set; } = default!;
    [Inject] private NavigationManager _navigationManager { get; set; } = default!;
    [Inject] private IAuthorisationService _authService { get; set; } = default!;
    [Inject] private IDeviceInfoProvider _deviceInfoProvider { get; set; } = default!;
    [Inject] private IDialogService DialogService { get; set; } = default!;
    [Inject] private IStringLocalizer<Global> _L { get; set; } = default!;

    #endregion

    #region Parameter

    [Parameter]
    public Exception? Exception { get; set; }

    #endregion

    #region Lifecycle

    /// <summary>
    /// Runs whenever parameters are set, so the same exception is handled again if the parent
    /// re-renders with it; a null Exception does nothing.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if (Exception != null)
        {
            if (Exception is AccessTokenNotAvailableException)
            {
                // The message box is awaited, so sign-out starts only after the user closes it.
                await DialogService.ShowMessageBox("Login Unsuccessful", "Unable to login successfully. Please try again.", "OK",
                            null, null,
                            new DialogOptions { CloseButton = true, CloseOnEscapeKey = true, Position = DialogPosition.Center });

                await _authService.SignOutAsync();

                // Outside a MAUI app, no navigation follows the sign-out here.
                if (_deviceInfoProvider.IsMauiApp())
                {
                    _navigationManager.NavigateTo("/", forceLoad: true);
                }
            }
            else
                _navigationManager.NavigateTo("/", forceLoad: true);
        }
    }

    #endregion

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<div></div>");
    }
}
