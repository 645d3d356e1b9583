/*
 * Startup settings naming the app, environment, key vault and configuration refresh interval.
 */
namespace ELLEDEX.Shared.Models.Options;

public class AppConfiguration
{
    public string? AppName { get; set; }

    public string? Environment { get; set; }

    public string? KeyVaultName { get; set; }

    public string? AppConfigurationEndpointKey { get; set; }

    /// <summary>
    /// Built from KeyVaultName on each read, so that name must be set for a usable URL.
    /// </summary>
    public string? KeyVaultUrl => $"https://{KeyVaultName}.vault.azure.net/";

    /// <summary>
    /// Defaults to TimeSpan.MaxValue when not configured.
    /// </summary>
    public TimeSpan RefreshInterval { get; set; } = TimeSpan.MaxValue;
}
