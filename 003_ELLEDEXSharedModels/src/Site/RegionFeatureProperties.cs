/*
 * Reads a region feature's lowercase JSON properties regionid and name into RegionId and Name.
 */
using System.Text.Json.Serialization;

namespace ELLEDEX.Shared.Models.Site;

public class RegionFeatureProperties
{
    [JsonPropertyName("regionid")]
    public int RegionId { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;
}
