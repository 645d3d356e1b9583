/*
 * Shows a live camera feed by rendering a video element and, after the first render, asking
 * JavaScript to start the feed on it, then to stop it on disposal. An error string returned from
 * the start call is rendered with a Reload button, and reloading adds a "reloaded" query flag that
 * also shows a camera-permission hint.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace ELLEDEX.Client.Shared.Pages
{
    [Route("/camera")]
    public class Camera : ComponentBase, IAsyncDisposable
    {
        private ElementReference? _videoReference;
        /// <summary>
        /// Null means no error; it is set from the start call's return value.
        /// </summary>
        private string? _lastError = null;

        [Inject]
        private NavigationManager NavigationManager { get; set; } = default!;

        [Inject]
        private IJSRuntime JS { get; set; } = default!;

        [Inject]
        private IStringLocalizer<Resources.Global> _L { get; set; } = default!;

        /// <summary>
        /// True only after Reload has navigated with the query flag.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "reloaded")]
        public bool? HasReloaded { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h1>Camera</h1>");

            if (_lastError != null)
            {
                builder.OpenElement(1, "p");
                builder.AddContent(2, "Could not start video: ");
                builder.AddContent(3, _lastError);
                builder.CloseElement();

                if (HasReloaded == true)
                {
                    builder.AddMarkupContent(4, "<p>You may need to open the settings app to enable camera access for this app</p>");
                }

                builder.OpenElement(5, "button");
                builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Reload));
                builder.AddContent(7, "Reload");
                builder.CloseElement();
            }

            builder.OpenElement(8, "video");
            builder.AddAttribute(9, "style", "width: 100%;");
            // The reference is filled in during rendering, so it is available by the time
            // OnAfterRenderAsync runs.
            builder.AddElementReferenceCapture(10, value => _videoReference = value);
            builder.AddContent(11, "The current WebView does not support video.");
            builder.CloseElement();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // The feed is started once, after the first render, because the video element
                // reference exists only then.
                _lastError = await JS.InvokeAsync<string?>("startCameraFeed", _videoReference);
                // Setting _lastError after rendering does not re-render by itself, so a render is
                // requested to show any error.
                StateHasChanged();
            }
        }

        private void Reload()
        {
            var uri = NavigationManager.GetUriWithQueryParameter("reloaded", true);
            // forceLoad reloads the whole page instead of routing in-app, so the camera start is
            // tried again from scratch.
            NavigationManager.NavigateTo(uri, forceLoad: true);
        }

        async ValueTask IAsyncDisposable.DisposeAsync()
        {
            await JS.InvokeVoidAsync("stopCameraFeed", _videoReference);
        }
    }
}
