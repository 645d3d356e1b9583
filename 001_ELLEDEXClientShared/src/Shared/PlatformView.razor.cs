/*
 * Chooses, on every render, which parent-supplied fragment to show: AppView when the device
 * provider reports a MAUI app, otherwise WebView. A null chosen fragment renders nothing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ELLEDEX.Client.Shared.Services.Interface;

namespace ELLEDEX.Client.Shared.Shared;

public class PlatformView : ComponentBase
{
    [Inject]
    public IDeviceInfoProvider DeviceInfoProvider { get; set; }

    [Parameter]
    public RenderFragment? WebView { get; set; }

    [Parameter]
    public RenderFragment? AppView { get; set; }

#pragma warning disable BL0006
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (DeviceInfoProvider.IsMauiApp())
        {
            // The fragment writes straight into this component's builder, so its content appears
            // with no wrapping element.
            AppView?.Invoke(builder);
        }
        else
        {
            WebView?.Invoke(builder);
        }

        base.BuildRenderTree(builder);
    }
#pragma warning restore BL0006
}
