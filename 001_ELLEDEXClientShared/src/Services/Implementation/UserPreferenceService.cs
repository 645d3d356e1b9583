/*
 * Keeps the user's map style, auto-reveal and show-regions preferences, and passes dark-mode and
 * grey-scale changes on to registered component callbacks. Map style and auto-reveal are saved
 * through IStorageService and read back from it until a setter has cached a value in memory. The
 * show-regions flag lives only in this instance. Components call Subscribe, keep the returned Guid
 * for UnSubscribe, and get the new value when the matching Handle method runs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Blazor.Mapbox.Models;
using Microsoft.AspNetCore.Components;
using ELLEDEX.Client.Shared.Services.Interface;

namespace ELLEDEX.Client.Shared.Services.Implementation;

public class UserPreferenceService : IUserPreferenceService
{
	private readonly IStorageService _storageService;
	
	/// <summary>
	/// Null until SetMapStyle runs, and GetMapStyle never fills it, so every read before a set goes
	/// to storage.
	/// </summary>
	private MapStyle? _selectedMapStyle;
	private bool? _autoRevealEnabled;
	/// <summary>
	/// Kept only in memory and never saved, so each new instance starts at false.
	/// </summary>
	private bool _showRegions = false;

	public UserPreferenceService(IStorageService storageService)
	{
		_storageService = storageService;
	}

	public event Action<bool> OnThemeChangeComplete;
	private IDictionary<Guid, EventCallback<bool>> darkModeChangedEventSubscription =
		new Dictionary<Guid, EventCallback<bool>>();

	private IDictionary<Guid, EventCallback<bool>> greyScaleModeChangedEventSubscription =
		new Dictionary<Guid, EventCallback<bool>>();

	/// <summary>
	/// When nothing is cached and storage holds no value, GetValueOrDefault returns the default
	/// MapStyle.
	/// </summary>
	public async Task<MapStyle> GetMapStyle() => this._selectedMapStyle ?? (await _storageService.GetMapStyle()).GetValueOrDefault();

	public async Task SetMapStyle(MapStyle style)
	{
		_selectedMapStyle = style;
		await _storageService.SaveMapStyle(style);
	}

	public async Task<bool> GetAutoRevealEnabled()
	{
		// Uses the same fallback as the map style: storage is read on every call until
		// SetAutoRevealEnabled caches a value.
		return _autoRevealEnabled ?? await _storageService.GetAutoRevealEnabled();
	}

	public async Task SetAutoRevealEnabled(bool enabled)
	{
		_autoRevealEnabled = enabled;
		await _storageService.SaveAutoRevealEnabled(enabled);
	}

	public void SetThemeButtonState(bool disabled)
	{
		// Does nothing when no handler is attached.
		OnThemeChangeComplete?.Invoke(disabled);
	}

	public bool GetShowRegionsEnabled()
	{
		return _showRegions;
	}

	public void SetShowRegionsEnabled(bool enabled)
	{
		_showRegions = enabled;
	}

	public Guid Subscribe(IUserPreferenceService.Events subscribeToEvent, EventCallback<bool> callBack)
	{
		// Each call makes a new Guid key, so the same callback can be registered more than once.
		var id = Guid.NewGuid();

		// An Events value outside both cases still returns an id but registers nothing.
		switch (subscribeToEvent)
		{
			case IUserPreferenceService.Events.DarkModeChanged:
				darkModeChangedEventSubscription.Add(id, callBack);
				break;
			case IUserPreferenceService.Events.GreyScaleModeChanged:
				greyScaleModeChangedEventSubscription.Add(id, callBack);
				break;
		}

		return id;
	}

	public void UnSubscribe(IUserPreferenceService.Events subscribedEvent, Guid subscriptionId)
	{
		switch (subscribedEvent)
		{
			case IUserPreferenceService.Events.DarkModeChanged:
				// Dictionary.Remove with an unknown id does nothing.
				darkModeChangedEventSubscription.Remove(subscriptionId);
				break;
			case IUserPreferenceService.Events.GreyScaleModeChanged:
				greyScaleModeChangedEventSubscription.Remove(subscriptionId);
				break;
		}
	}

	public async Task HandleDarkModeChanged(bool isDarkMode)
	{
		// Callbacks are awaited one at a time, so a slow subscriber holds up the rest, and an
		// exception stops the later ones.
		foreach (var darkModeChangedEvent in darkModeChangedEventSubscription.Values)
		{
			await darkModeChangedEvent.InvokeAsync(isDarkMode);
		}
	}

	public async Task HandleGreyScaleModeChanged(bool isGreyScaleMode)
	{
		foreach (var greyScaleModeChangedEvent in greyScaleModeChangedEventSubscription.Values)
		{
			await greyScaleModeChangedEvent.InvokeAsync(isGreyScaleMode);
		}
	}
}
