/*
 * Turns a band id into a display label: id 0 or a null band list gives a fixed unavailable
 * message, a band with no lower bound gives "≤ End", one with no upper bound gives "≥ Begin", and
 * otherwise a "Begin - End" range.
 */
using ELLEDEX.Shared.Models.PriceBand;
using System.Collections.Generic;
using System.Linq;

namespace ELLEDEX.Client.Shared.Helper
{
    internal static class SiteDetailsHelper
    {
        public static string GetPriceBandLabel(int priceBandId, List<PriceBand>? priceBands)
        {
            if (priceBandId == 0 || priceBands == null)
                return "Price or Fuel unavailable";

            var priceBand = priceBands.Where(p => p.BandId == priceBandId).FirstOrDefault();
            // When no band matches the id, both checks fail and the last branch yields " - ".
            if (priceBand?.Begin == null && priceBand?.End != null)
                return $"≤ {priceBand?.End}";
            else if (priceBand?.End == null && priceBand?.Begin != null)
                return $"≥ {priceBand?.Begin}";
            else
                return $"{priceBand?.Begin} - {priceBand?.End}";
        }
    }
}
