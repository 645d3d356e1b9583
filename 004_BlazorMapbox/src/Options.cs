namespace Blazor.Mapbox;

public class Options
{
    public string Style { get; set; } = "";

    public double? Zoom { get; set; }

    /// <summary>
    /// Longitude first, then latitude, as Mapbox takes it.
    /// </summary>
    public decimal[]? Center { get; set; }
}
