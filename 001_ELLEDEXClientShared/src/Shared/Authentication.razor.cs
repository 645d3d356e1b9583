/*
 * Serves the authentication callback route. It draws a branded startup screen with a logo, the
 * library's RemoteAuthenticatorView for the current action, and an indeterminate progress bar.
 * When the action is "login-failed", it skips that view's handling and reloads the app root with a
 * full page load.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;
using MudBlazor;


namespace ELLEDEX.Client.Shared.Shared
{
    /// <summary>
    /// The {action} route segment binds to the Action parameter, so one component handles every
    /// authentication step.
    /// </summary>
    [Route("/authentication/{action}")]
    public class Authentication: ComponentBase
    {
        [Inject]
        private NavigationManager Navigation { get; set; }

        [Inject]
        private IStringLocalizer<Global> _L { get; set; }

        [Parameter]
        public string Action { get; set; }

        /// <summary>
        /// This runs on every parameter change, so each navigation to a new action is checked
        /// again.
        /// </summary>
        protected override void OnParametersSet()
        {
            // forceLoad makes the browser fetch the root page from the server instead of routing
            // on the client, so the app starts over.
            if ("login-failed" == Action) 
            {
                // a login-failed parameter means silent token acquisition has failed,
                // and we should force a deliberate login
                Navigation.NavigateTo("/", forceLoad:true);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "startup-background");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "startup-auth-flex-container");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "startup-auth-flex-row");
            builder.AddMarkupContent(6, "<div><img alt=\"ElroZa Logo\" class=\"companyLogo\" width=\"238\" height=\"80\" src=\"_content/ELLEDEX.Client.Shared/assets/MMLogo.svg\"></div>\r\n            ");

            builder.OpenElement(7, "div");
            // Passing Action through lets RemoteAuthenticatorView carry out the login, callback or
            // logout step the route names.
            builder.OpenComponent<RemoteAuthenticatorView>(8);
            builder.AddAttribute(9, "Action", Action);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(10, "\r\n            ");

            builder.OpenElement(11, "div");
            builder.OpenComponent<MudProgressLinear>(12);
            builder.AddAttribute(13, "Color", Color.Primary);
            builder.AddAttribute(14, "Indeterminate", true);
            builder.AddAttribute(15, "Class", "my-7");
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
