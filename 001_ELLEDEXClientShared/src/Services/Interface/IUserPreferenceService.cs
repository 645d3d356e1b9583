using System;
using System.Threading.Tasks;
using Blazor.Mapbox.Models;

namespace ELLEDEX.Client.Shared.Services.Interface;

/// <summary>
/// Preferences for map style, auto-reveal and region display, plus notification of theme button
/// state.
/// </summary>
public interface IUserPreferenceService
{
	enum Events
	{
		DarkModeChanged,
		GreyScaleModeChanged
	}

	Task<MapStyle> GetMapStyle();
	Task SetMapStyle(MapStyle style);
	Task<bool> GetAutoRevealEnabled();
	Task SetAutoRevealEnabled(bool enabled);
	event Action<bool> OnThemeChangeComplete;
	void SetThemeButtonState(bool disabled);
	bool GetShowRegionsEnabled();
	void SetShowRegionsEnabled(bool enabled);
}
