using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.Event;

namespace ELLEDEX.Client.Shared.Services.Interface;

/// <summary>
/// The device's position: once, as last known, or watched with GeolocationChanged raised for
/// each fix. A null position means it could not be had, e.g. the permission was refused.
/// </summary>
public interface IGeolocationService
{
	event EventHandler<GeolocationChangedEventArgs>? GeolocationChanged;
	bool IsWatchingPosition { get; }
	Task<GeolocationCoordinates?> GetGeolocationCoordinates();
	Task<GeolocationCoordinates?> GetLastKnownCoordinates();
	Task StartWatchingPosition();
	Task StopWatchingPosition();
}
