/*
 * Same shape as the ChartModels point; ForecastChartResponsePayload.Graph uses this one.
 */
namespace ELLEDEX.Shared.Models.Forecast;

public class ForecastGraphPoint
{
    public DateTime DateTimeLocal { get; set; }

    public int Value { get; set; }
}
