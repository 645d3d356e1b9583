/*
 * Site prices together with optional counts of quota used and quota remaining.
 */
namespace ELLEDEX.Shared.Models.PriceReveal;

public class PriceRevealResponse
{
    public List<PriceRevealSitePrice> Prices { get; set; } = new List<PriceRevealSitePrice>();
    public int? QuotaUsed { get; set; }
    public int? RemainingQuota { get; set; }
}
