// Working replacement for Toolbelt.Blazor.HttpClientInterceptor (not served here): registration.
// One interceptor serves the app, as in the single-user MAUI app that hosts the library.
using Microsoft.Extensions.DependencyInjection;

namespace Toolbelt.Blazor.Extensions.DependencyInjection;

public static class HttpClientInterceptorExtensions
{
    public static IServiceCollection AddHttpClientInterceptor(this IServiceCollection services) =>
        services.AddSingleton<HttpClientInterceptor>();

    /// <summary>
    /// Raises the interceptor's events around each request of this client.
    /// </summary>
    public static IHttpClientBuilder EnableIntercept(this IHttpClientBuilder builder) =>
        builder.AddHttpMessageHandler(sp => new HttpClientInterceptorHandler(sp.GetRequiredService<HttpClientInterceptor>()));
}
