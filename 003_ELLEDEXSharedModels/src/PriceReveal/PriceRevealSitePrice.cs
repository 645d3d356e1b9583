/*
 * One site's price for one fuel. The price, UTC transaction time and collection method may each be
 * null.
 */
namespace ELLEDEX.Shared.Models.PriceReveal;

public class PriceRevealSitePrice
{
    public int SiteId { get; set; }
    public int FuelId { get; set; }
    public int? Price { get; set; }
    public DateTime? TransactionDateUtc { get; set; }
    public string? CollectionMethod { get; set; }
}
