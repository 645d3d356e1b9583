/*
 * Pricing map response: a timestamp, band definitions, per-site bands, public site prices and a
 * not-modified flag, under one-letter JSON names.
 */
using ELLEDEX.Shared.Models.PriceReveal;
using System.Text.Json.Serialization;

namespace ELLEDEX.Shared.Models.PriceBand;

public class PricingMapPriceBandResponse
{
    [JsonPropertyName("T")]
    public DateTime Timestamp { get; set; }

    [JsonPropertyName("B")]
    public List<PriceBand> PriceBands { get; set; }

    [JsonPropertyName("S")]
    public List<PricingMapBandSite> SiteBands { get; set; }

    [JsonPropertyName("N")]
    public bool NotModified { get; set; }

    [JsonPropertyName("P")]
    public List<PriceRevealSitePrice> PublicPrices { get; set; }

    /// <summary>
    /// Has no JsonPropertyName, so it is written under default naming instead of a short key.
    /// </summary>
    public int Id { get; set; }
}
