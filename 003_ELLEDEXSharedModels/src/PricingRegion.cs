namespace ELLEDEX.Shared.Models;

public class PricingRegion
{
    public int PricingRegionId { get; set; }

    /// <summary>
    /// Set by the client when the region is fetched; the server does not send it.
    /// </summary>
    public DateTime LastUpdatedDate { get; set; }
    public List<PricingRegionSite> Sites { get; set; } = new List<PricingRegionSite>();
}
