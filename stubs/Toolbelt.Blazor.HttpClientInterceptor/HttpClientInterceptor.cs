// Working replacement for Toolbelt.Blazor.HttpClientInterceptor (not served here): raises
// BeforeSendAsync and AfterSendAsync around each request of the clients that enable it.
namespace Toolbelt.Blazor;

public delegate Task HttpClientInterceptorEventHandler(object? sender, HttpClientInterceptorEventArgs e);

public class HttpClientInterceptor
{
    public event HttpClientInterceptorEventHandler? BeforeSendAsync;

    public event HttpClientInterceptorEventHandler? AfterSendAsync;

    internal Task RaiseBeforeSendAsync(HttpClientInterceptorEventArgs e) => Raise(BeforeSendAsync, e);

    internal Task RaiseAfterSendAsync(HttpClientInterceptorEventArgs e) => Raise(AfterSendAsync, e);

    private async Task Raise(HttpClientInterceptorEventHandler? handlers, HttpClientInterceptorEventArgs e)
    {
        foreach (var handler in handlers?.GetInvocationList().Cast<HttpClientInterceptorEventHandler>() ?? [])
        {
            await handler(this, e);
        }
    }
}
