/*
 * Backs a contact form: a valid submit sends the bound message through the injected contact
 * service, then either clears the fields or sets an error text, and an invalid submit sets its own
 * error. Editing a field to a non-empty value clears any earlier success flag or error so old
 * feedback disappears.
 */
using System.Net.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models;
using Toolbelt.Blazor;
using MudBlazor;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Services;

namespace ELLEDEX.Client.Shared.Pages;

public partial class ContactUs : ComponentBase
{
    private string error = string.Empty;
    private bool success;

    private ContactUsMsg contactUsMsg = new ContactUsMsg
    {
        FirstName = string.Empty,
        LastName = string.Empty,
        Phone = string.Empty,
        EmailAddress = string.Empty,
        Message = string.Empty
    };

    [CascadingParameter] private MudThemeProvider _themeProvider { get; set; } = default!;

    [Inject] private IContactUsService _contactUsService { get; set; } = default!;
    [Inject] private IStringLocalizer<Global> _L { get; set; } = default!;

    /// <summary>
    /// Declared async void, so the form does not await it; the StateHasChanged call after the await
    /// is what redraws with the send result.
    /// </summary>
    private async void HandleValidSubmit(EditContext context)
    {
        success = await _contactUsService.SendContactUs(contactUsMsg);
        if (!success)
        {
            error = "Your message was not submitted. Please ensure all fields have a valid value.";
        }
        else
        {
            error = string.Empty;
            // Resetting the same instance the form binds to empties the inputs on the next render.
            contactUsMsg.FirstName = string.Empty;
            contactUsMsg.LastName = string.Empty;
            contactUsMsg.EmailAddress = string.Empty;
            contactUsMsg.Phone = string.Empty;
            contactUsMsg.Message = string.Empty;
        }

        StateHasChanged();
    }

    private void HandleInvalidSubmit()
    {
        success = false;
        error = "Please ensure all fields have a valid value.";
        StateHasChanged();
    }

    protected async Task HandleOnChange(string newValue)
    {
        // An empty value keeps existing feedback, so clearing a field leaves an error shown.
        if (newValue == string.Empty)
        {
            return;
        }

        if (success || error != string.Empty)
        {
            success = false;
            error = string.Empty;
        }
    }
}
