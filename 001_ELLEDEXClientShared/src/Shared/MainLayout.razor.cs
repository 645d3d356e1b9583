using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Services.Interface;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace ELLEDEX.Client.Shared.Shared;

/// <summary>
/// The app's frame: the MudBlazor providers, the web navigation on wide screens, the bottom menu
/// on narrow ones, and the dark mode switch, whose state is kept in storage.
/// </summary>
public partial class MainLayout : IDisposable
{
	[Inject]
	private IStringLocalizer<Global> _L { get; set; } = default!;

	[Inject]
	private IStorageService _storageService { get; set; } = default!;

	[Inject]
	private IUserPreferenceService _userPreferenceService { get; set; } = default!;

	/// <summary>
	/// The app bar is light, as the web navigation's buttons are in the primary colour.
	/// </summary>
	private readonly MudTheme _theme = new() { PaletteLight = new PaletteLight { AppbarBackground = "#ffffff", AppbarText = "#424242" } };

	private MudThemeProvider? _themeProvider;

	private bool _isDarkMode;

	private bool _themeButtonDisabled;

	protected override async Task OnInitializedAsync()
	{
		_userPreferenceService.OnThemeChangeComplete += OnThemeChangeComplete;
		_isDarkMode = await _storageService.GetDarkMode();
	}

	protected override void OnAfterRender(bool firstRender)
	{
		if (firstRender)
		{
			StateHasChanged();
		}
	}

	private async Task ToggleDarkMode()
	{
		_isDarkMode = !_isDarkMode;
		await _storageService.SetDarkMode(_isDarkMode);
		await _userPreferenceService.HandleDarkModeChanged(_isDarkMode);
	}

	/// <summary>
	/// The map disables the switch while it redraws for a theme change.
	/// </summary>
	private void OnThemeChangeComplete(bool disabled)
	{
		_themeButtonDisabled = disabled;
		InvokeAsync(StateHasChanged);
	}

	public void Dispose() => _userPreferenceService.OnThemeChangeComplete -= OnThemeChangeComplete;
}
