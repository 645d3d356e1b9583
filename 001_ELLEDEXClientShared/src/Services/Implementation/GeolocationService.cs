/*
 * Bridges .NET code to browser geolocation through JavaScript interop, both for one-off position
 * requests and for continuous watching. A one-off request is matched to its JS callback by a GUID
 * key in a dictionary of pending task sources. The JSInvokable callback or error method removes
 * that entry and completes its task. Watching stores the watch id returned by JS, and each update
 * refreshes the cached last coordinates and raises GeolocationChanged. The cache also serves as a
 * fallback when a request returns nothing or the position is unavailable.
 */
using Microsoft.JSInterop;

using System.Collections.Concurrent;

using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.Enum;
using ELLEDEX.Shared.Models.Event;

namespace ELLEDEX.Client.Shared.Services.Implementation
{
    public class GeolocationService : IGeolocationService, IAsyncDisposable
    {
        public event EventHandler<GeolocationChangedEventArgs>? GeolocationChanged;

        /// <summary>
        /// -1 is the sentinel for no active watch, and StopWatchingPosition restores it.
        /// </summary>
        public bool IsWatchingPosition => _geolocationWatchId != -1;

        private GeolocationCoordinates? _lastReceivedCoordinates = null;
        private GeolocationPositionErrorCode _lastReceivedError;
        private DotNetObjectReference<GeolocationService> _dotNetReference;
        private int _geolocationWatchId = -1;
        private readonly IJSRuntime JSRuntime;
        private readonly ConcurrentDictionary<string, TaskCompletionSource<GeolocationCoordinates?>> CallbackHandlers = new();

        public GeolocationService(IJSRuntime jSRuntime)
        {
            JSRuntime = jSRuntime;
            // One reference is passed to every JS call so the script can call back into this
            // instance. It is released in DisposeAsync.
            _dotNetReference = DotNetObjectReference.Create(this);
        }

        public async ValueTask DisposeAsync()
        {
            await StopWatchingPosition();
            _dotNetReference.Dispose();
            // Requests still pending at disposal are faulted so that their awaiting callers do not
            // hang.
            foreach (var cb in CallbackHandlers)
            {
                cb.Value.SetException(new ObjectDisposedException(""));
            }
            CallbackHandlers.Clear();
        }

        public async Task<GeolocationCoordinates?> GetGeolocationCoordinates()
        {
            var tcs = new TaskCompletionSource<GeolocationCoordinates?>();
            var callbackId = Guid.NewGuid().ToString();

            try
            {
                CallbackHandlers.TryAdd(callbackId, tcs);
                await JSRuntime.InvokeVoidAsync("getGeolocationCoordinates", _dotNetReference, callbackId);
            }
            catch (Exception ex)
            {
                // A failed JS call completes the same task that is awaited below, and its handler
                // is removed so that disposal does not fault it again.
                CallbackHandlers.TryRemove(callbackId, out _);
                tcs.SetException(ex);
            }

            return await tcs.Task;
        }

        public async Task<GeolocationCoordinates?> GetLastKnownCoordinates()
        {
            // A fresh request is made only when nothing has been cached yet. Cached coordinates
            // are returned however old they are.
            return _lastReceivedCoordinates ?? await GetGeolocationCoordinates();
        }

        public async Task StartWatchingPosition()
        {
            // Stopping first keeps a single tracked watch id, so an earlier browser watch is not
            // left running untracked.
            if (_geolocationWatchId != -1)
                await StopWatchingPosition();

            _geolocationWatchId = await JSRuntime.InvokeAsync<int>("startWatchingPosition", _dotNetReference);
        }

        public async Task StopWatchingPosition()
        {
            if (_geolocationWatchId != -1)
            {
                await JSRuntime.InvokeVoidAsync("stopWatchingPosition", _geolocationWatchId);
                _geolocationWatchId = -1;
            }
        }

        [JSInvokable]
        public void GetPositionCallback(string callbackId, GeolocationCoordinates? coordinates)
        {
            if (CallbackHandlers.TryRemove(callbackId, out var handler))
            {
                // A null answer is replaced by the cached coordinates when there are any. Only
                // non-null answers overwrite the cache.
                if (coordinates is null && _lastReceivedCoordinates is not null)
                    handler.SetResult(_lastReceivedCoordinates);
                else
                    handler.SetResult(coordinates);

                if (coordinates is not null)
                    _lastReceivedCoordinates = coordinates;
            }
        }

        [JSInvokable]
        public void GetPositionError(string callbackId, GeolocationPositionErrorCode errorCode)
        {
            if (CallbackHandlers.TryRemove(callbackId, out var handler))
            {
                // An unavailable position resolves with the cached coordinates, which may be null.
                // Every other error code faults the awaiting task, using the code's name as the
                // message.
                if(errorCode == GeolocationPositionErrorCode.PositionUnavailable)
                {
                    handler.SetResult(_lastReceivedCoordinates);
                    return;
                }
                handler.SetException(new Exception(errorCode.ToString()));
            }
        }

        [JSInvokable]
        public void OnPositionUpdated(GeolocationCoordinates coordinates)
        {
            _lastReceivedCoordinates = coordinates;

            // The event carries longitude first, then latitude.
            GeolocationChanged?.Invoke(this, new GeolocationChangedEventArgs
            {
                MapGeometry = new Blazor.Mapbox.Models.MapGeometry
                {
                    Coordinates = new double[] { coordinates.Longitude, coordinates.Latitude }
                }
            });
        }

        [JSInvokable]
        public void OnPositionError(GeolocationPositionErrorCode errorCode)
        {
            _lastReceivedError = errorCode;
        }
    }
}
