/*
 * Lets JavaScript call back into .NET: each instance wraps a delegate and exposes two JS-invokable
 * entry points. Invoke deserializes the JSON argument string into the stored type and passes it as
 * the delegate's single argument; InvokeWithoutArgs calls it with none.
 */
using Microsoft.JSInterop;
using System.Text.Json;

namespace Blazor.Mapbox;

public class CallbackAction(
    IJSObjectReference runtime,
    string eventType,
    Delegate @delegate,
    Type type)
{
    private readonly IJSObjectReference _runtime = runtime;
    private readonly string _eventType = eventType;
    private readonly Delegate _delegate = @delegate;
    private readonly Type _type = type;

    public CallbackAction(
        IJSObjectReference runtime,
        string eventType,
        Delegate @delegate) : this(runtime, eventType, @delegate, type: null)
    { }

    public Task Remove()
    {
        return Task.CompletedTask;
    }

    [JSInvokable]
    public void Invoke(string args)
    {
        // The type given at construction decides the object the delegate receives, so it must
        // match the delegate's parameter type or DynamicInvoke will fail.
        object e = JsonSerializer.Deserialize(args, _type);
        _delegate.DynamicInvoke(new object[] { e });
    }

    [JSInvokable]
    public void InvokeWithoutArgs()
    {
        _delegate.DynamicInvoke([]);
    }
}
