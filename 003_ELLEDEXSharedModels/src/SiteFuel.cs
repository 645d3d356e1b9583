/*
 * A fuel's id and name, with the name empty by default.
 */
namespace ELLEDEX.Shared.Models;

public class SiteFuel
{
    public int FuelId { get; set; }
    public string Name { get; set; } = string.Empty;
}
