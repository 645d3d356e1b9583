using System.Text.Json.Serialization;

namespace Blazor.Mapbox.Models;

public class Source
{
    [JsonPropertyName("type")]
    public string Type { get; set; } = "";

    /// <summary>
    /// GeoJSON text of a "geojson" source.
    /// </summary>
    [JsonPropertyName("data")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? Data { get; set; }

    /// <summary>
    /// Tileset address of a "vector" source.
    /// </summary>
    [JsonPropertyName("url")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? Url { get; set; }
}
