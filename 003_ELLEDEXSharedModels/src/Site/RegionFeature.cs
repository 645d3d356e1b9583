using System.Text.Json.Serialization;

namespace ELLEDEX.Shared.Models.Site;

/// <summary>
/// A pricing region as drawn from the regions tileset.
/// </summary>
public class RegionFeature
{
    [JsonPropertyName("properties")]
    public RegionFeatureProperties Properties { get; set; } = new RegionFeatureProperties();
}
