/*
 * Event data carrying the new map geometry, which must be set when created.
 */
using Blazor.Mapbox.Models;

namespace ELLEDEX.Shared.Models.Event;

public class GeolocationChangedEventArgs : EventArgs
{
    public required MapGeometry MapGeometry { get; init; }
}
