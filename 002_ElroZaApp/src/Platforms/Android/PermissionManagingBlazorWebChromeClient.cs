/*
 * OnPermissionRequest maps the page's requested resources to Android permissions, and
 * RequestPermissions either answers at once when every permission is already held or stores one
 * pending callback and launches the system request. OnActivityResult hands the result map to that
 * callback and clears it. Only one callback is held at a time; a request made before the previous
 * result arrives replaces it.
 */
using Android;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using AndroidX.Activity;
using AndroidX.Activity.Result;
using AndroidX.Activity.Result.Contract;
using AndroidX.Core.Content;
using View = Android.Views.View;
using WebView = Android.Webkit.WebView;

namespace ElroZaApp.Platforms.Android
{
    /// <summary>
    /// Wraps the BlazorWebView's chrome client: the web page's requests for the camera, the
    /// microphone and the position are put to the user as Android permission requests through the
    /// activity, and everything else goes on to the wrapped client (file chooser included).
    /// </summary>
    internal class PermissionManagingBlazorWebChromeClient : WebChromeClient, IActivityResultCallback
    {
        /// <summary>
        /// Both are requested, but the geolocation prompt allows the page if either one is granted,
        /// so coarse location alone is enough.
        /// </summary>
        private static readonly string[] LocationPermissions = [Manifest.Permission.AccessFineLocation, Manifest.Permission.AccessCoarseLocation];

        private readonly WebChromeClient _blazorWebChromeClient;
        private readonly ComponentActivity _activity;
        private readonly ActivityResultLauncher _permissionLauncher;
        /// <summary>
        /// The callback waiting on the launcher's result; null when no system request is open.
        /// </summary>
        private Action<IDictionary<string, bool>>? _pendingResult;

        public PermissionManagingBlazorWebChromeClient(WebChromeClient blazorWebChromeClient, ComponentActivity activity)
        {
            _blazorWebChromeClient = blazorWebChromeClient;
            _activity = activity;
            // The registry's own Register, as the activity has started by now.
            _permissionLauncher = activity.ActivityResultRegistry.Register(
                nameof(PermissionManagingBlazorWebChromeClient), new ActivityResultContracts.RequestMultiplePermissions(), this);
        }

        public override void OnPermissionRequest(PermissionRequest? request)
        {
            // A null request gives an empty resource list, which leads to the hand-off below.
            var resources = request?.GetResources() ?? [];
            // Video capture maps to Camera and audio capture to RecordAudio and
            // ModifyAudioSettings; any other resource adds nothing. A request for both video and
            // audio therefore asks for three permissions.
            var permissions = resources.SelectMany(resource => resource switch
            {
                PermissionRequest.ResourceVideoCapture => [Manifest.Permission.Camera],
                PermissionRequest.ResourceAudioCapture => new[] { Manifest.Permission.RecordAudio, Manifest.Permission.ModifyAudioSettings },
                _ => []
            }).ToArray();

            // A null request, or one for resources with no mapped permission, goes to the wrapped
            // client unchanged.
            if (request == null || permissions.Length == 0)
            {
                _blazorWebChromeClient.OnPermissionRequest(request);
                return;
            }

            RequestPermissions(permissions, granted =>
            {
                // Every asked permission must be granted; then all the originally requested
                // resources are granted together, including any that mapped to nothing.
                if (granted.Values.All(g => g))
                {
                    request.Grant(resources);
                }
                else
                {
                    request.Deny();
                }
            });
        }

        /// <summary>
        /// The last argument is false, so the WebView does not remember the answer and the page is
        /// asked again next time.
        /// </summary>
        public override void OnGeolocationPermissionsShowPrompt(string? origin, GeolocationPermissions.ICallback? callback) =>
            RequestPermissions(LocationPermissions, granted => callback?.Invoke(origin, granted.Values.Any(g => g), false));

        private void RequestPermissions(string[] permissions, Action<IDictionary<string, bool>> onResult)
        {
            // When all are already held the callback runs at once with each permission set to
            // true, and no system dialog is shown.
            if (permissions.All(p => ContextCompat.CheckSelfPermission(_activity, p) == Permission.Granted))
            {
                onResult(permissions.ToDictionary(p => p, _ => true));
                return;
            }

            _pendingResult = onResult;
            // The permissions go to the launcher as a Java string array; TransferLocalRef hands
            // the array's local reference to the wrapping object.
            _permissionLauncher.Launch(new Java.Lang.Object(JNIEnv.NewArray(permissions), JniHandleOwnership.TransferLocalRef));
        }

        public void OnActivityResult(Java.Lang.Object? result)
        {
            // The result is used directly when it is already a dictionary, otherwise its Java map
            // is wrapped without taking ownership; a null result gives a zero handle.
            var granted = result is IDictionary<string, bool> map
                ? map
                : new JavaDictionary<string, bool>(result?.Handle ?? IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            // The pending callback is read and cleared before it is invoked, so a request started
            // from inside the callback can set its own.
            var pending = _pendingResult;
            _pendingResult = null;
            pending?.Invoke(granted);
        }

        /// <summary>
        /// This and every override below forward unchanged to the wrapped client, so
        /// BlazorWebView's own handling of file choosing, dialogs, windows and page events still
        /// applies.
        /// </summary>
        public override bool OnShowFileChooser(WebView? webView, IValueCallback? filePathCallback, FileChooserParams? fileChooserParams) =>
            _blazorWebChromeClient.OnShowFileChooser(webView, filePathCallback, fileChooserParams);

        public override void OnPermissionRequestCanceled(PermissionRequest? request) =>
            _blazorWebChromeClient.OnPermissionRequestCanceled(request);

        public override void OnGeolocationPermissionsHidePrompt() => _blazorWebChromeClient.OnGeolocationPermissionsHidePrompt();

        public override void OnCloseWindow(WebView? window) => _blazorWebChromeClient.OnCloseWindow(window);

        public override bool OnConsoleMessage(ConsoleMessage? consoleMessage) => _blazorWebChromeClient.OnConsoleMessage(consoleMessage);

        public override bool OnCreateWindow(WebView? view, bool isDialog, bool isUserGesture, Message? resultMsg) =>
            _blazorWebChromeClient.OnCreateWindow(view, isDialog, isUserGesture, resultMsg);

        public override void OnHideCustomView() => _blazorWebChromeClient.OnHideCustomView();

        public override void OnShowCustomView(View? view, ICustomViewCallback? callback) => _blazorWebChromeClient.OnShowCustomView(view, callback);

        public override bool OnJsAlert(WebView? view, string? url, string? message, JsResult? result) =>
            _blazorWebChromeClient.OnJsAlert(view, url, message, result);

        public override bool OnJsBeforeUnload(WebView? view, string? url, string? message, JsResult? result) =>
            _blazorWebChromeClient.OnJsBeforeUnload(view, url, message, result);

        public override bool OnJsConfirm(WebView? view, string? url, string? message, JsResult? result) =>
            _blazorWebChromeClient.OnJsConfirm(view, url, message, result);

        public override bool OnJsPrompt(WebView? view, string? url, string? message, string? defaultValue, JsPromptResult? result) =>
            _blazorWebChromeClient.OnJsPrompt(view, url, message, defaultValue, result);

        public override void OnProgressChanged(WebView? view, int newProgress) => _blazorWebChromeClient.OnProgressChanged(view, newProgress);

        public override void OnReceivedIcon(WebView? view, Bitmap? icon) => _blazorWebChromeClient.OnReceivedIcon(view, icon);

        public override void OnReceivedTitle(WebView? view, string? title) => _blazorWebChromeClient.OnReceivedTitle(view, title);

        public override void OnReceivedTouchIconUrl(WebView? view, string? url, bool precomposed) =>
            _blazorWebChromeClient.OnReceivedTouchIconUrl(view, url, precomposed);

        public override void OnRequestFocus(WebView? view) => _blazorWebChromeClient.OnRequestFocus(view);
    }
}
