/*
 * Hooks into every HTTP request and response that passes through the Toolbelt interceptor.
 * Outgoing requests get a bearer token when one can be obtained, and failed responses are turned
 * into localized snackbar messages. A counter of consecutive failures limits messages to the first
 * failure of each run and backs IsSuccess; any successful response resets it. Routes in a
 * substring list are excluded from both messages and counting. A Forbidden response also shows a
 * message box, signs the user out and reloads the app at its root.
 */
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Services.Interface;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;

using MudBlazor;

using System.Net;

using Toolbelt.Blazor;

namespace ELLEDEX.Client.Shared.Services.Implementation
{
    public class HttpClientInterceptorService : IHttpClientInterceptorService, IDisposable
    {
        private readonly HttpClientInterceptor _httpInterceptor;
        private readonly IAccessTokenProvider _tokenProvider;
        private readonly ISnackbar _snackbar;
        private readonly IStringLocalizer<Global> _L;
        private readonly NavigationManager _navigationManager;
        private readonly IDialogService _dialogService;
        private readonly IAuthorisationService _authorisationService;

        /// <summary>
        /// Matched by substring against the request path, so failures on these routes never show a
        /// message and are not counted.
        /// </summary>
        private ICollection<string> _requestsToHideErrorsFor = new HashSet<string> { "/api/User/SendEmailVerificationCode" };
        /// <summary>
        /// For example, three failed requests in a row count 1, 2, 3 but show only one snackbar. A
        /// success sets the counter back to 0, so the next failure shows a message again.
        /// </summary>
        private int _requestsWithoutSuccess = 0;

        public HttpClientInterceptorService(
            HttpClientInterceptor httpInterceptor,
            IAccessTokenProvider tokenProvider,
            ISnackbar snackbar,
            IStringLocalizer<Global> L,
            NavigationManager navigationManager,
            IDialogService dialogService,
            IAuthorisationService authorisationService)
        {
            _httpInterceptor = httpInterceptor;

            // Subscribing in the constructor ties interception to this instance. Dispose removes
            // both handlers so the interceptor stops calling into a disposed service.
            _httpInterceptor.BeforeSendAsync += InterceptRequest;
            _httpInterceptor.AfterSendAsync += InterceptResponse;

            _tokenProvider = tokenProvider;
            _snackbar = snackbar;
            _L = L;
            _navigationManager = navigationManager;
            _dialogService = dialogService;
            _authorisationService = authorisationService;
        }

        public void Dispose()
        {
            _httpInterceptor.BeforeSendAsync -= InterceptRequest;
            _httpInterceptor.AfterSendAsync -= InterceptResponse;
        }

        public void IgnoreInterceptResponseForSpecifiedRoute(string apiUrl)
        {
            // Entries are compared by substring against the request path, so a short entry hides
            // every route whose path contains it.
            _requestsToHideErrorsFor.Add(apiUrl);
        }

        public bool IsSuccess()
        {
            return _requestsWithoutSuccess == 0;
        }

        private async Task InterceptRequest(object? sender, HttpClientInterceptorEventArgs e)
        {
            var result = await _tokenProvider.RequestAccessToken();
            if (result.TryGetToken(out var token))
            {
                // Without a token the request is sent unchanged, and no error is raised here.
                e.Request.Headers.TryAddWithoutValidation("Authorization", "Bearer " + token.Value);
            }
        }

        private async Task InterceptResponse(object? sender, HttpClientInterceptorEventArgs e)
        {
            // A missing response shows a message every time it happens and leaves the failure
            // counter unchanged.
            if (e.Response == null)
            {
                _snackbar.Add(_L["Api.Error.NoResponse"], Severity.Error);
                return;
            }

            if (e.Response.IsSuccessStatusCode)
            {
                _requestsWithoutSuccess = 0;
                return;
            }

            var requestPath = e.Request.RequestUri?.LocalPath;
            var responseStatusCode = e?.Response?.StatusCode;

            // This check runs after the success branch, so a hidden route that succeeds still
            // resets the counter.
            if (requestPath != null && _requestsToHideErrorsFor.Any(s => requestPath.Contains(s)))
                return;

            _requestsWithoutSuccess++;
            if (_requestsWithoutSuccess == 1)
            {
                if (responseStatusCode.HasValue)
                {
                    switch (responseStatusCode.Value)
                    {
                        case HttpStatusCode.NotFound:
                            _snackbar.Add(_L["API.Error.NotFound"], Severity.Error);
                            break;

                        case HttpStatusCode.Unauthorized:
                            _snackbar.Add(_L["Api.Error.Unauthorized"], Severity.Error);
                            break;

                        case HttpStatusCode.Forbidden:
                            _snackbar.Add(_L["Api.Error.Forbidden"], Severity.Warning);

                            // The message box is awaited before sign-out, so the user sees it
                            // first. The forced reload that follows discards the app's in-memory
                            // state.
                            await _dialogService.ShowMessageBox("Login Failed", _L["Api.Error.Forbidden"].Value, "OK", null, null
                                , new DialogOptions()
                                {
                                    Position = DialogPosition.Center,
                                    CloseOnEscapeKey = true
                                });

                            await _authorisationService.SignOutAsync();

                            _navigationManager.NavigateTo("/", true);
                            break;

                        default:
                            _snackbar.Add(_L["Api.Error.Generic"], Severity.Error);
                            break;
                    }
                }
                else
                    _snackbar.Add(_L["Api.Error.Generic"], Severity.Error);
            }
        }
    }
}
