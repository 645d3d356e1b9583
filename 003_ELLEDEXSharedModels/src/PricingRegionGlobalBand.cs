/*
 * Links a pricing region to a band id, with its last update time.
 */
namespace ELLEDEX.Shared.Models;

public class PricingRegionGlobalBand
{
    public int PricingRegionId { get; set; }
    public int BandId { get; set; }
    public DateTime LastUpdatedDate { get; set; }
}
