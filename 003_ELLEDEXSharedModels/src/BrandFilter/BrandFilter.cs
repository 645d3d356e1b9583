/*
 * Holds a brand filter: an optional brand list plus a select-all flag.
 */
namespace ELLEDEX.Shared.Models.BrandFilter;

public class BrandFilter
{
    public IEnumerable<Brand>? Brands { get; set; }

    public bool SelectAll { get; set; }
}
