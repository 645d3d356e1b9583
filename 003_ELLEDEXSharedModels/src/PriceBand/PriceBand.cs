/*
 * A price band is an id with optional begin and end bounds; a band region groups one region's
 * bands and per-site band assignments for one fuel, with its last update time.
 */
using System.Text.Json.Serialization;

namespace ELLEDEX.Shared.Models.PriceBand;

public class PriceBand
{
    [JsonPropertyName("I")]
    public int BandId { get; set; }

    /// <summary>
    /// Either bound may be null.
    /// </summary>
    [JsonPropertyName("B")]
    public decimal? Begin { get; set; }

    [JsonPropertyName("E")]
    public decimal? End { get; set; }
}

public class PriceBandRegion
{
    public int RegionId { get; set; }

    public int FuelId { get; set; }

    public string? RegionName { get; set; }

    public List<PriceBand>? PriceBands { get; set; }

    public List<PricingMapBandSite>? SiteBands { get; set; }

    public DateTime LastUpdatedDate { get; set; }
}
