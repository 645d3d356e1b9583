// Renderer stand-in for Telerik UI for Blazor: the chart stand-in needs no services.
namespace Microsoft.Extensions.DependencyInjection;

public static class TelerikServiceCollectionExtensions
{
    public static IServiceCollection AddTelerikBlazor(this IServiceCollection services) => services;
}
