using Blazor.Mapbox.Models;
using System.Text.Json.Serialization;

namespace ELLEDEX.Shared.Models.Site;

/// <summary>
/// A GeoJSON feature of one site on the map.
/// </summary>
public class SiteFeature
{
    [JsonPropertyName("type")]
    public string Type { get; set; } = "Feature";

    [JsonPropertyName("geometry")]
    public MapGeometry Geometry { get; set; } = new MapGeometry();

    [JsonPropertyName("properties")]
    public SiteProperties SiteProperties { get; set; } = new SiteProperties();
}
