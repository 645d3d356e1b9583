/*
 * Renders a clickable grid of preview images, one for each map style, followed by an optional
 * alert and an "Update" button. The parent supplies the chosen style, the alert state and the
 * saving state through two-way bound parameters. At initialization, each style's label is filled
 * in from the localizer, and the labels are then used as image alt text. Clicking a preview stores
 * the style locally and reports it through ValueChanged. The button only invokes the parent's
 * callback, and the parent decides when ProcessingUpdateDeviceSettings and the alert change.
 */
using Blazor.Mapbox.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;
using MudBlazor;
using MudBlazor.Utilities;

namespace ELLEDEX.Client.Shared.Shared.Inputs;

public class MapLayerSelectionComponent : ComponentBase
{
	[Inject] private IStringLocalizer<Global> _L { get; set; } = null!;

	/// <summary>
	/// Labels start empty and are filled in OnInitialized. Each component instance gets its own
	/// dictionary, so changing it does not affect other instances. The grid shows the entries in
	/// the order the dictionary enumerates them.
	/// </summary>
	public IDictionary<MapStyle, MapLayerDetails> MapLayers { get; set; } = new Dictionary<MapStyle, MapLayerDetails>
	{
		{ MapStyle.OpenStreetMapAutoNightDay, new MapLayerDetails(MapStyle.OpenStreetMapAutoNightDay, "", "_content/ELLEDEX.Client.Shared/assets/map-previews/auto.png") },
		{ MapStyle.OpenStreetMapStreets, new MapLayerDetails(MapStyle.OpenStreetMapStreets, "", "_content/ELLEDEX.Client.Shared/assets/map-previews/streets.png") },
		{ MapStyle.OpenStreetMapOutdoors, new MapLayerDetails(MapStyle.OpenStreetMapOutdoors, "", "_content/ELLEDEX.Client.Shared/assets/map-previews/outdoors.png") },
		{ MapStyle.MapboxLight, new MapLayerDetails(MapStyle.MapboxLight, "", "_content/ELLEDEX.Client.Shared/assets/map-previews/light.png") },
		{ MapStyle.MapboxDark, new MapLayerDetails(MapStyle.MapboxDark, "", "_content/ELLEDEX.Client.Shared/assets/map-previews/dark.png") },
		{ MapStyle.MapboxSatelite, new MapLayerDetails(MapStyle.MapboxSatelite, "", "_content/ELLEDEX.Client.Shared/assets/map-previews/sat.png") },
		{ MapStyle.MapboxSateliteWithLabels, new MapLayerDetails(MapStyle.MapboxSateliteWithLabels, "", "_content/ELLEDEX.Client.Shared/assets/map-previews/satstreets.png") },
		{ MapStyle.MapboxNavigationDay, new MapLayerDetails(MapStyle.MapboxNavigationDay, "", "_content/ELLEDEX.Client.Shared/assets/map-previews/navday.png") },
		{ MapStyle.MapboxNavigationNight, new MapLayerDetails(MapStyle.MapboxNavigationNight, "", "_content/ELLEDEX.Client.Shared/assets/map-previews/navnight.png") }
	};

	/// <summary>
	/// Style treated as selected while Value is still null.
	/// </summary>
	[Parameter]
	public MapStyle Default { get; set; }

	[Parameter]
	public MapStyle? Value { get; set; }
	[Parameter]
	public EventCallback<MapStyle> ValueChanged { get; set; }

	[Parameter]
	public bool ShowAlert { get; set; }
	[Parameter]
	public EventCallback<bool> ShowAlertChanged { get; set; }


	[Parameter]
	public bool ProcessingUpdateDeviceSettings { get; set; }

	[Parameter]
	public EventCallback UpdateDeviceSettingsCallBack { get; set; }

	[Parameter]
	public Severity AlertSeverity { get; set; }

	[Parameter]
	public string? AlertMessage { get; set; }

	/// <summary>
	/// Builds the CSS class string for one preview. The "selected" class goes on the preview
	/// matching Value, or on the Default preview if Value is null. For example, with Value null and
	/// Default MapboxDark, only the dark preview gets "profile-image rounded-lg selected".
	/// </summary>
	public string ConstructImageClass(MapStyle layer)
	{
		var css = new CssBuilder();
		css.AddClass("profile-image")
			.AddClass("rounded-lg");

		if (Value == layer || (Value is null && layer == Default))
		{
			css.AddClass("selected");
		}

		return css.Build();
	}

	protected override void OnInitialized()
	{
		// Every member of MapStyle must have a key in MapLayers. Otherwise the indexer below
		// throws KeyNotFoundException during initialization.
		foreach (MapStyle layerStyle in Enum.GetValues(typeof(MapStyle)))
		{
			var details = MapLayers[layerStyle];
			// The resource key is built from the enum name. For example, MapboxDark looks up
			// "MapsLayers.MapboxDark.Label".
			details.Label = _L[$"MapsLayers.{Enum.GetName(layerStyle)}.Label"];
			// Writing the entry back keeps the new label stored whether MapLayerDetails is a class
			// or a struct.
			MapLayers[layerStyle] = details;
		}
	}

	private async Task OnChanged(MapStyle layer)
	{
		// Value is set locally before notifying the parent, so the highlight moves on the next
		// render even if the parent does not bind Value.
		Value = layer;
		await ValueChanged.InvokeAsync(layer);
	}

	private async Task UpdateDeviceSettings()
	{
		await UpdateDeviceSettingsCallBack.InvokeAsync();
	}

	private async Task HideAlert()
	{
		// The parent is told first, then the local flag is cleared so the alert disappears even if
		// the parent does not pass the value back.
		await ShowAlertChanged.InvokeAsync(false);
		ShowAlert = false;
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudGrid>(0);
		builder.AddAttribute(1, "Spacing", 0);
		builder.AddAttribute(2, "Justify", Justify.Center);
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(gridBuilder =>
		{
			// The sequence numbers inside the loop repeat for each item, which is the normal
			// pattern for looped render code.
			foreach (var layer in MapLayers.Values)
			{
				gridBuilder.OpenComponent<MudItem>(4);
				gridBuilder.AddAttribute(5, "xs", 5);
				gridBuilder.AddAttribute(6, "sm", 4);
				gridBuilder.AddAttribute(7, "Style", "max-width: 170px;");
				gridBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(itemBuilder =>
				{
					itemBuilder.OpenComponent<MudImage>(9);
					// Each loop iteration captures its own layer, so each image reports its own
					// style id. Because the callback is created with this component as receiver,
					// the component re-renders after OnChanged.
					itemBuilder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnChanged(layer.Id)));
					itemBuilder.AddAttribute(11, "ObjectFit", ObjectFit.Cover);
					itemBuilder.AddAttribute(12, "Width", (int?)170);
					itemBuilder.AddAttribute(13, "Height", (int?)110);
					itemBuilder.AddAttribute(14, "Src", layer.Image);
					itemBuilder.AddAttribute(15, "Alt", layer.Label);
					itemBuilder.AddAttribute(16, "Elevation", 25);
					itemBuilder.AddAttribute(17, "Class", ConstructImageClass(layer.Id));
					itemBuilder.CloseComponent();
				}));
				gridBuilder.CloseComponent();
			}
		}));
		builder.CloseComponent();
		builder.AddMarkupContent(18, "\r\n");
		builder.OpenComponent<MudStack>(19);
		builder.AddAttribute(20, "AlignItems", (AlignItems?)AlignItems.Baseline);
		builder.AddAttribute(21, "Justify", (Justify?)Justify.FlexEnd);
		builder.AddAttribute(22, "Class", "mr-3 profile-action-buttons-container");
		builder.AddAttribute(23, "Spacing", 1);
		builder.AddAttribute(24, "ChildContent", (RenderFragment)(stackBuilder =>
		{
			// The alert is only in the tree while ShowAlert is true. Its close icon routes through
			// HideAlert.
			if (ShowAlert)
			{
				stackBuilder.OpenComponent<MudAlert>(25);
				stackBuilder.AddAttribute(26, "Class", "my-3");
				stackBuilder.AddAttribute(27, "Severity", AlertSeverity);
				stackBuilder.AddAttribute(28, "Variant", Variant.Filled);
				stackBuilder.AddAttribute(29, "CloseIconClicked", EventCallback.Factory.Create<MudAlert>(this, HideAlert));
				stackBuilder.AddAttribute(30, "ContentAlignment", HorizontalAlignment.Center);
				stackBuilder.AddAttribute(31, "ShowCloseIcon", true);
				stackBuilder.AddAttribute(32, "ChildContent", (RenderFragment)(alertBuilder =>
				{
					alertBuilder.AddContent(33, AlertMessage);
				}));
				stackBuilder.CloseComponent();
			}

			stackBuilder.OpenComponent<MudButton>(34);
			stackBuilder.AddAttribute(35, "Variant", Variant.Filled);
			stackBuilder.AddAttribute(36, "Color", Color.Primary);
			// The button is disabled while an update is in progress, which blocks repeated clicks
			// until the parent clears the flag.
			stackBuilder.AddAttribute(37, "Disabled", ProcessingUpdateDeviceSettings);
			stackBuilder.AddAttribute(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, UpdateDeviceSettings));
			stackBuilder.AddAttribute(39, "Class", "ml-auto mb-2 mt-3");
			stackBuilder.AddAttribute(40, "ChildContent", (RenderFragment)(buttonBuilder =>
			{
				if (ProcessingUpdateDeviceSettings)
				{
					buttonBuilder.OpenComponent<MudProgressCircular>(41);
					buttonBuilder.AddAttribute(42, "Class", "ms-n1");
					buttonBuilder.AddAttribute(43, "Size", Size.Small);
					buttonBuilder.AddAttribute(44, "Indeterminate", true);
					buttonBuilder.CloseComponent();
					buttonBuilder.AddMarkupContent(45, "\r\n            ");
					buttonBuilder.OpenComponent<MudText>(46);
					buttonBuilder.AddAttribute(47, "Class", "ms-2");
					buttonBuilder.AddAttribute(48, "ChildContent", (RenderFragment)(textBuilder =>
					{
						textBuilder.AddContent(49, "Updating");
					}));
					buttonBuilder.CloseComponent();
					// Returning here keeps the "Update" text out of the button while the spinner
					// and "Updating" are shown.
					return;
				}

				buttonBuilder.OpenComponent<MudText>(50);
				buttonBuilder.AddAttribute(51, "ChildContent", (RenderFragment)(textBuilder =>
				{
					textBuilder.AddContent(52, "Update");
				}));
				buttonBuilder.CloseComponent();
			}));
			stackBuilder.CloseComponent();
		}));
		builder.CloseComponent();
	}
}
