/*
 * A GeoJSON FeatureCollection of site features. Its type is FeatureCollection by default, and the
 * list is serialised under "features".
 */
using System.Text.Json.Serialization;

namespace ELLEDEX.Shared.Models.Site;

public class SiteFeatureCollection
{
    [JsonPropertyName("type")]
    public string Type { get; set; } = "FeatureCollection";

    [JsonPropertyName("features")]
    public List<SiteFeature> SiteFeatures { get; set; } = new List<SiteFeature>();
}
