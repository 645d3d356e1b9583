/*
 * Map settings: the style id, the region tile set and its colours, the starting view, zoom limits,
 * and the zoom and animation after a region click.
 */
namespace ELLEDEX.Client.Shared.Services.Interface;

public interface IMapBoxSettingsService
{
	string MapBoxId { get; }
	string MapBoxRegionTileSet { get; }
	int StartingZoom { get; }
	decimal StartingLat { get; }
	decimal StartingLng { get; }
	double MinZoomLevel { get; }
	string MapBoxRegionColors { get; }
	string MapBoxRegionGreyColors { get; }
	string RegionIdsFilteredOut { get; }
	double ZoomLevelAfterRegionClick { get; }
	int AnimationDurationAfterRegionClick { get; }
}
