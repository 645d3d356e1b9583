/*
 * Builds map layer definitions as JSON strings in the Mapbox style format by filling layer id,
 * source id and optional zoom limits into fixed templates. Marker layers take each feature's icon
 * from its PB property and its draw order from its O property, and MarkerStyle picks a grey
 * variant. Zoom values and opacity are written with a dot decimal separator so the JSON stays
 * valid under any culture. A separate helper builds id-list filter expressions, and the price band
 * layer colours regions by regionid.
 */
using ELLEDEX.Shared.Models.Enum;
using System.Globalization;

namespace ELLEDEX.Client.Shared.Helper
{
    internal static class MapLayerStyleHelper
    {
        /// <summary>
        /// Inserted unquoted into the templates, so it appears in the JSON as the number 0.4 and
        /// must stay a valid number literal.
        /// </summary>
        private const string iconSize = "0.4";
        public const string PriceBandRegionsLayer = "priceBandRegionsLayer";
        public const string CountiesSource = "counties";

        /// <summary>
        /// Every feature gets the same image named "0", whereas the dot layers choose an image per
        /// feature.
        /// </summary>
        public static string GetUnselectedMapStyle(string layerId, string sourceId, double? minZoom = null)
        {
            // The fragment carries its own trailing comma, so with no zoom it collapses to nothing
            // and the following key stays valid; a minZoom of 10.5 gives "minzoom": 10.5, here.
            var minzoom = minZoom.HasValue ? $"\"minzoom\": {ZoomToStringWithDot(minZoom)}," : string.Empty;
            return @$"
            {{
                ""id"": ""{layerId}"",
                ""type"": ""symbol"",
                ""source"": ""{sourceId}"", 
                {minzoom}
                ""layout"": {{
                        ""icon-image"": ""0"",
                        ""icon-size"": {iconSize},
                        ""icon-allow-overlap"": true
                }}
            }}";
        }

        public static string GetDotMapStyle(string layerId, string sourceId, MarkerStyle markerStyle, double? minZoom = null)
        {
            // Grey appends "-grey" to the PB property so the map looks up a grey variant of
            // the same icon; those images must be registered on the map under both names.
            string iconExpression = markerStyle == MarkerStyle.Grey
                ? @"[""concat"",[""get"", ""PB""], ""-grey""]"
                : @"[""get"", ""PB""]";

            string minzoom = minZoom.HasValue ? $"\"minzoom\": {ZoomToStringWithDot(minZoom)}," : string.Empty;

            return @$"
            {{
                ""id"": ""{layerId}"",
                ""type"": ""symbol"",
                ""source"": ""{sourceId}"",
                {minzoom}
                ""layout"": {{
                    ""icon-image"": {iconExpression},
                    ""icon-size"": {iconSize},
                    ""icon-allow-overlap"": true,
                    ""symbol-sort-key"": [""get"", ""O""]
                }}
            }}";
        }

        public static string GetFilteredDotMapStyle(string layerId, string sourceId, double transparency, MarkerStyle markerStyle, double? minZoom = null)
        {
            string iconExpression = markerStyle == MarkerStyle.Grey
                ? @"[""concat"",[""get"", ""PB""], ""-grey""]"
                : @"[""get"", ""PB""]";

            string minzoom = minZoom.HasValue ? $"\"minzoom\": {ZoomToStringWithDot(minZoom)}," : string.Empty;

            // Invariant formatting matters for transparency, the only raw double here: under a
            // comma-decimal culture 0.5 would otherwise be written 0,5 and break the JSON.
            return FormattableString.Invariant(@$"
            {{
                ""id"": ""{layerId}"",
                ""type"": ""symbol"",
                ""source"": ""{sourceId}"",
                {minzoom}
                ""layout"": {{
                    ""icon-image"": {iconExpression},
                    ""icon-size"": {iconSize},
                    ""icon-allow-overlap"": true,
                    ""symbol-sort-key"": [""get"", ""O""]
                }},
                ""paint"": {{
                    ""icon-opacity"": {transparency}
                }}
            }}");
        }

        /// <summary>
        /// For "B", [3,7] and inversed false this yields ["in", ["get", "B"], ["literal", [3,7]]];
        /// inversed true wraps the same test in ["!", ...].
        /// </summary>
        public static string GetFeatureFilterString(string featureExpression, IEnumerable<int> filteredBrands, bool inversed)
        {
            // A null list reverses the caller's inversed flag before the list is serialized.
            if (filteredBrands == null)
                inversed = !inversed;

            if (!inversed)
                return @$"[""in"", [""get"", ""{featureExpression}""], [""literal"", {System.Text.Json.JsonSerializer.Serialize(filteredBrands)}]]";
            else
                return @$"[""!"",[""in"", [""get"", ""{featureExpression}""], [""literal"", {System.Text.Json.JsonSerializer.Serialize(filteredBrands)}]]]";
        }

        /// <summary>
        /// iconExpression is a property name, not an expression: it is wrapped in a get, and the
        /// sort key reads the feature property named "100".
        /// </summary>
        public static string GetUserLocationMapStyle(string layerId, string sourceId, string iconExpression)
        {
            return @$"
            {{
                ""id"": ""{layerId}"",
                ""type"": ""symbol"",
                ""source"": ""{sourceId}"", 
                ""layout"": {{
                        ""icon-image"": [""get"", ""{iconExpression}""],
                        ""icon-size"": 0.8,
                        ""icon-allow-overlap"": true,
                        ""symbol-sort-key"": [""get"", ""100""]
                }}
            }}";
        }

        public static string GetSiteSelectedStyle(string layerId, string sourceId, double minZoom) =>
            @$"
            {{
                ""id"": ""{layerId}"",
                ""type"": ""circle"",
                ""minzoom"": {ZoomToStringWithDot(minZoom)},
                ""source"": ""{sourceId}"",
                ""paint"": {{
                    ""circle-color"": ""blue"",
                    ""circle-opacity"": 1,
                    ""circle-radius"": 12
                }}
            }}";

        private static string ZoomToStringWithDot(double? minZoom)
        {
            return minZoom == null ? "" : ZoomToStringWithDot(minZoom.Value);
        }

        /// <summary>
        /// A NumberFormatInfo with a dot separator keeps 12.5 written as 12.5 rather than 12,5,
        /// whatever the current culture.
        /// </summary>
        private static string ZoomToStringWithDot(double minZoom) =>
            minZoom.ToString(new NumberFormatInfo() { NumberDecimalSeparator = "." });

        /// <summary>
        /// Shows PR as text, and icon-text-fit stretches the price- image around that text with 12
        /// units of padding on each side. Overlap is off, so colliding price symbols are hidden
        /// rather than stacked, and O is converted to a number before sorting.
        /// </summary>
        internal static string GetPriceMapStyle(string layerId, string sourceId, MarkerStyle markerStyle, double? minZoom = null)
        {
            string iconExpression = markerStyle == MarkerStyle.Grey
                ? @"[""concat"",""price-"",[""get"", ""PB""], ""-grey""]"
                : @"[""concat"",""price-"",[""get"", ""PB""]]";

            string minzoom = minZoom.HasValue ? $"\"minzoom\": {ZoomToStringWithDot(minZoom)}," : string.Empty;

            return @$"
            {{
                ""id"": ""{layerId}"",
                ""type"": ""symbol"",
                ""source"": ""{sourceId}"", 
                {minzoom}
                ""layout"": {{
                    ""text-field"": [""get"", ""PR""],
                    ""text-justify"": ""auto"",
                    ""text-variable-anchor"": [""bottom""],
                    ""text-radial-offset"": 0.8,
                    ""icon-image"": {iconExpression},
                    ""icon-size"": 0.8,
                    ""icon-allow-overlap"": false,
                    ""icon-text-fit"": ""width"",
                    ""icon-text-fit-padding"": [0, 12, 0, 12],
                    ""icon-offset"": [0, 4.4],
                    ""symbol-sort-key"": [""to-number"",[""get"", ""O""]]
                }}
            }}";
        }

        /// <summary>
        /// minZoomLevel is written as the layer's maxzoom, so the fill shows only below that zoom.
        /// </summary>
        public static string GetPriceBandRegionsLayerStyle(string mapBoxRegionTileSet, string regionIdsFilteredOut, string colorsStyle, double minZoomLevel)
        {
            var regionFilterOutExpression = string.Empty;
            if (!string.IsNullOrWhiteSpace(regionIdsFilteredOut))
            {
                // regionIdsFilteredOut is inserted raw inside brackets, so it must already be
                // comma-separated JSON literals: "12,15" gives [12,15]. Regions matching those ids
                // evaluate to false and are not drawn.
                regionFilterOutExpression = $"\"filter\": [\"match\", [\"get\", \"regionid\"], [{regionIdsFilteredOut}], false, true],";
            }

            // colorsStyle must be value and colour pairs, each ending in a comma, because the
            // transparent default follows it directly: 5,"#f00", gives ["match", ["get",
            // "regionid"],5,"#f00","rgba(0, 0, 0, 0)"], so unmatched regions stay invisible.
            return @$"
            {{
                ""id"": ""{PriceBandRegionsLayer}"",
                ""type"": ""fill"",
                ""source"": ""{CountiesSource}"",
                ""source-layer"": ""{mapBoxRegionTileSet}"",
                {regionFilterOutExpression}
                ""maxzoom"": {ZoomToStringWithDot(minZoomLevel)},
                ""paint"": {{
                        ""fill-color"": [""match"", [""get"", ""regionid""],{colorsStyle}""rgba(0, 0, 0, 0)""],
                        ""fill-opacity"":0.75
                }}
            }}";
        }
    }
}
