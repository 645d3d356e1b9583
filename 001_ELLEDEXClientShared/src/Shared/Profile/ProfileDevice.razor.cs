/*
 * Loads the map style, auto-reveal and show-regions preferences when the component initialises and
 * keeps them in fields while the user edits them. When the save callback fires, it writes all
 * three back. The render tree is built by hand: a grid item wraps a paper, and the paper holds the
 * settings section and a map layer selection component. That child gets the map style, alert state
 * and processing flag as parameters. It reports changes back through callbacks that update these
 * fields.
 */
using Blazor.Mapbox.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Client.Shared.Shared.Inputs;
using MudBlazor;

namespace ELLEDEX.Client.Shared.Shared.Profile;

public class ProfileDevice : ComponentBase
{
    /// <summary>
    /// Working copies of the preferences, changed only in memory until UpdateDeviceSettings
    /// persists them.
    /// </summary>
    private MapStyle _selectedMapStyle;
    private bool _autoRevealDefault;
    private bool _showRegionsDefault;
    private bool _processingUpdateDeviceSettings;
    private string _alertMessage = string.Empty;
    private Severity _alertSeverity;
    private bool _showAlert;

    [Inject]
    private IStringLocalizer<Global> _L { get; set; } = null!;
    [Inject]
    private IUserPreferenceService UserPreferenceService { get; set; } = null!;
    
    private static Typo HeaderTypo => Typo.subtitle1;

    private static Typo BodyTypo => Typo.body2;

    protected override async Task OnInitializedAsync()
    {
        // The show-regions getter is synchronous, so unlike the other two reads it is not awaited.
        _selectedMapStyle = await UserPreferenceService.GetMapStyle();
        _autoRevealDefault = await UserPreferenceService.GetAutoRevealEnabled();
        _showRegionsDefault = UserPreferenceService.GetShowRegionsEnabled();
    }

    /// <summary>
    /// Null arguments fall back to an empty message and Normal severity, so ToggleAlert(false)
    /// hides the alert and also resets both values.
    /// </summary>
    private void ToggleAlert(bool isVisible, string? message = null, Severity? severity = null)
    {
        _alertMessage = message ?? string.Empty;
        _alertSeverity = severity ?? Severity.Normal;
        _showAlert = isVisible;
    }

    /// <summary>
    /// The resource key is built from the enum member name, so a member Foo looks up
    /// "MapsLayers.Foo.Label".
    /// </summary>
    private string GetMapStyleLabel(MapStyle layer) => _L[$"MapsLayers.{Enum.GetName(layer)}.Label"];

    private async Task UpdateDeviceSettings()
    {
        // Blazor re-renders the EventCallback's owner when the first await yields, so the child
        // can see this flag as true before it is cleared.
        _processingUpdateDeviceSettings = true;
        await UserPreferenceService.SetMapStyle(_selectedMapStyle);
        await UserPreferenceService.SetAutoRevealEnabled(_autoRevealDefault);
        // If any of these calls throws, the later calls, the flag reset and the success alert are
        // all skipped.
        UserPreferenceService.SetShowRegionsEnabled(_showRegionsDefault);
        _processingUpdateDeviceSettings = false;
        ToggleAlert(isVisible: true, message: _L["Profile.UpdateDevice.Success"], severity: Severity.Success);
    }

    /// <summary>
    /// Sequence numbers restart at zero inside each RenderFragment because each fragment is diffed
    /// separately. They must stay fixed per call site for the diff to match elements.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddAttribute(1, "sm", 12);
        builder.AddAttribute(2, "md", 6);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderPaper);
        builder.CloseComponent();
    }

    private void RenderPaper(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddAttribute(1, "Elevation", 3);
        builder.AddAttribute(2, "Class", "mud-height-full");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderPaperContent);
        builder.CloseComponent();
    }

    private void RenderPaperContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudContainer>(0);
        builder.AddAttribute(1, "Class", "pa-4");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderSettings);
        builder.CloseComponent();

        builder.OpenComponent<MapLayerSelectionComponent>(3);
        builder.AddAttribute(4, "AlertSeverity", _alertSeverity);
        builder.AddAttribute(5, "AlertMessage", _alertMessage);
        builder.AddAttribute(6, "UpdateDeviceSettingsCallBack", EventCallback.Factory.Create(this, UpdateDeviceSettings));
        builder.AddAttribute(7, "ProcessingUpdateDeviceSettings", _processingUpdateDeviceSettings);
        // The child takes a nullable MapStyle, so the field is cast. ValueChanged writes the
        // chosen style back, which also changes the map type label on the next render.
        builder.AddAttribute(8, "Value", (MapStyle?)_selectedMapStyle);
        builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<MapStyle>(this, value => _selectedMapStyle = value));
        builder.AddAttribute(10, "ShowAlert", _showAlert);
        // Lets the child dismiss the alert by pushing false back into _showAlert.
        builder.AddAttribute(11, "ShowAlertChanged", EventCallback.Factory.Create<bool>(this, value => _showAlert = value));
        builder.CloseComponent();
    }

    private void RenderSettings(RenderTreeBuilder builder)
    {
        // MudHidden hides its content at the small breakpoint and below, so this title appears
        // only on medium and wider screens.
        builder.OpenComponent<MudHidden>(0);
        builder.AddAttribute(1, "Breakpoint", Breakpoint.SmAndDown);
        builder.AddAttribute(2, "Invert", false);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(title =>
        {
            title.OpenComponent<MudText>(0);
            title.AddAttribute(1, "Typo", Typo.h6);
            title.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(0, "<b>Device settings</b>")));
            title.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "switch-layout-container");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "switch-layout-label");
        builder.OpenComponent<MudText>(8);
        builder.AddAttribute(9, "Typo", HeaderTypo);
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(0, "<b>AutoReveal</b>")));
        builder.CloseComponent();
        builder.CloseElement();
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "switch-layout-switch-position");
        builder.OpenComponent<MudSwitch<bool>>(13);
        builder.AddAttribute(14, "Color", Color.Primary);
        builder.AddAttribute(15, "Value", _autoRevealDefault);
        // Toggling only updates the field; nothing is saved until UpdateDeviceSettings runs.
        builder.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _autoRevealDefault = value));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<MudDivider>(17);
        builder.AddAttribute(18, "Class", "my-4");
        builder.AddAttribute(19, "DividerType", DividerType.Middle);
        builder.CloseComponent();

        builder.OpenComponent<MudText>(20);
        builder.AddAttribute(21, "Typo", HeaderTypo);
        builder.AddAttribute(22, "ChildContent", (RenderFragment)(text =>
        {
            text.OpenElement(0, "b");
            // The localized text is used as a format string with the current style's label as its
            // argument.
            text.AddContent(1, (string)_L["Profile.MapType", GetMapStyleLabel(_selectedMapStyle)]);
            text.CloseElement();
        }));
        builder.CloseComponent();
    }
}
