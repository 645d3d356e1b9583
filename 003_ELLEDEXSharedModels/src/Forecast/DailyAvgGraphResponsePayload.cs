/*
 * Bundles lookup lists of countries, cities and fuels with daily average points that refer to them
 * by id.
 */
using ELLEDEX.Shared.Models.ChartModels;

namespace ELLEDEX.Shared.Models.Forecast;

public class DailyAvgGraphResponsePayload
{
    public IEnumerable<Country> Countries { get; set; }

    public IEnumerable<City> Cities { get; set; }

    public IEnumerable<Fuel> Fuels { get; set; }

    public IEnumerable<DailyAvgGraphPoint> GraphData { get; set; }
}
