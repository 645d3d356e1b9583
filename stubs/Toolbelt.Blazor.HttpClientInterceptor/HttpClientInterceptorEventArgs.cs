// Working replacement for Toolbelt.Blazor.HttpClientInterceptor (not served here): what an
// interceptor event sees of one request; Response is null before sending and when none came.
namespace Toolbelt.Blazor;

public class HttpClientInterceptorEventArgs(HttpRequestMessage request, HttpResponseMessage? response) : EventArgs
{
    public HttpRequestMessage Request { get; } = request;

    public HttpResponseMessage? Response { get; } = response;
}
