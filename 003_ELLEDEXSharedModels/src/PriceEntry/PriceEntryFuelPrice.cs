/*
 * One fuel's price row, holding an optional existing price and an optional entered price. Flags
 * mark user-entered prices, user-added fuels and changed rows.
 */
namespace ELLEDEX.Shared.Models.PriceEntry;

public class PriceEntryFuelPrice
{
    public int FuelId { get; set; }
    public string FuelName { get; set; } = string.Empty;
    public DateTime TransactionDate { get; set; }
    public int? ExistingPrice { get; set; }
    public int? EnteredPrice { get; set; }
    public string? CollectionMethod { get; set; }
    public bool IsUserEnteredPrice { get; set; }
    public bool IsUserAddedFuel { get; set; }
    public bool HasChanged { get; set; }
}
