/*
 * Shows a full-screen overlay with a live camera video and capture and cancel buttons, and hands
 * the captured picture back to code awaiting GetUserMediaImage. A caller's request is held in a
 * TaskCompletionSource. The capture button completes it with JPEG bytes read from the video, while
 * cancelling, a newer request or disposal completes it without an image. The video is started and
 * stopped through JavaScript functions, and starting must wait until the video element has been
 * rendered; _showCameraFeed decides whether anything is rendered at all.
 */
using ELLEDEX.Client.Shared.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using MudBlazor;

namespace ELLEDEX.Client.Shared.Shared;

public class CameraFeedProvider : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// The pending request; a result of (false, empty array) means no image was taken.
    /// </summary>
    private TaskCompletionSource<(bool ok, byte[] data)>? _taskReference;

    [Inject]
    public IJSRuntime JSRuntime { get; set; } = null!;

    [Inject]
    private IStringLocalizer<Global> _L { get; set; } = null!;

    private ElementReference? _videoReference;
    private bool _showCameraFeed;
    /// <summary>
    /// Set together with _showCameraFeed so OnAfterRenderAsync starts the stream once, after the
    /// video element exists.
    /// </summary>
    private bool _showCameraFeedShouldRender;

    public async ValueTask DisposeAsync()
    {
        // Read before StopCameraFeed, which clears _showCameraFeed; a pending request is faulted
        // only if the feed was open.
        var wasShowingCameraFeed = _showCameraFeed;
        await StopCameraFeed();
        if (wasShowingCameraFeed && _taskReference != null)
            // task might not have been completed
            _taskReference.TrySetException(new ObjectDisposedException(""));
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // While hidden the component renders nothing, including no video element.
        if (!_showCameraFeed)
            return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mud-dialog-container");
        builder.OpenComponent<MudOverlay>(2);
        builder.AddAttribute(3, "Visible", true);
        builder.AddAttribute(4, "Class", "mud-overlay-dialog");
        builder.AddAttribute(5, "DarkBackground", true);
        builder.AddAttribute(6, "ZIndex", 9000);
        builder.CloseComponent();
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "camera-feed-container");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "camera-video-container");
        builder.OpenElement(12, "video");
        builder.AddElementReferenceCapture(13, reference => _videoReference = reference);
        builder.AddContent(14, "The current WebView does not support video.");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "camera-cancel-container");
        builder.OpenComponent<MudFab>(18);
        builder.AddAttribute(19, "StartIcon",
            "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
        builder.AddAttribute(20, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
        builder.CloseComponent();
        builder.CloseElement();
        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "camera-capture-container");
        builder.OpenComponent<MudFab>(24);
        builder.AddAttribute(25, "Color", Color.Primary);
        builder.AddAttribute(26, "StartIcon",
            "<rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M2.88,7.88l1.54,1.54C4.15,10.23,4,11.1,4,12c0,4.41,3.59,8,8,8s8-3.59,8-8s-3.59-8-8-8c-0.9,0-1.77,0.15-2.58,0.42 L7.89,2.89C9.15,2.32,10.54,2,12,2c5.52,0,10,4.48,10,10s-4.48,10-10,10S2,17.52,2,12C2,10.53,2.32,9.14,2.88,7.88z M6,12 c0-3.31,2.69-6,6-6s6,2.69,6,6s-2.69,6-6,6S6,15.31,6,12z M7,5.5C7,6.33,6.33,7,5.5,7S4,6.33,4,5.5S4.67,4,5.5,4S7,4.67,7,5.5z\"/>");
        builder.AddAttribute(27, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSubmit));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (_showCameraFeedShouldRender)
        {
            // Cleared before the JavaScript call so later renders do not start the stream again.
            _showCameraFeedShouldRender = false;
            // _videoReference was captured during the render that just finished, so it refers to
            // the current video element.
            await JSRuntime.InvokeAsync<string>("startCameraFeed", _videoReference);
        }
    }

    public async Task<(bool ok, byte[] data)> GetUserMediaImage()
    {
        if (!IsCameraFeedOpen())
        {
            // If the feed is already open, the same overlay serves the new request.
            StartCameraFeed();
        }
        // An earlier caller still waiting is answered as cancelled before its source is replaced.
        _taskReference?.TrySetResult((false, Array.Empty<byte>()));
        _taskReference = new TaskCompletionSource<(bool, byte[])>();
        // Completes only through OnSubmit, OnCancel, another call to this method or DisposeAsync.
        return await _taskReference.Task;
    }

    public async Task<byte[]> CaptureImage()
    {
        var base64 = await JSRuntime.InvokeAsync<string>("getImageData", _videoReference, "image/jpeg");
        // A null string from JavaScript yields an empty array rather than an exception.
        return base64 is null ? Array.Empty<byte>() : Convert.FromBase64String(base64) ?? Array.Empty<byte>();
    }



    public void StartCameraFeed()
    {
        _showCameraFeed = true;
        _showCameraFeedShouldRender = true;
        // Only schedules a render; the stream is started afterwards in OnAfterRenderAsync.
        StateHasChanged();
    }

    public async Task StopCameraFeed()
    {
        await JSRuntime.InvokeVoidAsync("stopCameraFeed", _videoReference);
        // No re-render is requested here; from the button handlers Blazor re-renders after the
        // EventCallback finishes, which removes the overlay.
        _showCameraFeed = false;
    }

    public bool IsCameraFeedOpen()
    {
        return _showCameraFeed;
    }

    public async Task<bool> IsMediaDevicesSupported()
    {
        return await JSRuntime.InvokeAsync<bool>("isMediaDevicesSupported");
    }

    private async Task OnSubmit()
    {
        // Without a pending request the button only closes the feed.
        if (_taskReference is { } taskReference)
        {
            var base64Image = await CaptureImage();
            // A task already completed, for example after a cancel or a second press, keeps its
            // result.
            taskReference.TrySetResult((true, base64Image));
        }

        // CaptureImage reads from the video element, so the feed is stopped only after the image
        // has been taken.
        await StopCameraFeed();
    }

    private async Task OnCancel()
    {
        // The waiting caller receives (false, empty array).
        _taskReference?.TrySetResult((false, Array.Empty<byte>()));

        await StopCameraFeed();
    }

}
