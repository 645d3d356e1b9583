/*
 * A site open to price entry, with its fuel prices, starting as an empty list, and coordinates.
 */
namespace ELLEDEX.Shared.Models.PriceEntry;

public class PriceEntrySite
{
    public int SiteId { get; set; }

    public string SiteName { get; set; } = string.Empty;

    public IList<PriceEntryFuelPrice> Prices { get; set; } = new List<PriceEntryFuelPrice>();

    public GeolocationCoordinates SiteCoordinates { get; set; }
}
