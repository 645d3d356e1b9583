/*
 * Turns each MapStyle value into a Mapbox style address, which is the value a map's style setting
 * takes. The automatic style gives the same address as MapboxDark when isDarkMode is true and the
 * same as OpenStreetMapStreets when it is false; all other styles give one fixed address whatever
 * the flag. A value outside the enum, such as (MapStyle)42, throws ArgumentOutOfRangeException.
 */
namespace Blazor.Mapbox.Models;

public static class MapStyleHelper
{
    /// <summary>
    /// The Mapbox style address of a map style. Only the automatic style follows dark mode.
    /// </summary>
    public static string MapStyleToString(MapStyle mapStyle, bool isDarkMode = false) => mapStyle switch
    {
        MapStyle.OpenStreetMapAutoNightDay => isDarkMode ? "mapbox://styles/mapbox/dark-v11" : "mapbox://styles/mapbox/streets-v12",
        MapStyle.OpenStreetMapStreets => "mapbox://styles/mapbox/streets-v12",
        MapStyle.OpenStreetMapOutdoors => "mapbox://styles/mapbox/outdoors-v12",
        MapStyle.MapboxLight => "mapbox://styles/mapbox/light-v11",
        MapStyle.MapboxDark => "mapbox://styles/mapbox/dark-v11",
        MapStyle.MapboxSatelite => "mapbox://styles/mapbox/satellite-v9",
        MapStyle.MapboxSateliteWithLabels => "mapbox://styles/mapbox/satellite-streets-v12",
        MapStyle.MapboxNavigationDay => "mapbox://styles/mapbox/navigation-day-v1",
        MapStyle.MapboxNavigationNight => "mapbox://styles/mapbox/navigation-night-v1",
        _ => throw new ArgumentOutOfRangeException(nameof(mapStyle), mapStyle, null)
    };
}
