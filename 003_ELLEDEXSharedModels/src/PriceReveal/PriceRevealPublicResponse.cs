/*
 * Site prices without the quota counts that PriceRevealResponse carries.
 */
namespace ELLEDEX.Shared.Models.PriceReveal;

public class PriceRevealPublicResponse
{
    public List<PriceRevealSitePrice> Prices { get; set; } = new List<PriceRevealSitePrice>();
}
