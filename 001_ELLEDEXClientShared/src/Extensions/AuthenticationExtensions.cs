/*
 * Reads the user's only "idp" claim and converts its value to the identity provider enum; Single
 * throws unless exactly one such claim exists.
 */
using ELLEDEX.Shared.Models.Enum;
using System.Security.Claims;

namespace ELLEDEX.Client.Shared.Extensions;

public static class AuthenticationExtensions
{
    public static IdentityProviderEnum GetIdentityProvider(this ClaimsPrincipal user)
    {
        return IdentityProviderHelpers.ConvertStringToIdentityProvider(
            user.Claims.Single(c => c.Type == "idp").Value
        );
    }
}
