using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Services.Interface;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace ELLEDEX.Client.Shared.Shared;

/// <summary>
/// The app's navigation on narrow screens. It cascades itself to the page, which asks it which
/// panel is active: the home panel shows the map, the search panel the map with its search bar.
/// </summary>
public partial class BottomMenuBar : ComponentBase
{
	public record Panel(string ID, string Label, string Icon, EventCallback OnClick);

	[Inject]
	private IStringLocalizer<Global> _L { get; set; } = default!;

	[Inject]
	private NavigationManager _navigationManager { get; set; } = default!;

	[Inject]
	private IAuthorisationService _authorisationService { get; set; } = default!;

	[Inject]
	private IStorageService _storageService { get; set; } = default!;

	[Parameter]
	public RenderFragment? ChildContent { get; set; }

	private List<Panel> _panels = [];

	private Panel _activePanel = default!;

	protected override void OnInitialized()
	{
		_panels =
		[
			new Panel("HomePanel", "Home", Icons.Material.Filled.Map, EventCallback.Factory.Create(this, ShowMap)),
			new Panel("SearchPanel", "Search", Icons.Material.Filled.Search, EventCallback.Factory.Create(this, () => _navigationManager.NavigateTo("/?search=true"))),
			new Panel("ReportsPanel", "Reports", Icons.Material.Filled.ShowChart, EventCallback.Factory.Create(this, () => _navigationManager.NavigateTo("reports")))
		];
		_activePanel = _panels[0];
	}

	public Panel GetActivePanel() => _activePanel;

	/// <summary>
	/// Marks the panel active without running its action.
	/// </summary>
	public void SetActivePanel(string id)
	{
		_activePanel = _panels.Single(p => p.ID == id);
		StateHasChanged();
	}

	private async Task OnPanelClick(Panel panel)
	{
		_activePanel = panel;
		await panel.OnClick.InvokeAsync();
	}

	private async Task OnClickLogin()
	{
		await _storageService.SetUserSigningIn(true);
		await _authorisationService.LoginAsync();
	}

	private async Task OnClickLogout()
	{
		await _storageService.SetUserSigningIn(true);
		await _authorisationService.SignOutAsync();
	}

	private void ShowMap()
	{
		// The map is the home page without its search bar.
		if (_navigationManager.ToBaseRelativePath(_navigationManager.Uri) != "")
		{
			_navigationManager.NavigateTo("/");
		}
	}
}
