/*
 * Describes a chart country with its axis label and an integer price divider, serialized under
 * short JSON property names.
 */
using System.Text.Json.Serialization;

namespace ELLEDEX.Shared.Models.ChartModels;

public class Country
{
    [JsonPropertyName("N")]
    public string Name { get; set; }

    [JsonPropertyName("CoId")]
    public int CountryId { get; set; }

    [JsonPropertyName("AL")]
    public string AxisLabel { get; set; }

    [JsonPropertyName("PD")]
    public int PriceDivider { get; set; }
}
