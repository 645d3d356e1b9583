/*
 * Keeps only the geometry of a geocoding result's JSON feature.
 */
using System.Text.Json.Serialization;

namespace Blazor.Mapbox.Models;

public class GeoCodeFeature
{
    [JsonPropertyName("geometry")]
    public MapGeometry Geometry { get; set; } = new();
}
