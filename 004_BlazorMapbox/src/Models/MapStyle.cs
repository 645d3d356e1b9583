namespace Blazor.Mapbox.Models;

/// <summary>
/// The base map styles a user can pick. The names are also resource keys
/// (MapsLayers.{name}.Label), so each style has exactly one name.
/// </summary>
public enum MapStyle
{
    OpenStreetMapAutoNightDay,
    OpenStreetMapStreets,
    OpenStreetMapOutdoors,
    MapboxLight,
    MapboxDark,
    MapboxSatelite,
    MapboxSateliteWithLabels,
    MapboxNavigationDay,
    MapboxNavigationNight
}
