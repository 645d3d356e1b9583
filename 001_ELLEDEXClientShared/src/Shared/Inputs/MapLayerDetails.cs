using Blazor.Mapbox.Models;

namespace ELLEDEX.Client.Shared.Shared.Inputs;

/// <summary>
/// A map style as offered for selection: its label and preview image.
/// </summary>
public class MapLayerDetails(MapStyle id, string label, string image)
{
	public MapStyle Id { get; } = id;

	public string Label { get; set; } = label;

	public string Image { get; } = image;
}
