using ELLEDEX.Client.Shared.Services.Implementation;
using ELLEDEX.Shared.Models;
using Microsoft.JSInterop;
using MudBlazor.Services;
using System.Text.Json;

namespace ELLEDEX.Tests.Harness;

/// <summary>
/// The page's JS as the tests need it: local storage kept in memory, the map's module, the
/// device's position, and every other call answered with its default (as bunit's loose mode does).
/// </summary>
public sealed class BrowserStorage : IJSRuntime
{
    public Dictionary<string, string> Items { get; } = [];

    public MapModule Map { get; } = new();

    /// <summary>
    /// The position the browser gives; without one, asking for it fails.
    /// </summary>
    public GeolocationCoordinates? Position { get; set; }

    /// <summary>
    /// The window's width as MudBlazor reads it; without one, no breakpoint is known.
    /// </summary>
    public int? WindowWidth { get; set; }

    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object?[]? args) =>
        InvokeAsync<TValue>(identifier, CancellationToken.None, args);

    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object?[]? args)
    {
        object? result = identifier switch
        {
            "localStorage.getItem" => Items.GetValueOrDefault((string)args![0]!),
            "localStorage.hasOwnProperty" => Items.ContainsKey((string)args![0]!),
            "localStorage.setItem" => Items[(string)args![0]!] = args[1] as string ?? JsonSerializer.Serialize(args[1]),
            "localStorage.removeItem" => Items.Remove((string)args![0]!),
            "import" => Map,
            "getGeolocationCoordinates" => Locate(args!),
            "mudResizeListener.getBrowserWindowSize" when WindowWidth != null => new BrowserWindowSize { Width = WindowWidth.Value, Height = 900 },
            _ => null
        };
        return ValueTask.FromResult(result is TValue value ? value : default!);
    }

    private object? Locate(object?[] args)
    {
        if (Position == null)
        {
            throw new JSException("User denied Geolocation");
        }

        ((DotNetObjectReference<GeolocationService>)args[0]!).Value.GetPositionCallback((string)args[1]!, Position);
        return null;
    }
}
