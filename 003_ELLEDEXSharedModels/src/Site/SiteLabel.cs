/*
 * Gathers one site's identity, brand, address and price band, together with the optional details
 * that a price reveal fills in: price text, fuel, source, dates and quota counts.
 */
namespace ELLEDEX.Shared.Models.Site;

/// <summary>
/// What the site details panel shows for the selected site.
/// </summary>
public class SiteLabel
{
    public int SiteId { get; set; }
    public int RegionId { get; set; }
    public int BrandId { get; set; }
    public int BrandLogoId { get; set; }
    public bool Public { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Address { get; set; } = string.Empty;
    public int PriceBand { get; set; }
    public string? Facilities { get; set; }
    public string? FuelTypes { get; set; }
    public DateTime? TransactionDate { get; set; }
    public DateTime? LastUpdatedDate { get; set; }
    public string? Source { get; set; }
    public string? FuelType { get; set; }
    /// <summary>
    /// The price is kept as text, like the PR property of a site feature, not as a number.
    /// </summary>
    public string? Price { get; set; }
    public int? QuotaUsed { get; set; }
    public int? QuotaRemaining { get; set; }
}
