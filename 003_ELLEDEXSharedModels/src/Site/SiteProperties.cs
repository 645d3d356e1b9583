using System.Text.Json.Serialization;

namespace ELLEDEX.Shared.Models.Site;

/// <summary>
/// The properties of a site feature. The map's layer styles read the band as "PB", the sort
/// order as "O" and the price text as "PR".
/// </summary>
public class SiteProperties
{
    public int SiteId { get; set; }
    public string Address { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public int BrandId { get; set; }
    public int BrandLogoId { get; set; }
    public bool Public { get; set; }

    [JsonPropertyName("PB")]
    public int PriceBand { get; set; }
    public DateTime? TimeStamp { get; set; }

    [JsonPropertyName("O")]
    public int Order { get; set; }
    public int RegionId { get; set; }
    public string? CollectionMethod { get; set; }
    public int? FuelId { get; set; }

    [JsonPropertyName("PR")]
    public string? Price { get; set; }
    public string? Facilities { get; set; }
    public string? FuelTypes { get; set; }
}
