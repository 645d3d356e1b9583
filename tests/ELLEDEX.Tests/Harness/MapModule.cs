using Blazor.Mapbox;
using Blazor.Mapbox.Models;
using Microsoft.JSInterop;
using System.Text.Json;

namespace ELLEDEX.Tests.Harness;

/// <summary>
/// Blazor.Mapbox's JS module as the tests see it: it records each call, answers the zoom, the
/// centre and queryRenderedFeatures from what the test sets, and fires the listeners the map
/// added.
/// </summary>
public sealed class MapModule : IJSObjectReference
{
    public List<(string Identifier, object?[] Args)> Calls { get; } = [];

    public double Zoom { get; set; } = 12;

    /// <summary>
    /// The features, as GeoJSON text, found in the layers asked for.
    /// </summary>
    public Func<string[], string> Features { get; set; } = _ => "[]";

    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object?[]? args) =>
        InvokeAsync<TValue>(identifier, CancellationToken.None, args);

    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object?[]? args)
    {
        args ??= [];
        Calls.Add((identifier, args));
        object? result = identifier switch
        {
            "getZoom" => Zoom,
            "getCenter" => new LngLat(153.02f, -27.47f),
            "queryRenderedFeatures" => Features((string[])args[3]!),
            _ => null
        };
        return ValueTask.FromResult(result is TValue value ? value : default!);
    }

    /// <summary>
    /// The last data given to the source.
    /// </summary>
    public JsonElement Source(string sourceId) =>
        JsonDocument.Parse((string)Calls.Last(c => c.Identifier == "addJsonSource" && (string)c.Args[1]! == sourceId).Args[2]!).RootElement;

    public void Fire(string eventType, object? payload = null)
    {
        foreach (var call in Calls.Where(c => c.Identifier == "addListener" && (string)c.Args[1]! == eventType).ToList())
        {
            var callback = ((DotNetObjectReference<CallbackAction>)call.Args[2]!).Value;
            if (payload == null)
            {
                callback.InvokeWithoutArgs();
            }
            else
            {
                callback.Invoke(JsonSerializer.Serialize(payload));
            }
        }
    }

    public ValueTask DisposeAsync() => ValueTask.CompletedTask;
}
