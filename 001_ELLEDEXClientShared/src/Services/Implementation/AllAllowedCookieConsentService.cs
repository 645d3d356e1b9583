/*
 * Implements the cookie consent contract so nothing is asked: consent is reported as not needed,
 * preferences default to allowed, and the dialog request completes at once.
 */
using System;
using System.Threading.Tasks;
using ELLEDEX.Client.Shared.Services.Interface;
using MudBlazor;

namespace ELLEDEX.Client.Shared.Services.Implementation
{
    public class AllAllowedCookieConsentService : ICookieConsentService
    {
        public bool IsConsentNeeded { get; set; }

        public bool IsPreferenceAllowed { get; set; } = true;

        public event EventHandler? ConsentChanged;

        public Task ShowCookieDialog()
        {
            return Task.CompletedTask;
        }
    }
}
