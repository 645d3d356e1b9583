/*
 * Tests the map library's plumbing without a browser. It covers EventLimiter passing its slot
 * between waiters, and CallbackAction reading JSON into a handler's argument type. It also covers
 * a MapboxMap disposed before its script module finishes importing. PendingImport replaces
 * IJSRuntime so that every interop call waits on one TaskCompletionSource, which the test
 * completes when it chooses.
 */
using Blazor.Mapbox;
using Blazor.Mapbox.Events;
using Blazor.Mapbox.Models;
using Bunit;
using ELLEDEX.Tests.Harness;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace ELLEDEX.Tests.Mapbox;

public class MapboxPlumbingTests
{
    [Fact]
    public async Task EventLimiter_HandsTheSlotToTheNewestWaiterOnly()
    {
        var limiter = new EventLimiter();

        Assert.True(await limiter.Acquire());
        // While the slot is held, a newer Acquire displaces an older one: the older waiter gets
        // false at once and only the newest stays pending.
        var older = limiter.Acquire();
        var newer = limiter.Acquire();

        Assert.False(await older);
        Assert.False(newer.IsCompleted);

        limiter.Complete();
        Assert.True(await newer);

        // Completing with no waiter frees the slot, so the next Acquire succeeds at once.
        limiter.Complete();
        Assert.True(await limiter.Acquire());
    }

    [Fact]
    public void CallbackAction_ReadsThePayloadIntoTheHandlersType()
    {
        MapMouseEvent? received = null;
        var calls = 0;
        // No map is passed; the handler type given tells Invoke what type to read the payload
        // into.
        var withArgs = new CallbackAction(null!, MapboxMap.Events.MouseUp, (Action<MapMouseEvent>)(e => received = e), typeof(MapMouseEvent));
        var withoutArgs = new CallbackAction(null!, MapboxMap.Events.MoveEnd, (Action)(() => calls++));

        withArgs.Invoke("""{"lngLat":{"lng":153.02,"lat":-27.47},"point":{"x":10,"y":20}}""");
        withoutArgs.InvokeWithoutArgs();

        // The floats parsed from the JSON must equal the same literals written as floats.
        Assert.Equal(153.02f, received!.LngLat.Lng);
        Assert.Equal(-27.47f, received.LngLat.Lat);
        Assert.Equal(20, received.Point.Y);
        Assert.Equal(1, calls);
    }

    [Fact]
    public async Task MapboxMap_LeftWhileItsModuleLoads_MakesNoMapAndAnswersAsAnEmptyMap()
    {
        await using var context = new BunitContext();
        var import = new PendingImport();
        context.Services.AddSingleton<IJSRuntime>(import);
        var map = context.Render<MapboxMap>();
        var module = new MapModule();

        // The map is disposed before the import answers, then the import is completed. The empty
        // InvokeAsync lets any continuation of the import run before the checks.
        await map.InvokeAsync(map.Instance.DisposeAsync().AsTask);
        import.Module.SetResult(module);
        await map.InvokeAsync(() => { });

        // The module must never be asked to create a map, and the queries must answer with empty
        // defaults.
        Assert.DoesNotContain(module.Calls, c => c.Identifier == "create");
        Assert.Equal(0, await map.Instance.GetZoom());
        Assert.Null(await map.Instance.GetCenter());
        Assert.Empty(await map.Instance.QueryRenderedFeatures<object>(new LngLat(153.02f, -27.47f), new QueryRenderedFeaturesOptions()));
    }

    /// <summary>
    /// A page whose import of the map's module has not answered yet.
    /// </summary>
    private sealed class PendingImport : IJSRuntime
    {
        public TaskCompletionSource<IJSObjectReference> Module { get; } = new();

        /// <summary>
        /// Every call returns the same pending module task; the cast succeeds only when TValue is
        /// IJSObjectReference.
        /// </summary>
        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object?[]? args) => new((Task<TValue>)(object)Module.Task);

        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object?[]? args) =>
            InvokeAsync<TValue>(identifier, args);
    }
}
