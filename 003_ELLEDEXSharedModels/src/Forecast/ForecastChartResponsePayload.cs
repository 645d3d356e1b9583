/*
 * One city's forecast chart: price summary figures for one fuel, rated forecast entries and graph
 * points.
 */
using ELLEDEX.Shared.Models.ChartModels;

namespace ELLEDEX.Shared.Models.Forecast;

public class ForecastChartResponsePayload
{
    public int CityId { get; set; }

    public string CityName { get; set; }

    public int DaysSincePeak { get; set; }

    public int ISFuelID { get; set; }

    public int LowPrice { get; set; }

    public int PeakPrice { get; set; }

    public int AveragePrice { get; set; }

    /// <summary>
    /// Full name used because Forecast alone names this namespace.
    /// </summary>
    public IEnumerable<ELLEDEX.Shared.Models.ChartModels.Forecast> Forecast { get; set; }

    /// <summary>
    /// Resolves to ForecastGraphPoint in this namespace, not the ChartModels one, because the
    /// enclosing namespace wins over using directives.
    /// </summary>
    public IEnumerable<ForecastGraphPoint> Graph { get; set; }
}
