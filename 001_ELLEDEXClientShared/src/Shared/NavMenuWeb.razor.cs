/*
 * Backs the web navigation menu by tracking expanded submenus by integer id, starting login or
 * logout through the auth service, and showing the cookie policy only for the matching deployment
 * type.
 */
using Microsoft.AspNetCore.Components;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models.Options;

namespace ELLEDEX.Client.Shared.Shared;

public partial class NavMenuWeb
{
    /// <summary>
    /// A set, so opening an id twice keeps one entry and closing an id that was never opened does
    /// nothing.
    /// </summary>
    private ISet<int> _bagOfOpenedMenus = new HashSet<int>();

    [Inject] private IAuthorisationService AuthService { get; set; }
    [Inject] private IStorageService StorageService { get; set; }
    [Inject] private ApplicationSettings _settings { get; set; }


    private bool MenuOpen(int menuId) => _bagOfOpenedMenus.Contains(menuId);

    private void OpenMenu(int menuId)
    {
        _bagOfOpenedMenus.Add(menuId);
    }

    private void CloseMenu(int menuId)
    {
        _bagOfOpenedMenus.Remove(menuId);
    }

    private async Task OnClickLogin()
    {
        await StorageService.SetUserSigningIn(true);
        await AuthService.LoginAsync();
    }

    private async Task OnClickLogout()
    {
        await StorageService.SetUserSigningIn(true);
        await AuthService.SignOutAsync();
    }

    /// <summary>
    /// Case-insensitive, so "UK" also matches; a null deployment type returns false.
    /// </summary>
    private bool ShowCookiePolicy() =>
        string.Equals(_settings.DeploymentType, "uk", StringComparison.CurrentCultureIgnoreCase);
}
