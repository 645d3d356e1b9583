/*
 * Reads the device position through MAUI's Geolocation and returns it as GeolocationCoordinates,
 * keeping the newest fix in _lastKnownCoordinates. Each read or watch first passes HasPermission.
 * Watching subscribes OnLocationChanged, which refreshes the kept fix and raises
 * GeolocationChanged with a map point. StopWatchingPosition removes that subscription and stops
 * listening.
 */
using Blazor.Mapbox.Models;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.Event;

namespace ElroZaApp.Services
{
    /// <summary>
    /// The device's position from MAUI's Geolocation, after asking for the location permission;
    /// null when it is refused or no position can be had.
    /// </summary>
    public class MauiGeolocationService : IGeolocationService
    {
        private GeolocationCoordinates? _lastKnownCoordinates;

        public event EventHandler<GeolocationChangedEventArgs>? GeolocationChanged;

        public bool IsWatchingPosition => Geolocation.Default.IsListeningForeground;

        public async Task<GeolocationCoordinates?> GetGeolocationCoordinates()
        {
            if (!await HasPermission())
            {
                return null;
            }

            var location = await Geolocation.Default.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(15)));
            // A null read falls back to the kept fix, which is still null if no fix has arrived
            // yet. A new fix is stored before it is returned.
            return location == null ? _lastKnownCoordinates : _lastKnownCoordinates = ToCoordinates(location);
        }

        public async Task<GeolocationCoordinates?> GetLastKnownCoordinates()
        {
            if (!await HasPermission())
            {
                return null;
            }

            var location = await Geolocation.Default.GetLastKnownLocationAsync();
            // Unlike GetGeolocationCoordinates, a cached system location is returned without being
            // stored in _lastKnownCoordinates.
            return location == null ? _lastKnownCoordinates : ToCoordinates(location);
        }

        public async Task StartWatchingPosition()
        {
            // Returning early while already listening keeps OnLocationChanged from being
            // subscribed twice.
            if (IsWatchingPosition || !await HasPermission())
            {
                return;
            }

            Geolocation.Default.LocationChanged += OnLocationChanged;
            await Geolocation.Default.StartListeningForegroundAsync(new GeolocationListeningRequest(GeolocationAccuracy.Medium));
        }

        public Task StopWatchingPosition()
        {
            // Removing a handler that was never added has no effect, so this runs whether or not a
            // watch was started.
            Geolocation.Default.LocationChanged -= OnLocationChanged;
            if (IsWatchingPosition)
            {
                Geolocation.Default.StopListeningForeground();
            }

            return Task.CompletedTask;
        }

        private void OnLocationChanged(object? sender, GeolocationLocationChangedEventArgs e)
        {
            _lastKnownCoordinates = ToCoordinates(e.Location);

            // The map geometry puts longitude before latitude, the GeoJSON order.
            GeolocationChanged?.Invoke(this, new GeolocationChangedEventArgs
            {
                MapGeometry = new MapGeometry { Coordinates = [e.Location.Longitude, e.Location.Latitude] }
            });
        }

        /// <summary>
        /// The permission prompt runs on the main thread, and any status other than Granted counts
        /// as refused.
        /// </summary>
        private static Task<bool> HasPermission() => MainThread.InvokeOnMainThreadAsync(async () =>
            await Permissions.RequestAsync<Permissions.LocationWhenInUse>() == PermissionStatus.Granted);

        private static GeolocationCoordinates ToCoordinates(Location location) =>
            new(location.Latitude, location.Longitude, location.Altitude, location.Speed);
    }
}
