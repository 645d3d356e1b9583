/*
 * Renders a page where a signed-in user can delete their account data, while a signed-out visitor
 * is offered a login button instead. The markup is built by hand with a RenderTreeBuilder:
 * BuildRenderTree lays out the title, a grid, a confirmation message box and a full-screen
 * overlay, and helper methods supply the fragments, with AuthorizeView choosing between the login
 * prompt and the delete section. Clicking delete opens the captured message box; after
 * confirmation the overlay shows, the server deletes the data and a snackbar reports the outcome,
 * with sign-out on success. The DeleteAccountOverlay flag is the state shared between the click
 * handler and the render tree.
 */
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Services.Interface;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using MudBlazor;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace ELLEDEX.Client.Shared.Pages
{
    /// <summary>
    /// Data shape for System.Text.Json, where two properties map to JSON keys that contain spaces
    /// ("Domain name", "Expiration time"), so the plain property names would not bind to them.
    /// </summary>
    public class CookieInfo
    {
        public string Name { get; set; }
        public string Purpose { get; set; }

        [JsonPropertyName("Domain name")]
        public string DomainName { get; set; }
        [JsonPropertyName("Expiration time")]
        public string ExpirationTime { get; set; }
        public string Provider { get; set; }
        public string Type { get; set; }
    }

    [Route("/deletedata")]
    public class DeleteData : ComponentBase
    {
        private const string LoginIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M11,7L9.6,8.4l2.6,2.6H2v2h10.2l-2.6,2.6L11,17l5-5L11,7z M20,19h-8v2h8c1.1,0,2-0.9,2-2V5c0-1.1-0.9-2-2-2h-8v2h8V19z\"/></g>";
        private const string DeleteIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>";
        private const string DeleteForeverIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zm2.46-7.12l1.41-1.41L12 12.59l2.12-2.12 1.41 1.41L13.41 14l2.12 2.12-1.41 1.41L12 15.41l-2.12 2.12-1.41-1.41L10.59 14l-2.13-2.12zM15.5 4l-1-1h-5l-1 1H5v2h14V4z\"/>";

        [Inject]
        private IMMServerAPI MMServerAPI { get; set; }

        [Inject]
        private IAuthorisationService AuthService { get; set; }

        [Inject]
        private IDeviceInfoProvider DeviceInfoProvider { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private ISnackbar Snackbar { get; set; }

        [Inject]
        private IStorageService StorageService { get; set; }

        [Inject]
        private IStringLocalizer<Global> _L { get; set; }

        /// <summary>
        /// Set by the component reference capture in BuildRenderTree, so it is null until the first
        /// render. The delete button only exists in rendered output, so OnClickDeleteAccount cannot
        /// run before the reference is set.
        /// </summary>
        private MudMessageBox DialogDeleteAccountConfirmation { get; set; }

        /// <summary>
        /// Bound to the overlay's Visible attribute, so each re-render shows or hides the spinner
        /// based on this flag.
        /// </summary>
        private bool DeleteAccountOverlay { get; set; }

        /// <summary>
        /// The signing-in flag is stored before LoginAsync starts, so it is already saved when the
        /// login flow takes over.
        /// </summary>
        public async Task OnClickLogIn()
        {
            await StorageService.SetUserSigningIn(true);
            await AuthService.LoginAsync(CancellationToken.None);
        }

        private async Task OnClickDeleteAccount()
        {
            // ShowAsync yields a nullable bool. A dismissed box gives null, which
            // GetValueOrDefault turns into false, so only an explicit Yes continues.
            var confirm = await DialogDeleteAccountConfirmation.ShowAsync();

            if (!confirm.GetValueOrDefault())
            {
                return;
            }

            DeleteAccountOverlay = true;

            // Forces a render now, so the overlay appears before the awaited server call rather
            // than after it.
            StateHasChanged();

            // On success the overlay is left visible while sign-out and any navigation run. Only
            // in a MAUI app does the code then navigate to "/".
            if (await MMServerAPI.DeleteData())
            {
                Snackbar.Add(_L["Profile.DeleteAccount.Success"], Severity.Success, options => { options.BackgroundBlurred = true; });
                await AuthService.SignOutAsync();

                if (DeviceInfoProvider.IsMauiApp())
                {
                    NavigationManager.NavigateTo("/");
                }
            }
            else
            {
                // Clearing the flag hides the overlay again so the user can retry. Blazor
                // re-renders after the event handler completes, so no StateHasChanged call is
                // needed here.
                DeleteAccountOverlay = false;
                Snackbar.Add(_L["Profile.DeleteAccount.Error"], Severity.Error);
            }
        }

        /// <summary>
        /// Sequence numbers must stay constant for each call site across renders, because the diff
        /// matches frames by them. The helper methods carry the numbering on, so 9–66 belong to the
        /// grid fragments and this method resumes at 67.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            // The page title combines two localized strings, for example app name "X" and page
            // title "Y" give "X - Y".
            builder.AddAttribute(1, "ChildContent", new RenderFragment(title => title.AddContent(2, $"{_L["App.AppName"]} - {_L["DeleteData.PageTitle"]}")));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n\r\n");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "aboutus faqs");
            builder.OpenComponent<MudGrid>(6);
            builder.AddAttribute(7, "Class", "justify-center");
            builder.AddAttribute(8, "ChildContent", new RenderFragment(RenderGridContent));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(67, "\r\n\r\n");

            builder.OpenComponent<MudMessageBox>(68);
            builder.AddAttribute(69, "Title", "Warning");
            builder.AddAttribute(70, "CancelText", "Cancel");
            builder.AddAttribute(71, "MessageContent", new RenderFragment(message => message.AddContent(72, _L["Profile.DeleteAccount.ConfirmationText"])));
            builder.AddAttribute(73, "YesButton", new RenderFragment(RenderConfirmButton));
            // The captured instance becomes DialogDeleteAccountConfirmation. OnClickDeleteAccount
            // depends on it to show the confirmation and read the answer.
            builder.AddComponentReferenceCapture(80, value => DialogDeleteAccountConfirmation = (MudMessageBox)value);
            builder.CloseComponent();
            builder.AddMarkupContent(81, "\r\n\r\n");

            // ZIndex 9999 with a dark background places the spinner above the rest of the page
            // while deletion runs, which keeps the buttons from being clicked again.
            builder.OpenComponent<MudOverlay>(82);
            builder.AddAttribute(83, "Visible", DeleteAccountOverlay);
            builder.AddAttribute(84, "DarkBackground", true);
            builder.AddAttribute(85, "ZIndex", 9999);
            builder.AddAttribute(86, "ChildContent", new RenderFragment(overlay =>
            {
                overlay.OpenComponent<MudProgressCircular>(87);
                overlay.AddAttribute(88, "Color", Color.Secondary);
                overlay.AddAttribute(89, "Indeterminate", true);
                overlay.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Fills the MudGrid with the banner image and heading, then an 8-column item holding the
        /// explanatory text and the authorization-dependent section.
        /// </summary>
        private void RenderGridContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "bannerdiv");
            builder.OpenComponent<MudImage>(11);
            builder.AddAttribute(12, "Fluid", true);
            builder.AddAttribute(13, "Src", "_content/ELLEDEX.Client.Shared/assets/banner-contact.jpg");
            builder.AddAttribute(14, "Alt", "banner-contact");
            builder.AddAttribute(15, "Class", "bannerimage");
            builder.CloseComponent();
            builder.AddMarkupContent(16, "\r\n            ");
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "bannertextdiv");
            builder.OpenElement(19, "h1");
            builder.AddAttribute(20, "class", "bannertext");
            builder.AddContent(21, _L["DeleteData.PageTitle"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(22, "\r\n        ");

            builder.OpenComponent<MudItem>(23);
            builder.AddAttribute(24, "xs", 8);
            builder.AddAttribute(25, "Class", "d-flex align-center justify-center mud-width-full py-8 faq-questions");
            builder.AddAttribute(26, "ChildContent", new RenderFragment(item =>
            {
                item.OpenElement(27, "div");
                item.AddAttribute(28, "class", "container");
                item.OpenElement(29, "p");
                item.AddContent(30, _L["DeleteData.Text"]);
                item.CloseElement();
                item.AddMarkupContent(31, "\r\n                ");
                item.OpenComponent<AuthorizeView>(32);
                // Each lambda ignores the AuthenticationState and returns a helper method as a
                // RenderFragment. This attribute is 33 and the next is 48 because
                // RenderLoginPrompt uses 34–47 in between.
                item.AddAttribute(33, "NotAuthorized", new RenderFragment<AuthenticationState>(context => RenderLoginPrompt));
                item.AddAttribute(48, "Authorized", new RenderFragment<AuthenticationState>(context => RenderDeleteAccount));
                item.CloseComponent();
                item.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Shown to unauthenticated users. The full-width button calls OnClickLogIn, which starts
        /// the login flow rather than navigating.
        /// </summary>
        private void RenderLoginPrompt(RenderTreeBuilder builder)
        {
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "breakout quote");
            builder.OpenElement(36, "p");
            builder.AddContent(37, _L["DeleteData.Login"]);
            builder.CloseElement();
            builder.AddMarkupContent(38, "\r\n                            <br>\r\n                            ");
            builder.OpenElement(39, "p");
            builder.OpenComponent<MudButton>(40);
            builder.AddAttribute(41, "Variant", Variant.Filled);
            builder.AddAttribute(42, "Color", Color.Primary);
            builder.AddAttribute(43, "StartIcon", LoginIcon);
            builder.AddAttribute(44, "FullWidth", true);
            // EventCallback.Factory with this as the receiver makes the component re-render after
            // the async handler finishes.
            builder.AddAttribute(45, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClickLogIn));
            builder.AddAttribute(46, "ChildContent", new RenderFragment(button => button.AddContent(47, _L["Navigation.Login"])));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Shown only to authenticated users. The button does not delete anything directly:
        /// OnClickDeleteAccount asks for confirmation first.
        /// </summary>
        private void RenderDeleteAccount(RenderTreeBuilder builder)
        {
            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "breakout");
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class", "hightlight");
            builder.AddContent(53, _L["Profile.DeleteAccount.Header"]);
            builder.CloseElement();
            builder.AddMarkupContent(54, "\r\n                            ");
            builder.OpenElement(55, "p");
            builder.AddContent(56, _L["Profile.DeleteAccount.Text"]);
            builder.CloseElement();
            builder.AddMarkupContent(57, "\r\n                            <br>\r\n                            ");
            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "d-flex justify-center flex-grow-1 gap-4");
            builder.OpenComponent<MudButton>(60);
            // The handler awaits the message box and the server, so the component re-renders once
            // the whole handler completes, in addition to the explicit StateHasChanged inside it.
            builder.AddAttribute(61, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClickDeleteAccount));
            builder.AddAttribute(62, "Variant", Variant.Filled);
            builder.AddAttribute(63, "StartIcon", DeleteIcon);
            builder.AddAttribute(64, "Color", Color.Error);
            builder.AddAttribute(65, "ChildContent", new RenderFragment(button => button.AddContent(66, _L["Profile.DeleteAccount.Button"])));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Supplies the message box's custom Yes button. It has no OnClick of its own, and the
        /// message box uses it to resolve ShowAsync with true.
        /// </summary>
        private void RenderConfirmButton(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(74);
            builder.AddAttribute(75, "Variant", Variant.Filled);
            builder.AddAttribute(76, "Color", Color.Error);
            builder.AddAttribute(77, "StartIcon", DeleteForeverIcon);
            builder.AddAttribute(78, "ChildContent", new RenderFragment(button => button.AddContent(79, _L["Profile.DeleteAccount.ConfirmationButton"])));
            builder.CloseComponent();
        }
    }
}
