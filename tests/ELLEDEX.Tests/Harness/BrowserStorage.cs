using Microsoft.JSInterop;
using System.Text.Json;

namespace ELLEDEX.Tests.Harness;

/// <summary>
/// The page's JS as the tests need it: local storage kept in memory, the map's module, and every
/// other call answered with its default (as bunit's loose mode does).
/// </summary>
public sealed class BrowserStorage : IJSRuntime
{
    public Dictionary<string, string> Items { get; } = [];

    public MapModule Map { get; } = new();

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
            _ => null
        };
        return ValueTask.FromResult(result is TValue value ? value : default!);
    }
}
