/*
 * Declares the preference service: stored map style and auto-reveal, an in-memory regions flag, a
 * theme-button event, and Guid-keyed subscriptions to theme-mode changes.
 */
using System;
using System.Threading.Tasks;
using Blazor.Mapbox.Models;
using Microsoft.AspNetCore.Components;

namespace ELLEDEX.Client.Shared.Services.Interface;

public interface IUserPreferenceService
{
	/// <summary>
	/// Chooses which callback list Subscribe and UnSubscribe use; each Handle method notifies one
	/// list.
	/// </summary>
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
	Guid Subscribe(Events subscribeToEvent, EventCallback<bool> callBack);
	void UnSubscribe(Events subscribedEvent, Guid subscriptionId);
	Task HandleDarkModeChanged(bool isDarkMode);
	Task HandleGreyScaleModeChanged(bool isGreyScaleMode);
}
