/*
 * Exposes Mapbox map settings from the injected ApplicationSettings as read-only properties.
 */
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models.Options;

namespace ELLEDEX.Client.Shared.Services.Implementation
{
    public class MapBoxSettingsService : IMapBoxSettingsService
    {
        private readonly ApplicationSettings applicationSettings;

        /// <summary>
        /// The settings object is kept by reference, and each getter reads it on every access.
        /// Changes made to that same instance are therefore visible through this service.
        /// </summary>
        public MapBoxSettingsService(ApplicationSettings options)
        {
            applicationSettings = options;
        }

        public string MapBoxId
        {
            get => applicationSettings.MapBoxId;
        }

        public string MapBoxRegionTileSet
        {
            get => applicationSettings.MapBoxRegionTileSet;
        }
        public int StartingZoom
        {
            get => applicationSettings.StartingZoom;
        }

        /// <summary>
        /// The starting coordinates are decimal, while the zoom values are int or double. Each
        /// property returns the settings type unchanged, with no conversion.
        /// </summary>
        public decimal StartingLat
        {
            get => applicationSettings.StartingLat;
        }

        public decimal StartingLng
        {
            get => applicationSettings.StartingLng;
        }

        public double MinZoomLevel
        {
            get => applicationSettings.MinZoomLevel;
        }

        /// <summary>
        /// Colour and filter settings are handed out as raw strings, and nothing here parses or
        /// validates them.
        /// </summary>
        public string MapBoxRegionColors
        {
            get => applicationSettings.MapBoxRegionColors;
        }

        public string MapBoxRegionGreyColors
        {
            get => applicationSettings.MapBoxRegionGreyColors;
        }

        public string RegionIdsFilteredOut
        {
            get => applicationSettings.RegionIdsFilteredOut;
        }

        public double ZoomLevelAfterRegionClick
        {
            get => applicationSettings.ZoomLevelAfterRegionClick;
        }

        public int AnimationDurationAfterRegionClick
        {
            get => applicationSettings.AnimationDurationAfterRegionClick;
        }
    }
}
