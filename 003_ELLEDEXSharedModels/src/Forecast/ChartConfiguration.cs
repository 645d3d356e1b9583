/*
 * Chart display flags and forecast tab text, the same set ApplicationSettings holds; the text
 * defaults to empty.
 */
namespace ELLEDEX.Shared.Models.Forecast;

public class ChartConfiguration
{
    public bool ShowMetroTab { get; set; }

    public bool ShowRegionalTab { get; set; }

    public bool ShowLastHighLastLow { get; set; }

    public bool ShowForecastFaces { get; set; }

    public string? ForecastTabText { get; set; } = "";
}
