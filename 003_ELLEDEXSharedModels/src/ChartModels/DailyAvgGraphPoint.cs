/*
 * One daily average point for a chart, keyed by country, city and fuel ids, with a date and name,
 * under short JSON names.
 */
using System.Text.Json.Serialization;

namespace ELLEDEX.Shared.Models.ChartModels;

public class DailyAvgGraphPoint
{
    [JsonPropertyName("CoId")]
    public int CountryId { get; set; }

    [JsonPropertyName("Ci")]
    public int CityId { get; set; }

    [JsonPropertyName("F")]
    public int FuelId { get; set; }

    /// <summary>
    /// Nullable, so a day with no average can still be sent as a point without a value.
    /// </summary>
    [JsonPropertyName("AP")]
    public double? Value { get; set; }

    [JsonPropertyName("TD")]
    public DateTime Date { get; set; }

    [JsonPropertyName("N")]
    public string Name { get; set; }
}
