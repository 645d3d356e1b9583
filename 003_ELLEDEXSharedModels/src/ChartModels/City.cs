/*
 * Describes a chart city, serialized under short JSON names and tied to its country through
 * CountryId.
 */
using System.Text.Json.Serialization;

namespace ELLEDEX.Shared.Models.ChartModels;

public class City
{
    [JsonPropertyName("N")]
    public string Name { get; set; }

    [JsonPropertyName("CiId")]
    public int CityId { get; set; }

    [JsonPropertyName("CoId")]
    public int CountryId { get; set; }
}
