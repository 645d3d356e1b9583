/*
 * Azure AD B2C client settings from which the tenant id and sign-in authority URLs are derived.
 */
namespace ELLEDEX.Shared.Models.Options;

public class AzureB2CConfiguration
{
    public string? ClientId { get; set; }

    public string[]? Scopes { get; set; }

    public string? TenantName { get; set; }

    public string? SignInPolicy { get; set; }

    public string TenantId => $"{TenantName}.onmicrosoft.com";

    public string AuthorityBase => $"https://{TenantName}.b2clogin.com/tfp/{TenantId}/";

    public string AuthoritySignIn => AuthorityBase + SignInPolicy;

    public string AccountEnvironment => $"{TenantName}.b2clogin.com";
}
