/*
 * Groups fuel price rows under one survey entity id; the list starts empty.
 */
namespace ELLEDEX.Shared.Models.PriceEntry;

public class PriceEntryPayload
{
    public int SurveyEntityId { get; set; }
    public List<PriceEntryFuelPrice> FuelPrices { get; set; } = new List<PriceEntryFuelPrice>();
}
