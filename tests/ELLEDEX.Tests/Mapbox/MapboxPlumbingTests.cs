using Blazor.Mapbox;
using Blazor.Mapbox.Events;

namespace ELLEDEX.Tests.Mapbox;

public class MapboxPlumbingTests
{
    [Fact]
    public async Task EventLimiter_HandsTheSlotToTheNewestWaiterOnly()
    {
        var limiter = new EventLimiter();

        Assert.True(await limiter.Acquire());
        var older = limiter.Acquire();
        var newer = limiter.Acquire();

        Assert.False(await older);
        Assert.False(newer.IsCompleted);

        limiter.Complete();
        Assert.True(await newer);

        limiter.Complete();
        Assert.True(await limiter.Acquire());
    }

    [Fact]
    public void CallbackAction_ReadsThePayloadIntoTheHandlersType()
    {
        MapMouseEvent? received = null;
        var calls = 0;
        var withArgs = new CallbackAction(null!, MapboxMap.Events.MouseUp, (Action<MapMouseEvent>)(e => received = e), typeof(MapMouseEvent));
        var withoutArgs = new CallbackAction(null!, MapboxMap.Events.MoveEnd, (Action)(() => calls++));

        withArgs.Invoke("""{"lngLat":{"lng":153.02,"lat":-27.47},"point":{"x":10,"y":20}}""");
        withoutArgs.InvokeWithoutArgs();

        Assert.Equal(153.02f, received!.LngLat.Lng);
        Assert.Equal(-27.47f, received.LngLat.Lat);
        Assert.Equal(20, received.Point.Y);
        Assert.Equal(1, calls);
    }
}
