using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models.Options;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Identity.Client;
using System.Security.Claims;

namespace ElroZaApp.Services
{
    /// <summary>
    /// Sign-in with Azure AD B2C through MSAL. One instance serves the whole app: it holds the
    /// signed-in user, gives their access token to the HTTP interceptor, and tells Blazor when the
    /// user changes.
    /// </summary>
    public class MobileAuthorisationService : AuthenticationStateProvider, IAccessTokenProvider, IAuthorisationService
    {
        private static readonly ClaimsPrincipal SignedOut = new(new ClaimsIdentity());

        private readonly AzureB2CConfiguration _configuration;
        private readonly IPublicClientApplication _client;
        private AuthenticationResult? _result;

        public MobileAuthorisationService(AzureB2CConfiguration configuration)
        {
            _configuration = configuration;
            _client = PublicClientApplicationBuilder.Create(configuration.ClientId)
                .WithB2CAuthority(configuration.AuthoritySignIn)
                .WithRedirectUri($"msal{configuration.ClientId}://auth")
                .WithParentActivityOrWindow(() => Platform.CurrentActivity)
                .Build();
        }

        private string[] Scopes => _configuration.Scopes ?? [];

        /// <summary>
        /// At start the account that MSAL's cache still holds is signed in silently, so Blazor sees
        /// the user whose token the API calls carry.
        /// </summary>
        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            _result ??= await AcquireSilentAsync(CancellationToken.None);
            return new AuthenticationState(User(_result));
        }

        /// <summary>
        /// Tells Blazor the user that <see cref="_result"/> now holds, without another silent sign-in.
        /// </summary>
        private void NotifyUserChanged() =>
            NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(User(_result))));

        /// <summary>
        /// Completes once the user has signed in, or with the user still signed out when they
        /// cancel the sign-in page; that page shows only when no account can be signed in silently.
        /// </summary>
        public async Task LoginAsync(CancellationToken cancellationToken = default, string? returnUrl = null)
        {
            try
            {
                _result = await AcquireSilentAsync(cancellationToken)
                    ?? await _client.AcquireTokenInteractive(Scopes).ExecuteAsync(cancellationToken);
            }
            catch (MsalClientException e) when (e.ErrorCode == MsalError.AuthenticationCanceledError)
            {
                return;
            }

            NotifyUserChanged();
        }

        public async Task SignOutAsync()
        {
            foreach (var account in await _client.GetAccountsAsync())
            {
                await _client.RemoveAsync(account);
            }

            _result = null;
            NotifyUserChanged();
        }

        public ValueTask<AccessTokenResult> RequestAccessToken() => RequestAccessToken(new AccessTokenRequestOptions());

        /// <summary>
        /// Never throws: without a signed-in user the result asks for a sign-in instead. Blazor is
        /// told when the silent sign-in changes the user.
        /// </summary>
        public async ValueTask<AccessTokenResult> RequestAccessToken(AccessTokenRequestOptions options)
        {
            if (_result == null || _result.ExpiresOn <= DateTimeOffset.UtcNow.AddMinutes(1))
            {
                var previousUser = _result?.UniqueId;
                _result = await AcquireSilentAsync(CancellationToken.None);
                if (_result?.UniqueId != previousUser)
                {
                    NotifyUserChanged();
                }
            }

            return _result != null
                ? new AccessTokenResult(AccessTokenResultStatus.Success,
                    new AccessToken { Value = _result.AccessToken, Expires = _result.ExpiresOn, GrantedScopes = _result.Scopes.ToArray() }, null, null)
                : new AccessTokenResult(AccessTokenResultStatus.RequiresRedirect, null, null,
                    new InteractiveRequestOptions { Interaction = InteractionType.GetToken, ReturnUrl = "/" });
        }

        private async Task<AuthenticationResult?> AcquireSilentAsync(CancellationToken cancellationToken)
        {
            var account = (await _client.GetAccountsAsync(_configuration.SignInPolicy)).FirstOrDefault();
            if (account == null)
            {
                return null;
            }

            try
            {
                return await _client.AcquireTokenSilent(Scopes, account).ExecuteAsync(cancellationToken);
            }
            catch (MsalUiRequiredException)
            {
                return null;
            }
        }

        /// <summary>
        /// The claims of the B2C id token; a local account's token carries no "idp", so the
        /// local e-mail provider is named for it.
        /// </summary>
        private static ClaimsPrincipal User(AuthenticationResult? result)
        {
            if (result?.ClaimsPrincipal == null)
            {
                return SignedOut;
            }

            var claims = result.ClaimsPrincipal.Claims.ToList();
            if (!claims.Any(c => c.Type == "idp"))
            {
                claims.Add(new Claim("idp", "localEmail"));
            }

            return new ClaimsPrincipal(new ClaimsIdentity(claims, "AzureAdB2C"));
        }
    }
}
