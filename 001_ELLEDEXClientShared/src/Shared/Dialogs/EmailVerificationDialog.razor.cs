/*
 * Drives a dialog that verifies a user's email with a six-digit code. Opening it sends a code to
 * Email, and the resend action sends another. A typed code is first checked locally and only
 * reaches the server if it passes. The server's answer either closes the dialog with that response
 * or shows an alert and keeps the dialog open. All outcomes share one alert, held in three fields
 * that ToggleAlert overwrites together, so only the latest message is visible. Two busy flags are
 * true only while a server call is pending, and the static Show maps the closed dialog to a
 * response.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Extensions;
using ELLEDEX.Shared.Models.Enum;
using ELLEDEX.Shared.Models.ResponsePayload;
using MudBlazor;
using System.Globalization;

namespace ELLEDEX.Client.Shared.Shared.Dialogs
{
    public partial class EmailVerificationDialog : ComponentBase
    {
        [Inject]
        public IMMServerAPI MMServerAPI { get; set; } = null!;

        [Inject]
        public ISnackbar Snackbar { get; set; } = null!;

        [Parameter]
        public string Email { get; set; }

        [CascadingParameter]
        public MudDialogInstance MudDialog { get; set; }

        private MudTextField<string> VerificationCodeInput { get; set; }

        /// <summary>
        /// Alert state read by the markup; every ToggleAlert call replaces all three values, so an
        /// earlier message is never kept alongside a new one.
        /// </summary>
        private string _alertMessage = string.Empty;
        private Severity _alertSeverity;
        private bool _showAlert = false;

        /// <summary>
        /// Busy flags are set just before the server round trip and cleared on both the success and
        /// the exception path, so neither can stay stuck at true.
        /// </summary>
        private bool _processingSendCode = false;
        private bool _processingValidateCode = false;

        /// <summary>
        /// The first code is sent as soon as the dialog opens, so the resend button is only needed
        /// when it fails or expires. A failed send, thrown or not, opens the dialog with an alert.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Sends the current UI culture, the same as the resend path does.
                bool result = await MMServerAPI.SendEmailVerification(Email, CultureInfo.CurrentCulture);
                if (!result)
                {
                    ToggleAlert(
                        true,
                        _L["EmailVerification.Message.SendCodeError"],
                        Severity.Error);
                }
            }
            catch
            {
                ToggleAlert(true, _L["EmailVerification.Message.SendCodeError"], Severity.Error);
            }
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Null arguments fall back to an empty message and Severity.Normal, so ToggleAlert(false)
        /// hides the alert and resets it to defaults.
        /// </summary>
        private void ToggleAlert(bool isVisible, string? message = null, Severity? severity = null)
        {
            _alertMessage = message ?? string.Empty;
            _alertSeverity = severity ?? Severity.Normal;
            _showAlert = isVisible;
        }

        private async Task RequestVerificationCode()
        {
            // A blank address stops the request before the busy flag is set, so no server call is
            // made and the flag stays false.
            if (string.IsNullOrWhiteSpace(Email))
            {
                ToggleAlert(
                    true,
                    _L["EmailVerification.Error.NoEmail"],
                    Severity.Error);

                return;
            }

            _processingSendCode = true;
            try
            {
                bool result = await MMServerAPI.SendEmailVerification(Email, CultureInfo.CurrentCulture);
                // The catch below resets the flag too, so the resend button is enabled again.
                _processingSendCode = false;

                if (result)
                {
                    ToggleAlert(
                        true,
                        _L["EmailVerification.Message.CodeResent"],
                        Severity.Success);
                }
                else
                {
                    ToggleAlert(
                        true,
                        _L["EmailVerification.Message.SendCodeError"],
                        Severity.Error);
                }
            }
            catch
            {
                _processingSendCode = false;
                ToggleAlert(true, _L["EmailVerification.Message.SendCodeError"], Severity.Error);
            }

            // Runs after both a successful and a failed send, though not after the blank-address
            // return, so the user can type at once; it is guarded because the field reference may
            // be unset.
            if (VerificationCodeInput is not null)
            {
                await VerificationCodeInput.FocusAsync();
            }
        }

        private async Task CheckVerificationCodeValid()
        {
            // A missing field or null value becomes an empty string, which then fails the first
            // rule.
            string code = VerificationCodeInput?.Value ?? string.Empty;
            (bool isValid, string validationMessage) codeValidation = code.Validate(
                p => p.IsNotNullOrWhitespace(_L["EmailVerification.Message.MustEnter"]),
                p => p.ContainsOnlyDigits(_L["EmailVerification.Error.CodeOnlyDigits"]),
                p => p.IsEqualToLength(6, _L["EmailVerification.Error.CodeLength", 6]));

            // Input that fails a local rule is shown as a warning and never reaches the server,
            // and the busy flag is not touched.
            if (!codeValidation.isValid)
            {
                ToggleAlert(
                    true,
                    codeValidation.validationMessage,
                    Severity.Warning);

                return;
            }

            _processingValidateCode = true;
            try
            {
                EmailVerificationResponse result = await MMServerAPI.IsEmailVerificationCodeValid(code);
                // As with sending, the catch below resets the flag too, so the user can retry.
                _processingValidateCode = false;

                // Only Verified closes the dialog. Invalid and Expired leave it open with a
                // warning so the user can retype or resend, and any other result shows an error.
                switch (result.Result)
                {
                    case EmailVerificationResultEnum.Verified:
                        // The response becomes the dialog's result data, which Show reads after
                        // the close.
                        MudDialog.Close(result);
                        break;

                    case EmailVerificationResultEnum.Invalid:
                        ToggleAlert(
                            true,
                            _L["EmailVerification.Error.InvalidCode"],
                            Severity.Warning);
                        break;

                    case EmailVerificationResultEnum.Expired:
                        ToggleAlert(
                            true,
                            _L["EmailVerification.Error.Expired"],
                            Severity.Warning);
                        break;

                    default:
                        ToggleAlert(
                            true,
                            _L["EmailVerification.Error.VerificationError"],
                            Severity.Error);
                        break;
                }
            }
            catch
            {
                _processingValidateCode = false;
                ToggleAlert(true, _L["EmailVerification.Error.VerificationError"], Severity.Error);
            }
        }

        /// <summary>
        /// Opens the dialog for the given email and waits for it to close. Closing it without a
        /// valid code is reported as Cancelled, and a close with no response as Invalid, so callers
        /// never see null.
        /// </summary>
        public static async Task<EmailVerificationResponse?> Show(IDialogService dialogService, string email)
        {
            // The key must match the Email parameter property's name for the value to be bound.
            var parameters = new DialogParameters { ["Email"] = email };

            // With backdrop clicks disabled, a click outside the dialog does not dismiss it, so
            // the dialog ends only through its close button or a Close call.
            var options = new DialogOptions
            {
                MaxWidth = MaxWidth.Small,
                FullWidth = true,
                BackdropClick = false,
                FullScreen = false,
                CloseButton = true
            };

            // Result completes only when the dialog closes, so this call waits for the whole
            // verification exchange.
            var dialogResult = await dialogService
                .Show<EmailVerificationDialog>("Email Verification", parameters, options)
                .Result;

            if (dialogResult.Canceled)
            {
                return new EmailVerificationResponse(EmailVerificationResultEnum.Cancelled);
            }

            return dialogResult.Data as EmailVerificationResponse ?? new EmailVerificationResponse(EmailVerificationResultEnum.Invalid);
        }
    }
}
