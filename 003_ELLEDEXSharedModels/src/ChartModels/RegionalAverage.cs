/*
 * One city's averages for four fuel kinds, tagged with its state abbreviation.
 */
namespace ELLEDEX.Shared.Models.ChartModels;

public class RegionalAverage
{
    public string StateAbbrev { get; set; }

    public string CityName { get; set; }

    public double UlpAvg { get; set; }

    public double DslAvg { get; set; }

    public double E10Avg { get; set; }

    public double LpgAvg { get; set; }
}
