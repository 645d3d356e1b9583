using Blazor.Mapbox.Models;

namespace ELLEDEX.Shared.Models.Site;

/// <summary>
/// The map's selection, saved so that it survives a reload.
/// </summary>
public class MapSelectedItems
{
    public int FuelId { get; set; }
    public int RegionId { get; set; }
    public string? RegionName { get; set; }
    public MapGeometry? Point { get; set; }
    public SiteFeature? SiteFeature { get; set; }
}
