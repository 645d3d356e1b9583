/*
 * Client settings: service base URL, version, timeouts in minutes, the starting map position, zoom
 * and region, region colours and filtered ids, region-click zoom and animation, price band
 * options, and chart display flags that ChartConfiguration also carries.
 */
namespace ELLEDEX.Shared.Models.Options;

public class ApplicationSettings
{
    public string? ElroZaBaseUrl { get; set; }

    public string? AppVersion { get; set; }

    public string? DeploymentType { get; set; }

    public int PriceTimeoutMinutes { get; set; }

    public int UserPriceTimeoutMinutes { get; set; }

    public int PricingRegionTimeoutMinutes { get; set; }

    public int PricingBandRegionTimeoutMinutes { get; set; }

    public string? MapBoxId { get; set; }

    public string? MapBoxRegionTileSet { get; set; }

    /// <summary>
    /// Decimal coordinates paired with StartingZoom for the starting map view.
    /// </summary>
    public decimal StartingLat { get; set; }

    public decimal StartingLng { get; set; }

    public int StartingZoom { get; set; }

    public int StartingRegionId { get; set; }

    public string? StartingRegionName { get; set; }

    public string? MapBoxRegionColors { get; set; }

    /// <summary>
    /// Held as a single string rather than a list of ids.
    /// </summary>
    public string? RegionIdsFilteredOut { get; set; }

    public double MinZoomLevel { get; set; }

    public double ZoomLevelAfterRegionClick { get; set; }

    public int AnimationDurationAfterRegionClick { get; set; }

    public bool PriceBandsWholeOfCountry { get; set; }

    public string? PriceBandsWholeOfCountryText { get; set; }

    public string? MapBoxRegionGreyColors { get; set; }

    public bool ShowMetroTab { get; set; }

    public bool ShowRegionalTab { get; set; }

    public bool ShowLastHighLastLow { get; set; }

    public bool ShowForecastFaces { get; set; }

    /// <summary>
    /// Defaults to empty text instead of null.
    /// </summary>
    public string? ForecastTabText { get; set; } = "";
}
