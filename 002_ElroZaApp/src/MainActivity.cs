/*
 * Android entry activity that hosts the MAUI app and lets MSAL interactive sign-in finish. The
 * intent filter sends browser redirects with the declared scheme and host "auth" back here.
 * SingleTop reuses the running instance. OnActivityResult hands each returned result to MSAL after
 * the base handling.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Content;
using Microsoft.Identity.Client;
using AndroidX.Core.View;

namespace ElroZaApp
{
    /// <summary>
    /// Primary android intent/activity handler
    /// 
    /// This class handles the MAUI settings purely for Android
    /// </summary>
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
    [IntentFilter(new[] { Intent.ActionView },
Categories = new[] { Intent.CategoryBrowsable, Intent.CategoryDefault },
DataHost = "auth",
DataScheme = "msal00000000-0000-0000-0000-000000000000")]
    public class MainActivity : MauiAppCompatActivity
    {
        // https://github.com/AzureAD/microsoft-authentication-library-for-dotnet/issues/2311 - android redirect
        protected override void OnActivityResult(int requestCode, [global::Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Forwarding the request code, result and intent is how MSAL's pending interactive
            // token request receives the browser outcome and resumes.
            AuthenticationContinuationHelper.SetAuthenticationContinuationEventArgs(requestCode, resultCode, data);
        }

        /// <summary>
        /// When Android starts up, this is called
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Passing true lays content out inside the status and navigation bars instead of edge
            // to edge beneath them.
            WindowCompat.SetDecorFitsSystemWindows(Window, true);
        }
    }
}
