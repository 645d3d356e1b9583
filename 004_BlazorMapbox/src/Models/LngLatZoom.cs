/*
 * Holds a map view: a zoom level and a center that may be null.
 */
namespace Blazor.Mapbox.Models;

public class LngLatZoom
{
    public double Zoom { get; set; }

    public LngLat? Center { get; set; }
}
