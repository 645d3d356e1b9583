/*
 * Rendered-feature query options, serialized as a "layers" array that is empty by default.
 */
using System.Text.Json.Serialization;

namespace Blazor.Mapbox.Models;

public class QueryRenderedFeaturesOptions
{
    [JsonPropertyName("layers")]
    public string[] Layers { get; set; } = [];
}
