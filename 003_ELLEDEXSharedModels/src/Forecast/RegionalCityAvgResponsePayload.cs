/*
 * Wraps a list of per-city regional averages.
 */
using ELLEDEX.Shared.Models.ChartModels;

namespace ELLEDEX.Shared.Models.Forecast;

public class RegionalCityAvgResponsePayload
{
    public IEnumerable<RegionalAverage> Averages { get; set; }
}
