/*
 * A Mapbox style layer, serialised to JSON with its id, type and source.
 */
using System.Text.Json.Serialization;

namespace Blazor.Mapbox.Models;

public class Layer
{
    [JsonPropertyName("id")]
    public string Id { get; set; } = "";

    [JsonPropertyName("type")]
    public string Type { get; set; } = "";

    [JsonPropertyName("source")]
    public string Source { get; set; } = "";

    /// <summary>
    /// Left out of the JSON when null; only vector sources use a source layer.
    /// </summary>
    [JsonPropertyName("source-layer")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? SourceLayer { get; set; }

    /// <summary>
    /// Left out of the JSON when null, so that the layer keeps Mapbox's default paint.
    /// </summary>
    [JsonPropertyName("paint")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public PaintFill? Paint { get; set; }
}
