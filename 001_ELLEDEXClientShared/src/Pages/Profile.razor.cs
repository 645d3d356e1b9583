/*
 * Tracks whether the browser viewport is at the small-or-smaller breakpoint so the page can switch
 * to a mobile layout. After the first render it subscribes to breakpoint changes under a
 * per-instance id, marks the service ready, then reads the current breakpoint once and re-renders.
 * Each later breakpoint change reruns the same check. The same id unsubscribes the handler on
 * disposal.
 */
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
        IBrowserViewportService BreakpointListener { get; set; } = default!;

        /// <summary>
        /// Identifies this instance's subscription so DisposeAsync removes only its own handler.
        /// </summary>
        private readonly Guid _subscriptionId = Guid.NewGuid();
        private bool _serviceIsReady;
        private bool _showMobileView;

        private async Task Update(Breakpoint currentBreakpoint)
        {
            // Calls that arrive before subscription has finished are ignored; the explicit read
            // after subscribing covers the starting state.
            if (!_serviceIsReady)
                return;
            _showMobileView = await BreakpointListener.IsBreakpointWithinReferenceSizeAsync(Breakpoint.SmAndDown, currentBreakpoint);
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if(firstRender)
            {
                // With fireImmediately false and NotifyOnBreakpointOnly set, the handler runs only
                // on breakpoint changes, throttled by ReportRate, so the initial breakpoint is
                // fetched separately below.
                await BreakpointListener.SubscribeAsync(_subscriptionId, async args =>
                {
                    await Update(args.Breakpoint);
                    // The callback can run outside the renderer's context, so the re-render goes
                    // through InvokeAsync.
                    InvokeAsync(StateHasChanged);
                }, new ResizeOptions
                {
                    ReportRate = 250,
                    NotifyOnBreakpointOnly = true
                }, fireImmediately: false);
                _serviceIsReady = true;
                await Update(await BreakpointListener.GetCurrentBreakpointAsync());
                // The first render has already drawn the default view, so a second render applies
                // the detected layout.
                StateHasChanged();
            }
            await base.OnAfterRenderAsync(firstRender);
        }
        public async ValueTask DisposeAsync()
        {
            await BreakpointListener.UnsubscribeAsync(_subscriptionId);
        }
    }
}
