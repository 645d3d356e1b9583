/*
 * A band id with optional begin and end bounds.
 */
namespace ELLEDEX.Shared.Models;

public class GlobalBand
{
    public int BandId { get; set; }
    public decimal? Begin { get; set; }
    public decimal? End { get; set; }
}
