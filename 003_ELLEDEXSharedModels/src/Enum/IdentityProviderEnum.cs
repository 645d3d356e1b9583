/*
 * Converts sign-in identity providers between the enum and their string identifiers, and tells
 * whether a provider is social. For each defined member the two conversions reverse each other,
 * and both throw ArgumentOutOfRangeException on any other input.
 */
namespace ELLEDEX.Shared.Models.Enum;

public enum IdentityProviderEnum
{
    LocalEmail,
    Facebook,
    Google,
    Apple,
    Twitter
}

public static class IdentityProviderHelpers
{
    /// <summary>
    /// All members except LocalEmail; IsSocialIdentityProvider searches this array.
    /// </summary>
    private static IdentityProviderEnum[] _socialIdentityProviders = new IdentityProviderEnum[]
    {
        IdentityProviderEnum.Facebook,
        IdentityProviderEnum.Google,
        IdentityProviderEnum.Apple,
        IdentityProviderEnum.Twitter
    };

    public static IdentityProviderEnum ConvertStringToIdentityProvider(string identityProvider)
    {
        // Matching is exact and case-sensitive, so "Google.com" or null falls to the throwing arm.
        return identityProvider switch
        {
            "localEmail" => IdentityProviderEnum.LocalEmail,
            "facebook.com" => IdentityProviderEnum.Facebook,
            "google.com" => IdentityProviderEnum.Google,
            "https://appleid.apple.com" => IdentityProviderEnum.Apple,
            "twitter.com" => IdentityProviderEnum.Twitter,
            _ => throw new ArgumentOutOfRangeException(nameof(identityProvider), $"Not expected identity provider value: {identityProvider}")
        };
    }

    /// <summary>
    /// The throwing arm is reached only by a value cast from an undefined number.
    /// </summary>
    public static string ConvertIdentityProviderToString(this IdentityProviderEnum identityProvider) =>
        identityProvider switch
        {
            IdentityProviderEnum.LocalEmail => "localEmail",
            IdentityProviderEnum.Facebook => "facebook.com",
            IdentityProviderEnum.Google => "google.com",
            IdentityProviderEnum.Apple => "https://appleid.apple.com",
            IdentityProviderEnum.Twitter => "twitter.com",
            _ => throw new ArgumentOutOfRangeException(nameof(identityProvider), $"Not expected identity provider value: {identityProvider}")
        };

    /// <summary>
    /// LocalEmail, or any undefined value, gives false.
    /// </summary>
    public static bool IsSocialIdentityProvider(IdentityProviderEnum identityProvider) =>
        _socialIdentityProviders.Contains(identityProvider);
}
