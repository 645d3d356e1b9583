/*
 * Event payload naming a region, its fuel and its price bands, all set through the constructor.
 */
namespace ELLEDEX.Shared.Models.PriceBand;

public class PriceBandRegionEventCallback
{
    public PriceBandRegionEventCallback(int regionId, string regionName, int fuelId, 
        List<PriceBand> priceBands)
    {
        RegionId = regionId;
        RegionName = regionName;
        FuelId = fuelId;
        // The list is stored by reference, so later changes by the caller show through.
        PriceBands = priceBands;
    }

    public int RegionId { get; set; }

    public string RegionName { get; set; }

    public int FuelId { get; set; }

    public List<PriceBand> PriceBands { get; set; }
}
