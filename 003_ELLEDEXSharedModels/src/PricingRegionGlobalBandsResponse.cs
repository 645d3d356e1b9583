/*
 * Pairs the band definitions with the per-region band links; both lists start empty.
 */
namespace ELLEDEX.Shared.Models;

public class PricingRegionGlobalBandsResponse
{
    public List<GlobalBand> GlobalBands { get; set; } = new List<GlobalBand>();
    public List<PricingRegionGlobalBand> PricingRegionGlobalBands { get; set; } = new List<PricingRegionGlobalBand>();
}
