/*
 * A longitude and latitude pair in single precision, serialised as lng and lat.
 */
using System.Text.Json.Serialization;

namespace Blazor.Mapbox.Models;

public class LngLat
{
    public LngLat()
    {
    }

    /// <summary>
    /// Takes longitude first, in the GeoJSON order.
    /// </summary>
    public LngLat(float lng, float lat)
    {
        Lng = lng;
        Lat = lat;
    }

    [JsonPropertyName("lng")]
    public float Lng { get; set; }

    [JsonPropertyName("lat")]
    public float Lat { get; set; }
}
