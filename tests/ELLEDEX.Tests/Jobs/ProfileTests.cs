/*
 * Tests profile and account flows against the harness server. It covers changing the e-mail
 * address with a verification code; wrong, expired and already-used address errors; the
 * verification dialog once the server is gone; deleting a user's data; and the contact-us service.
 * Codes are read back from app.ServerLog by LastCode, so a test must send a code before reading
 * it. Each send appends a newer line, which LastCode then returns.
 */
using Bunit;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Client.Shared.Shared.Dialogs;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.Enum;
using ELLEDEX.Tests.Harness;
using Microsoft.Extensions.Localization;
using MudBlazor;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ELLEDEX.Tests.Jobs;

public class ProfileTests
{
    /// <summary>
    /// Takes the most recent log line starting with "Verification code" and returns its final six
    /// digits. Last throws if no such line has been logged yet.
    /// </summary>
    private static string LastCode(App app) =>
        Regex.Match(app.ServerLog.Last(l => l.StartsWith("Verification code")), @"\d{6}$").Value;

    [Fact]
    public async Task EmailChange_TakesTheCodeSentToTheNewAddress()
    {
        await using var app = new App();
        await app.SignInAsync();
        var server = app.Get<IMMServerAPI>();
        var edit = new ProfileAccountEditPayload { FirstName = "Tess", LastName = "User", Email = "tess@example.com" };

        // The first update to a new address fails with EmailInvalidCode because no code has been
        // verified. Sending and verifying a code lets the same payload succeed.
        Assert.Equal(UpdateProfileResultEnum.EmailInvalidCode, await server.UpdateUserProfile(edit));
        Assert.True(await server.SendEmailVerification(edit.Email, CultureInfo.InvariantCulture));
        Assert.Equal(EmailVerificationResultEnum.Verified, (await server.IsEmailVerificationCodeValid(LastCode(app))).Result);
        Assert.Equal(UpdateProfileResultEnum.Success, await server.UpdateUserProfile(edit));

        var user = await server.GetUser();
        Assert.Equal(("Tess", "tess@example.com"), (user.FirstName, user.Email));
    }

    [Fact]
    public async Task ProfileErrors_WrongCodeTakenEmailAndUnconfirmedPassword()
    {
        await using var app = new App();
        await app.SignInAsync();
        var server = app.Get<IMMServerAPI>();

        await server.SendEmailVerification("test.user@example.com", CultureInfo.InvariantCulture);
        var code = LastCode(app);
        // Any six digits other than the real code, so the wrong code can never equal it.
        var wrong = code == "000000" ? "000001" : "000000";
        Assert.Equal(EmailVerificationResultEnum.Invalid, (await server.IsEmailVerificationCodeValid(wrong)).Result);
        // UpdatePassword also takes the code, so the wrong one is refused and the real one
        // accepted.
        Assert.False(await server.UpdatePassword("New#Pass1", wrong));
        Assert.True(await server.UpdatePassword("New#Pass1", code));

        var taken = new ProfileAccountEditPayload { FirstName = "Test", LastName = "User", Email = "second.tester@example.com" };
        // The address already belongs to another harness user.
        Assert.Equal(UpdateProfileResultEnum.EmailAlreadyExists, await server.UpdateUserProfile(taken));

        // A zero lifetime makes the next code expired as soon as it is issued.
        app.State.CodeLifetime = TimeSpan.Zero;
        await server.SendEmailVerification("late@example.com", CultureInfo.InvariantCulture);
        Assert.Equal(EmailVerificationResultEnum.Expired, (await server.IsEmailVerificationCodeValid(LastCode(app))).Result);

        // A refused update is an error, not a wrong code.
        await app.Get<IAuthorisationService>().SignOutAsync();
        Assert.NotEqual(UpdateProfileResultEnum.EmailInvalidCode, await server.UpdateUserProfile(taken));
    }

    [Fact]
    public async Task EmailVerificationDialog_SaysWhenTheServerCannotBeReachedAndLetsTheUserRetry()
    {
        await using var app = new App();
        await app.SignInAsync();
        var L = app.Get<IStringLocalizer<Global>>();
        // Dialogs render inside a MudDialogProvider, so it is rendered first and its markup
        // searched.
        var dialogs = app.Context.Render<MudDialogProvider>();
        // The server answers once, then goes away.
        await app.Get<IMMServerAPI>().GetUser();
        await app.Server.DisposeAsync();
        // Show is not awaited because it completes only when the dialog closes; the test drives
        // the dialog through the provider instead.
        _ = dialogs.InvokeAsync(() => EmailVerificationDialog.Show(app.Get<IDialogService>(), "tess@example.com"));
        dialogs.WaitForAssertion(() => Assert.Contains(L["EmailVerification.ResendCode"], dialogs.Markup), TimeSpan.FromSeconds(10));
        // A finder rather than stored elements, since each click re-renders the dialog.
        var button = (string text) => dialogs.FindAll("button").First(b => b.TextContent.Contains(L[text]));

        button("EmailVerification.ResendCode").Click();
        // The button becoming enabled again marks the end of the failed send, after which the send
        // error must be visible.
        dialogs.WaitForAssertion(() => Assert.False(dialogs.FindAll("button").Single(b => b.TextContent.Contains(L["EmailVerification.ResendCode"])).HasAttribute("disabled")));
        Assert.Contains(L["EmailVerification.Message.SendCodeError"], dialogs.Markup);

        // Any six digits will do: with the server gone, verifying must show the verification error
        // and leave the button usable.
        dialogs.Find("input").Change("123456");
        button("EmailVerification.Verify").Click();
        dialogs.WaitForAssertion(() => Assert.Contains(L["EmailVerification.Error.VerificationError"], dialogs.Markup));
        Assert.False(button("EmailVerification.Verify").HasAttribute("disabled"));
    }

    [Fact]
    public async Task DeleteData_RemovesTheUsersPrices()
    {
        await using var app = new App();
        await app.SignInAsync();
        var server = app.Get<IMMServerAPI>();
        // The price before the upload, kept to compare with after the deletion.
        var before = app.State.PriceOf(101, 2)!.Value.Point.Price;
        var payload = new ELLEDEX.Shared.Models.PriceEntry.PriceEntryPayload { SurveyEntityId = 101 };
        // The entered price is 50 below the current one, so a surviving entry would change the
        // price the harness reports.
        payload.FuelPrices.Add(new() { FuelId = 2, EnteredPrice = before - 50 });
        await server.UploadPriceEntry(payload);

        Assert.True(await server.DeleteData());

        // After DeleteData the site's price must be back to its value before the upload.
        Assert.Equal(before, app.State.PriceOf(101, 2)!.Value.Point.Price);
    }

    [Fact]
    public async Task ContactUs_SendsACompleteMessageOnly()
    {
        await using var app = new App();
        var contact = app.Get<IContactUsService>();
        var message = new ContactUsMsg { FirstName = "A", LastName = "B", Phone = "0400000000", EmailAddress = "a@b.com", Message = "Hi" };

        Assert.True(await contact.SendContactUs(message));
        // A message of only whitespace is refused, leaving just the first message stored.
        message.Message = " ";
        Assert.False(await contact.SendContactUs(message));
        Assert.Single(app.State.ContactMessages);
    }
}
