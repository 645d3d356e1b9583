using Blazor.Mapbox.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Text.Json;

namespace Blazor.Mapbox;

/// <summary>
/// A Mapbox GL JS map in a div. Every call goes through the module in wwwroot/mapbox.js, which
/// keeps the map object and hands its events back through <see cref="CallbackAction"/>.
/// </summary>
public class MapboxMap : ComponentBase, IAsyncDisposable
{
    public static class Events
    {
        public const string StyleLoad = "style.load";
        public const string MouseDown = "mousedown";
        public const string MouseUp = "mouseup";
        public const string MoveEnd = "moveend";
        public const string ZoomEnd = "zoomend";
    }

    private readonly string _id = "map-" + Guid.NewGuid().ToString("N");
    private readonly List<IDisposable> _references = [];
    private IJSObjectReference? _module;
    private DotNetObjectReference<MapboxMap>? _selfReference;
    private bool _disposed;

    [Inject]
    private IJSRuntime JS { get; set; } = default!;

    [Parameter]
    public Options Options { get; set; } = new();

    [Parameter]
    public string Width { get; set; } = "100%";

    [Parameter]
    public string Height { get; set; } = "100%";

    [Parameter]
    public string? AccessToken { get; set; }

    [Parameter]
    public EventCallback<EventArgs> OnLoad { get; set; }

    [Parameter]
    public EventCallback<GeoCodeFeature> OnGeoCode { get; set; }

    [Parameter]
    public EventCallback<GeoCodeFeature> OnGeoTracker { get; set; }

    [Parameter]
    public string? Environment { get; set; }

    [Parameter]
    public decimal StartingLat { get; set; }

    [Parameter]
    public decimal StartingLng { get; set; }

    [Parameter]
    public int StartingZoom { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", _id);
        builder.AddAttribute(2, "style", $"width:{Width};height:{Height}");
        builder.CloseElement();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!firstRender)
        {
            return;
        }

        var module = await JS.InvokeAsync<IJSObjectReference>("import", "./_content/Blazor.Mapbox/mapbox.js");
        if (_disposed)
        {
            // The page was left while the module loaded: its div is gone, so no map is made.
            return;
        }

        _module = module;
        _selfReference = DotNetObjectReference.Create(this);
        var center = Options.Center ?? [StartingLng, StartingLat];
        await _module.InvokeVoidAsync("create", _id, _selfReference, AccessToken, new
        {
            style = Options.Style,
            center = center.Select(c => (double)c).ToArray(),
            zoom = Options.Zoom ?? StartingZoom
        });
    }

    [JSInvokable]
    public Task OnLoadCallback() => OnLoad.InvokeAsync(EventArgs.Empty);

    [JSInvokable]
    public Task OnGeoCodeCallback(string feature) =>
        OnGeoCode.InvokeAsync(JsonSerializer.Deserialize<GeoCodeFeature>(feature));

    /// <summary>
    /// The handler takes no parameter, or one that the event's JSON payload is read into
    /// (a MapMouseEvent for the mouse events).
    /// </summary>
    public async Task AddListener(string eventType, Delegate handler)
    {
        var parameters = handler.Method.GetParameters();
        var callback = parameters.Length == 0
            ? new CallbackAction(_module!, eventType, handler)
            : new CallbackAction(_module!, eventType, handler, parameters[0].ParameterType);
        var reference = DotNetObjectReference.Create(callback);
        _references.Add(reference);
        await Invoke("addListener", eventType, reference, parameters.Length > 0);
    }

    public Task AddGeocoder(string containerId) => Invoke("addGeocoder", containerId, AccessToken);

    public Task Resize() => Invoke("resize");

    public Task ResizeWithSiteDetails() => Invoke("resize");

    public Task<double> GetZoom() => Answer(0d, "getZoom");

    public Task<LngLat?> GetCenter() => Answer<LngLat?>(null, "getCenter");

    public Task<T[]> QueryRenderedFeatures<T>(Point point, QueryRenderedFeaturesOptions options) =>
        Query<T>(new[] { point.X, point.Y }, false, options);

    public Task<T[]> QueryRenderedFeatures<T>(LngLat lngLat, QueryRenderedFeaturesOptions options) =>
        Query<T>(new[] { (double)lngLat.Lng, lngLat.Lat }, true, options);

    public Task<T[]> QueryRenderedFeatures<T>(QueryRenderedFeaturesOptions options) =>
        Query<T>(null, false, options);

    public Task WaitForStyleLoaded() => Invoke("waitForStyleLoaded");

    /// <summary>
    /// Adds a GeoJSON source, or replaces the data of the source that already has this id.
    /// </summary>
    public Task AddJsonSource(string sourceId, string geoJson) => Invoke("addJsonSource", sourceId, geoJson);

    public Task AddVectorSource(string sourceId, Source source) => Invoke("addSource", sourceId, source);

    public Task AddLayer(Layer layer) => Invoke("addLayer", JsonSerializer.Serialize(layer), false, null);

    /// <summary>
    /// Adds a layer from its style JSON, in place of a layer with the same id. A beforeId that
    /// names no layer puts the layer on top.
    /// </summary>
    public Task AddLayerString(string layerId, string styleJson, bool enableCursorPointer = false, string? beforeId = null) =>
        Invoke("addLayer", styleJson, enableCursorPointer, beforeId);

    public Task RemoveLayers(string[] layerIds) => Invoke("removeLayers", (object)layerIds);

    public Task RemoveSources(string[] sourceIds) => Invoke("removeSources", (object)sourceIds);

    /// <summary>
    /// options is a JSON object such as "{ 'sdf': true }"; single quotes are read as double.
    /// </summary>
    public Task AddImage(string url, string imageId, string? options = null) =>
        Invoke("addImage", url, imageId, options?.Replace('\'', '"'));

    public Task SetStyle(MapStyle mapStyle, bool darkMode) =>
        Invoke("setStyle", MapStyleHelper.MapStyleToString(mapStyle, darkMode));

    public Task FlyTo(LngLat center, double zoom, int durationMs) =>
        Invoke("flyTo", new[] { (double)center.Lng, center.Lat }, zoom, durationMs);

    private async Task<T[]> Query<T>(double[]? at, bool isLngLat, QueryRenderedFeaturesOptions options)
    {
        var json = await Answer("[]", "queryRenderedFeatures", at, isLngLat, options.Layers);
        return JsonSerializer.Deserialize<T[]>(json) ?? [];
    }

    private async Task Invoke(string identifier, params object?[] args)
    {
        if (_module == null)
        {
            return;
        }

        await _module.InvokeVoidAsync(identifier, [_id, .. args]);
    }

    /// <summary>
    /// Once the map is disposed, a call that answers gives whenDisposed, as a map with nothing to
    /// show would (zoom 0, no centre, no features).
    /// </summary>
    private async Task<T> Answer<T>(T whenDisposed, string identifier, params object?[] args) =>
        _module == null ? whenDisposed : await _module.InvokeAsync<T>(identifier, [_id, .. args]);

    public async ValueTask DisposeAsync()
    {
        _disposed = true;
        try
        {
            if (_module != null)
            {
                var module = _module;
                _module = null;
                await module.InvokeVoidAsync("remove", _id);
                await module.DisposeAsync();
            }
        }
        catch (JSDisconnectedException)
        {
            // The page is gone, and the map with it.
        }

        _selfReference?.Dispose();
        _references.ForEach(r => r.Dispose());
        GC.SuppressFinalize(this);
    }
}
