using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Shared.Profile;
using MudBlazor;
using MudBlazor.Services;

namespace ELLEDEX.Client.Shared.Pages
{
    public partial class Profile : ComponentBase, IAsyncDisposable
    {
        [Inject]
        IStringLocalizer<Global> _L { get; set; } = default!;
        [Inject]
        IBreakpointService BreakpointListener { get; set; } = default!;

        /// <summary>
        /// Subscription id kept only so DisposeAsync can unsubscribe.
        /// </summary>
        private Guid _subscriptionId;
        private bool _serviceIsReady;
        private bool _showMobileView;

        private void Update(Breakpoint currentBreakpoint)
        {
            // Breakpoint callbacks can fire before the subscription result is stored, so they are
            // ignored until then.
            if (!_serviceIsReady)
                return;
            _showMobileView = BreakpointListener.IsMediaSize(Breakpoint.SmAndDown, currentBreakpoint);
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if(firstRender)
            {
                // Subscribing here, after the first render, keeps the breakpoint listener out of
                // prerendering; only breakpoint changes are reported, at most every 250 ms.
                var subscription = await BreakpointListener.Subscribe(breakpoint =>
                {
                    Update(breakpoint);
                    // The callback may run outside the renderer's context, so the re-render is
                    // marshalled through InvokeAsync.
                    InvokeAsync(StateHasChanged);
                }, new ResizeOptions
                {
                    ReportRate = 250,
                    NotifyOnBreakpointOnly = true
                });
                _subscriptionId = subscription.SubscriptionId;
                _serviceIsReady = true;
                // The first render always used the wide layout, so apply the current breakpoint
                // and re-render.
                Update(subscription.Breakpoint);
                StateHasChanged();
            }
            await base.OnAfterRenderAsync(firstRender);
        }
        public async ValueTask DisposeAsync()
        {
            await BreakpointListener.Unsubscribe(_subscriptionId);
        }
    }
}
