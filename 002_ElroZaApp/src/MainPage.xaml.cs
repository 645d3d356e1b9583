/*
 * Hosts the Blazor web view. Once the Android WebView exists, it enables JavaScript, file access,
 * autoplay without a tap and geolocation, then wraps the view's chrome client in a
 * permission-managing one. The initializing handler does nothing.
 */
#pragma warning disable CA1416 // Since MAUI runs on Android don't bother us with iOS warnings

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.Activity;
using AndroidX.Core.View;
using Microsoft.AspNetCore.Components.WebView;
using Microsoft.AspNetCore.Components.WebView.Maui;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Storage;
using ElroZaApp.Platforms.Android;
using System;
using Java.Interop;
using Sentry;

namespace ElroZaApp;

public partial class MainPage : ContentPage
{
	
	public MainPage()
	{
		InitializeComponent();
		
		// Subscribing here, after InitializeComponent has created _blazorWebView, catches both
		// initialization stages.
		_blazorWebView.BlazorWebViewInitializing += BlazorWebViewInitializing;
		_blazorWebView.BlazorWebViewInitialized += BlazorWebViewInitialized;
    }

	private void BlazorWebViewInitializing(object sender, BlazorWebViewInitializingEventArgs e)
	{
        // Ability to customize the settings and chromeclients of the webview
        // https://github.com/dotnet/aspnetcore/blob/f33ac816ef69953eca3d9938948d17616dba7eca/src/Components/WebView/WebView/src/PlatformWebView.android.cs#L39
    }

	private void BlazorWebViewInitialized(object sender, BlazorWebViewInitializedEventArgs e)
	{
        // Ability to customize the settings and chromeclients of the webview

        var webView = e.WebView;

        // https://stackoverflow.com/questions/79051953/getting-javasecurityaccesscontrolexception-for-microphone-access-from-javascrip
        // permissions 
        var context = webView.Context;
        // A missing context or an activity that is not a ComponentActivity throws, so the view is
        // never left half configured.
        var activity = context?.GetActivity() as ComponentActivity ?? throw new InvalidOperationException("The permission-managing WebChromeClient requires that the current activity be a 'ComponentActivity'.");

        webView.Settings.JavaScriptEnabled = true;
        webView.Settings.AllowFileAccess = true;

        webView.Settings.MediaPlaybackRequiresUserGesture = false;
        webView.Settings.SetGeolocationEnabled(true);
        // Geolocation data goes under the app's files directory; the path is null if the context
        // or FilesDir is unavailable.
        webView.Settings.SetGeolocationDatabasePath(e.WebView.Context?.FilesDir?.Path);

        // The view's current chrome client and the activity are handed to the wrapper, which then
        // becomes the view's client.
        webView.SetWebChromeClient(new PermissionManagingBlazorWebChromeClient(webView.WebChromeClient, activity));
    }
}
