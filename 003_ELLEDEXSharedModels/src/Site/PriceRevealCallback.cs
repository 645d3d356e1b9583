/*
 * Identifies a site, and whether it is public, for a price reveal.
 */
namespace ELLEDEX.Shared.Models.Site;

public class PriceRevealCallback
{
    public int SiteId { get; set; }
    public bool Public { get; set; }
}
