namespace ELLEDEX.Shared.Models;

public class PricingMapFuel
{
    public int FuelId { get; set; }
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// A combined fuel stands for several fuels whose cheapest price is shown.
    /// </summary>
    public bool Combined { get; set; }
}
