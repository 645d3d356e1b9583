using Blazor.Mapbox.Models;

namespace ELLEDEX.Shared.Models.Site;

/// <summary>
/// The sources of one region: the sites drawn, the sites the brand filter fades, and the priced
/// sites.
/// </summary>
public class FilteredSource
{
    public Source? Sites { get; set; }
    public Source? FilteredSites { get; set; }
    public Source? SitesPrices { get; set; }
}
