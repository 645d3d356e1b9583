/*
 * Links a price band map region id to a geo region city id.
 */
namespace ELLEDEX.Shared.Models.PriceBand;

public class PriceBandRegionCity
{
    public int PriceBandMapRegionId { get; set; }

    public int GeoRegionCityId { get; set; }
}
