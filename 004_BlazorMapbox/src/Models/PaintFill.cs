/*
 * Fill paint settings serialized under hyphenated keys, defaulting to an empty color and opacity
 * 0.
 */
using System.Text.Json.Serialization;

namespace Blazor.Mapbox.Models;

public class PaintFill
{
    [JsonPropertyName("fill-color")]
    public string FillColor { get; set; } = "";

    [JsonPropertyName("fill-opacity")]
    public decimal FillOpacity { get; set; }
}
