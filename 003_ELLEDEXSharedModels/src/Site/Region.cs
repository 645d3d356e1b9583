/*
 * A region's id and name, with the name empty by default.
 */
namespace ELLEDEX.Shared.Models.Site;

public class Region
{
    public int RegionId { get; set; }
    public string RegionName { get; set; } = string.Empty;
}
