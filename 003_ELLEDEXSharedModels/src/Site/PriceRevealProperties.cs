/*
 * A revealed price as display text, with its transaction date, band, fuel, source and quota
 * counts. Every field except Public may be null.
 */
namespace ELLEDEX.Shared.Models.Site;

public class PriceRevealProperties
{
    public string? Price { get; set; }
    public DateTime? TransactionDate { get; set; }
    public bool Public { get; set; }
    public int? QuotaRemaining { get; set; }
    public int? QuotaUsed { get; set; }
    public int? PriceBand { get; set; }
    public string? FuelType { get; set; }
    public string? Source { get; set; }
}
