// Sign-in stand-in for Azure AD B2C (MSAL): in the example host it takes the place of the MAUI
// app's MobileAuthorisationService. LoginAsync signs in the test user from the settings at once,
// with the claims the library reads (elroZaUserId, idp); RequestAccessToken gives that user's
// token while signed in, and asks for a sign-in otherwise.
using ELLEDEX.Client.Shared.Services.Interface;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using System.Security.Claims;

namespace SignIn;

public class SignInStandIn(SignInSettings settings) : AuthenticationStateProvider, IAccessTokenProvider, IAuthorisationService
{
    private static readonly ClaimsPrincipal SignedOut = new(new ClaimsIdentity());

    private ClaimsPrincipal _user = SignedOut;

    public override Task<AuthenticationState> GetAuthenticationStateAsync() =>
        Task.FromResult(new AuthenticationState(_user));

    public Task LoginAsync(CancellationToken cancellationToken = default, string? returnUrl = null)
    {
        _user = new ClaimsPrincipal(new ClaimsIdentity(
        [
            new Claim(ClaimTypes.Name, settings.Name),
            new Claim(ClaimTypes.Email, settings.Email),
            new Claim("elroZaUserId", settings.UserId.ToString()),
            new Claim("idp", "localEmail")
        ], "SignInStandIn"));
        NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
        return Task.CompletedTask;
    }

    public Task SignOutAsync()
    {
        _user = SignedOut;
        NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
        return Task.CompletedTask;
    }

    public ValueTask<AccessTokenResult> RequestAccessToken() => RequestAccessToken(new AccessTokenRequestOptions());

    public ValueTask<AccessTokenResult> RequestAccessToken(AccessTokenRequestOptions options) =>
        ValueTask.FromResult(_user.Identity?.IsAuthenticated == true
            ? new AccessTokenResult(AccessTokenResultStatus.Success,
                new AccessToken { Value = settings.AccessToken, Expires = DateTimeOffset.UtcNow.AddHours(1) }, null, null)
            : new AccessTokenResult(AccessTokenResultStatus.RequiresRedirect, null, null,
                new InteractiveRequestOptions { Interaction = InteractionType.GetToken, ReturnUrl = "/" }));
}
