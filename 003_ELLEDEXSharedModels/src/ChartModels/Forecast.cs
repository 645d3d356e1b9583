/*
 * Pairs a local date-time with a ForecastRating value.
 */
using ELLEDEX.Shared.Models.Enum;

namespace ELLEDEX.Shared.Models.ChartModels;

public class Forecast
{
    public DateTime DateTimeLocal { get; set; }

    public ForecastRating Value { get; set; }
}
