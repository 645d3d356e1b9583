/*
 * Carries the list of fuel types the pricing map offers.
 */
namespace ELLEDEX.Shared.Models;

public class PricingMapConfigPayload
{
    public List<PricingMapFuel> FuelTypes { get; set; } = new List<PricingMapFuel>();
}
