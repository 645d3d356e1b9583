/*
 * The geographic position and screen point of a map mouse event, read from the JSON fields lngLat
 * and point.
 */
using Blazor.Mapbox.Models;
using System.Text.Json.Serialization;

namespace Blazor.Mapbox.Events;

public class MapMouseEvent
{
    [JsonPropertyName("lngLat")]
    public LngLat LngLat { get; set; } = new();

    [JsonPropertyName("point")]
    public Point Point { get; set; } = new();
}
