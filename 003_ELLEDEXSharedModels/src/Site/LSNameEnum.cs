/*
 * Names three layer and source pairs: price, dots and filtered.
 */
namespace ELLEDEX.Shared.Models.Site;

public enum LSNameEnum
{
    PriceLayer,
    PriceSource,
    DotsLayer,
    DotsSource,
    FilteredLayer,
    FilteredSource
}
