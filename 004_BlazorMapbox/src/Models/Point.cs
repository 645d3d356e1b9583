using System.Text.Json.Serialization;

namespace Blazor.Mapbox.Models;

/// <summary>
/// A position on the map's canvas in pixels.
/// </summary>
public class Point
{
    [JsonPropertyName("x")]
    public double X { get; set; }

    [JsonPropertyName("y")]
    public double Y { get; set; }
}
