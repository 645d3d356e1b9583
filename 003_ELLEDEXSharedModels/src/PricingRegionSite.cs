namespace ELLEDEX.Shared.Models;

/// <summary>
/// A site of a pricing region, with the band the client last worked out for the selected fuel.
/// </summary>
public class PricingRegionSite
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Address { get; set; } = string.Empty;
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public int BrandId { get; set; }
    public int BrandLogoId { get; set; }
    public bool Public { get; set; }
    public int PriceBand { get; set; }
    public DateTime PriceBandLastUpdatedDate { get; set; }
    public string? CollectionMethod { get; set; }
    public int? FuelId { get; set; }
}
