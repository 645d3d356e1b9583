/*
 * Form state lives in private fields: LoadUser copies the server's user into them, the text fields
 * write edits back through ValueChanged, and the button handlers validate, call IMMServerAPI and
 * report the outcome through one alert. The markup is built by hand in BuildRenderTree, so each
 * element's sequence number is fixed in code. A shared _processing flag disables every button
 * while an update call runs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Client.Shared.Shared.Dialogs;
using ELLEDEX.Shared.Extensions;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.Enum;
using ELLEDEX.Shared.Models.ResponsePayload;
using MudBlazor;
using System.Globalization;

namespace ELLEDEX.Client.Shared.Shared.Profile;

/// <summary>
/// The signed-in user's account: name and e-mail, where a new e-mail is verified with a code sent
/// to it, and a password change confirmed with a code sent to the current e-mail.
/// </summary>
public class ProfileAccount : ComponentBase
{
    /// <summary>
    /// The last copy loaded from the server; UpdateAccount compares the edited fields against it to
    /// tell whether anything changed.
    /// </summary>
    private UserResponse _user = new();
    /// <summary>
    /// Editable copies of the user's name and e-mail, bound to the text fields and reset from _user
    /// by each LoadUser.
    /// </summary>
    private string _firstName = string.Empty;
    private string _lastName = string.Empty;
    private string _email = string.Empty;
    /// <summary>
    /// The password form; these three are cleared only after a successful change, so a failed
    /// attempt keeps them for a retry.
    /// </summary>
    private string _password = string.Empty;
    private string _confirmPassword = string.Empty;
    private string _verificationCode = string.Empty;
    /// <summary>
    /// Read by RenderButton at render time, so while it is true every button is disabled, not only
    /// the one clicked.
    /// </summary>
    private bool _processing;
    /// <summary>
    /// The alert's text, severity and visibility, always set together by ToggleAlert.
    /// </summary>
    private string _alertMessage = string.Empty;
    private Severity _alertSeverity;
    private bool _showAlert;

    [Inject]
    private IStringLocalizer<Global> _L { get; set; } = null!;
    [Inject]
    private IMMServerAPI MMServerAPI { get; set; } = null!;
    [Inject]
    private IDialogService DialogService { get; set; } = null!;

    protected override async Task OnInitializedAsync() => await LoadUser();

    /// <summary>
    /// Overwrites any unsaved edits with the server's values; it also runs after a successful
    /// update so _user matches what was saved.
    /// </summary>
    private async Task LoadUser()
    {
        _user = await MMServerAPI.GetUser();
        _firstName = _user.FirstName;
        _lastName = _user.LastName;
        _email = _user.Email;
    }

    /// <summary>
    /// A null message becomes empty and a null severity becomes Normal, so the close icon can hide
    /// the alert by passing only false.
    /// </summary>
    private void ToggleAlert(bool isVisible, string? message = null, Severity? severity = null)
    {
        _alertMessage = message ?? string.Empty;
        _alertSeverity = severity ?? Severity.Normal;
        _showAlert = isVisible;
    }

    private async Task UpdateAccount()
    {
        // Plain string equality is ordinal, so changing only the letter case of the e-mail counts
        // as a change and goes on to verification.
        if (_firstName == _user.FirstName && _lastName == _user.LastName && _email == _user.Email)
        {
            ToggleAlert(true, _L["Profile.UpdateAccount.NoChanges"], Severity.Info);
            return;
        }

        // The e-mail is validated even when only a name changed, so a stored address that fails
        // these rules blocks a name-only update.
        var (emailValid, emailMessage) = _email.Validate(
            e => e.IsLessThan(256, _L["Profile.UpdateEmail.EmailLength"]),
            e => e.IsValidEmailAddress(_L["Profile.UpdateEmail.EmailValidation"]));
        if (!emailValid)
        {
            ToggleAlert(true, emailMessage, Severity.Warning);
            return;
        }

        // A new e-mail counts only once the code sent to it has been entered.
        if (_email != _user.Email)
        {
            // Any outcome other than Verified, including a dialog closed with no result, leaves
            // without saving and without an alert.
            var verification = await EmailVerificationDialog.Show(DialogService, _email);
            if (verification?.Result != EmailVerificationResultEnum.Verified)
            {
                return;
            }
        }

        // Blazor renders when the handler first awaits, so the buttons show disabled during the
        // call and enabled again after it.
        _processing = true;
        var result = await MMServerAPI.UpdateUserProfile(new ProfileAccountEditPayload
        {
            FirstName = _firstName,
            LastName = _lastName,
            Email = _email
        });
        _processing = false;

        switch (result)
        {
            case UpdateProfileResultEnum.Success:
                // Reloading makes _user equal the saved values, so pressing update again with no
                // edits gives the NoChanges message.
                await LoadUser();
                ToggleAlert(true, _L["Profile.UpdateAccount.Success"], Severity.Success);
                break;
            case UpdateProfileResultEnum.EmailAlreadyExists:
                ToggleAlert(true, _L["Profile.UpdateAccount.EmailAlreadyExists"], Severity.Warning);
                break;
            default:
                ToggleAlert(true, _L["Profile.UpdateAccount.Error"], Severity.Error);
                break;
        }
    }

    private async Task SendPasswordCode()
    {
        // The code goes to the stored e-mail in _user, not to an unsaved edit in _email, and in
        // the current UI culture.
        var sent = await MMServerAPI.SendEmailVerification(_user.Email, CultureInfo.CurrentCulture);
        ToggleAlert(true,
            sent ? _L["EmailVerification.Message.CodeResent"] : _L["EmailVerification.Message.SendCodeError"],
            sent ? Severity.Success : Severity.Error);
    }

    private async Task UpdatePassword()
    {
        // Rules: not blank; 6 to 100 characters with a lower case letter, an upper case letter, a
        // digit and a non-alphanumeric character; equal to the confirmation; and a code of exactly
        // six characters. For example "Abc12!" passes the second rule, while "Passw0rd" fails it
        // for lack of a symbol.
        var (passwordValid, passwordMessage) = _password.Validate(
            p => p.IsNotNullOrWhitespace(_L["Profile.UpdatePassword.NoPassword"]),
            p => (p.Length is >= 6 and <= 100 && p.Any(char.IsLower) && p.Any(char.IsUpper) && p.Any(char.IsDigit)
                  && p.Any(c => !char.IsLetterOrDigit(c)), _L["Profile.UpdatePassword.PasswordLength"]),
            p => p.IsEqualToString(_confirmPassword, _L["Profile.UpdatePassword.MustMatch"]),
            p => _verificationCode.IsEqualToLength(6, _L["EmailVerification.Message.MustEnter"]));
        if (!passwordValid)
        {
            ToggleAlert(true, passwordMessage, Severity.Warning);
            return;
        }

        _processing = true;
        var updated = await MMServerAPI.UpdatePassword(_password, _verificationCode);
        _processing = false;
        if (updated)
        {
            // Clearing only on success leaves the inputs in place after a failure so the user can
            // correct the code and retry.
            _password = _confirmPassword = _verificationCode = string.Empty;
        }

        ToggleAlert(true,
            updated ? _L["Profile.UpdatePassword.Success"] : _L["Profile.UpdatePassword.Error"],
            updated ? Severity.Success : Severity.Error);
    }

    /// <summary>
    /// The whole card sits in a grid item that spans the full row on small screens and half the row
    /// from medium up.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddAttribute(1, "sm", 12);
        builder.AddAttribute(2, "md", 6);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderPaper);
        builder.CloseComponent();
    }

    private void RenderPaper(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddAttribute(1, "Elevation", 3);
        builder.AddAttribute(2, "Class", "mud-height-full pa-4");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderAccount);
        builder.CloseComponent();
    }

    /// <summary>
    /// Each field or button takes a base sequence in steps of ten and uses base+1 to base+6 for its
    /// attributes, so the numbers never collide and stay the same for each position, as Blazor's
    /// diffing needs.
    /// </summary>
    private void RenderAccount(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddAttribute(1, "Typo", Typo.h6);
        // The heading and the field and button labels are fixed English text, not looked up
        // through _L as the alert messages are.
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(0, "<b>Account settings</b>")));
        builder.CloseComponent();

        RenderTextField(builder, 10, "First name", _firstName, value => _firstName = value);
        RenderTextField(builder, 20, "Last name", _lastName, value => _lastName = value);
        RenderTextField(builder, 30, "Email", _email, value => _email = value);
        RenderButton(builder, 40, "Update account", UpdateAccount);

        builder.OpenComponent<MudDivider>(50);
        builder.AddAttribute(51, "Class", "my-4");
        builder.CloseComponent();

        RenderTextField(builder, 60, "New password", _password, value => _password = value, InputType.Password);
        RenderTextField(builder, 70, "Confirm password", _confirmPassword, value => _confirmPassword = value, InputType.Password);
        RenderTextField(builder, 80, "Verification code", _verificationCode, value => _verificationCode = value);
        RenderButton(builder, 90, "Send code", SendPasswordCode);
        RenderButton(builder, 100, "Change password", UpdatePassword);

        // The alert exists in the tree only while shown; its close icon hides it again through
        // ToggleAlert(false).
        if (_showAlert)
        {
            builder.OpenComponent<MudAlert>(110);
            builder.AddAttribute(111, "Class", "my-3");
            builder.AddAttribute(112, "Severity", _alertSeverity);
            builder.AddAttribute(113, "ShowCloseIcon", true);
            builder.AddAttribute(114, "CloseIconClicked", EventCallback.Factory.Create<MudAlert>(this, () => ToggleAlert(false)));
            builder.AddAttribute(115, "ChildContent", (RenderFragment)(text => text.AddContent(0, _alertMessage)));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Value is passed one way and ValueChanged writes the field through setValue; the callback is
    /// created on this component, so it re-renders after each edit.
    /// </summary>
    private void RenderTextField(RenderTreeBuilder builder, int sequence, string label, string value, Action<string> setValue, InputType inputType = InputType.Text)
    {
        builder.OpenComponent<MudTextField<string>>(sequence);
        builder.AddAttribute(sequence + 1, "Label", label);
        builder.AddAttribute(sequence + 2, "Variant", Variant.Outlined);
        builder.AddAttribute(sequence + 3, "Margin", Margin.Dense);
        builder.AddAttribute(sequence + 4, "InputType", inputType);
        builder.AddAttribute(sequence + 5, "Value", value);
        builder.AddAttribute(sequence + 6, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.CloseComponent();
    }

    /// <summary>
    /// onClick is wrapped as a mouse-event callback on this component, so the component re-renders
    /// when the handler's task completes.
    /// </summary>
    private void RenderButton(RenderTreeBuilder builder, int sequence, string text, Func<Task> onClick)
    {
        builder.OpenComponent<MudButton>(sequence);
        builder.AddAttribute(sequence + 1, "Class", "mt-3 mr-2");
        builder.AddAttribute(sequence + 2, "Variant", Variant.Filled);
        builder.AddAttribute(sequence + 3, "Color", Color.Primary);
        builder.AddAttribute(sequence + 4, "Disabled", _processing);
        builder.AddAttribute(sequence + 5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.AddAttribute(sequence + 6, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
    }
}
