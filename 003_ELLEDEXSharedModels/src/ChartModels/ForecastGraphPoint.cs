/*
 * One integer chart value at a local date-time.
 */
namespace ELLEDEX.Shared.Models.ChartModels;

public class ForecastGraphPoint
{
    public DateTime DateTimeLocal { get; set; }

    public int Value { get; set; }
}
