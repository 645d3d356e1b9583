/*
 * Tenant and application credentials for Microsoft Graph, plus the B2C extensions app id.
 */
namespace ELLEDEX.Shared.Models.Options;

public class GraphConfiguration
{
    public string TenantId { get; set; }

    public string Tenant { get; set; }

    public string ApplicationId { get; set; }

    public string ApplicationSecret { get; set; }

    public string B2CExtensionsAppId { get; set; }
}
