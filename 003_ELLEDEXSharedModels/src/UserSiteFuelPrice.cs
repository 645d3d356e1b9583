/*
 * One site's price for one fuel on a transaction date, as a whole number.
 */
namespace ELLEDEX.Shared.Models;

public class UserSiteFuelPrice
{
    public int SiteId { get; set; }
    public int FuelId { get; set; }
    public int Price { get; set; }
    public DateTime TransactionDate { get; set; }
}
