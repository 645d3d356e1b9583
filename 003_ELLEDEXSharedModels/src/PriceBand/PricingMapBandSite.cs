/*
 * One site's band for a displayed fuel at a UTC transaction time, with its collection method code,
 * under one-letter JSON names.
 */
using System.Text.Json.Serialization;

namespace ELLEDEX.Shared.Models.PriceBand;

public class PricingMapBandSite
{
    [JsonPropertyName("S")]
    public int SiteId { get; set; }

    [JsonPropertyName("D")]
    public int DisplayFuelId { get; set; }

    [JsonPropertyName("T")]
    public DateTime TransactionDateUtc { get; set; }

    /// <summary>
    /// Starts as null despite the non-nullable type; null! only suppresses the compiler warning.
    /// </summary>
    [JsonPropertyName("C")]
    public string CollectionMethod { get; set; } = null!;

    [JsonPropertyName("B")]
    public int Band { get; set; }
}
