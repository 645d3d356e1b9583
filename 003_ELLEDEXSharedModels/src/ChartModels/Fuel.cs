/*
 * Describes a fuel available in a city, marked serializable and written under short JSON names.
 */
using System.Text.Json.Serialization;

namespace ELLEDEX.Shared.Models.ChartModels;

[Serializable]
public class Fuel
{
    [JsonPropertyName("N")]
    public string Name { get; set; }

    [JsonPropertyName("FId")]
    public int FuelId { get; set; }

    [JsonPropertyName("CiId")]
    public int CityId { get; set; }
}
