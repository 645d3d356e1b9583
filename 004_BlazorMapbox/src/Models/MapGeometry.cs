/*
 * A GeoJSON-style geometry that serializes under lowercase "type" and "coordinates" keys and
 * defaults to a Point with no coordinates.
 */
using System.Text.Json.Serialization;

namespace Blazor.Mapbox.Models;

public class MapGeometry
{
    public MapGeometry()
    {
    }

    /// <summary>
    /// The type string is stored as given, so the caller must pass a valid GeoJSON type name.
    /// </summary>
    public MapGeometry(string type, double lng, double lat)
    {
        Type = type;
        Coordinates = [lng, lat];
    }

    [JsonPropertyName("type")]
    public string Type { get; set; } = "Point";

    /// <summary>
    /// Longitude first, then latitude, as in GeoJSON.
    /// </summary>
    [JsonPropertyName("coordinates")]
    public double[] Coordinates { get; set; } = [];

    /// <summary>
    /// Not serialized; too short a coordinate array gives 0 here instead of throwing.
    /// </summary>
    [JsonIgnore]
    public double Longitude => Coordinates.Length > 0 ? Coordinates[0] : 0;

    [JsonIgnore]
    public double Latitude => Coordinates.Length > 1 ? Coordinates[1] : 0;
}
