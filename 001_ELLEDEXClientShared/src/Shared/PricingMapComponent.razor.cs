#nullable disable
using Blazor.Mapbox;
using Blazor.Mapbox.Events;
using Blazor.Mapbox.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using ELLEDEX.Client.Shared.Helper;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.BrandFilter;
using ELLEDEX.Shared.Models.Enum;
using ELLEDEX.Shared.Models.Event;
using ELLEDEX.Shared.Models.Options;
using ELLEDEX.Shared.Models.PriceBand;
using ELLEDEX.Shared.Models.Site;
using OneOf;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using MudBlazor.Services;

namespace ELLEDEX.Client.Shared.Shared;

/// <summary>
/// Implements IAsyncDisposable so that DisposeAsync can drop the preference subscriptions and the
/// geolocation handler when the component leaves the render tree.
/// </summary>
public class PricingMapComponent : ComponentBase, IAsyncDisposable
{
	// Dependency Injection
	[Inject]
	private IStringLocalizer<Global> _L { get; set; }

	[Inject]
	private IStorageService _storageService { get; set; }

	[Inject]
	private IUserPreferenceService _userPreferenceService { get; set; }

	[Inject]
	private IPriceRegionHelper _priceRegionHelper { get; set; }

	[Inject] private IPriceHelper _priceHelper { get; set; }

	[Inject]
	private ISessionService _sessionService { get; set; }

	[Inject]
	private IDeviceInfoProvider _deviceInfoProvider { get; set; }

	[Inject] 
	private AuthenticationStateProvider AuthProvider { get; set; }

	[Inject]
	private IBrowserViewportService _breakpointService { get; set; }

	[Inject]
	private IMMServerAPI _serverAPI { get; set; }

	[Inject]
	private IGeolocationService _geolocationService { get; set; }

	/// <summary>
	/// LoadOptions reads IsDarkMode from this during initialisation, so an ancestor must cascade a
	/// MudThemeProvider.
	/// </summary>
	[CascadingParameter]
	public MudThemeProvider _themeProvider {get; set;}

	// Parameters and Settings/Config 
	[Parameter]
	public EventCallback<PriceBandRegionEventCallback> OnSelectedRegionChange { get; set; }
	[Parameter]
	public EventCallback<SiteLabel> OnSiteClick { get; set; }
	[Parameter]
	public EventCallback<PriceRevealProperties> OnPriceReveal { get; set; }
	[Parameter]
	public EventCallback<bool> OnMapLoadCallback { get; set; }
	[Parameter]
	public EventCallback OnGeoCodeCallback { get; set; }
	/// <summary>
	/// Passed unchanged to the MapboxMap child in BuildRenderTree.
	/// </summary>
	[Parameter]
	public string Environment { get; set; }

	[Inject]
	public IMapBoxSettingsService Settings { get; set; }

	[Inject]
	private ApplicationSettings _settings { get; set; }
	[Parameter]
	public EventCallback<double> OnZoomChange { get; set; }

	[Parameter]
	public EventCallback<PriceBandRegionEventCallback> OnGlobalPriceBandsChange { get; set; }

	/// <summary>
	/// Zoom threshold used throughout: region queries and map population only happen when the zoom
	/// is strictly greater than this, and the same value goes into every layer style.
	/// </summary>
	private double MinZoomLevel => Settings.MinZoomLevel;
	private double ZoomLevelAfterRegionClick => Settings.ZoomLevelAfterRegionClick;
	private int AnimationDurationAfterRegionClick => Settings.AnimationDurationAfterRegionClick;

	// State backing fields
	private readonly Blazor.Mapbox.Options _mapOptions = new Blazor.Mapbox.Options
	{
		Style = MapStyleHelper.MapStyleToString(MapStyle.OpenStreetMapStreets)
	};
	/// <summary>
	/// Set by the component reference capture in BuildRenderTree, so it stays null until the first
	/// render has finished.
	/// </summary>
	private MapboxMap _Map;
	/// <summary>
	/// Written by every GetSource call and read by the next AddDotLayers call. It is one flag for
	/// all regions, so it reflects whichever region was built last.
	/// </summary>
	private bool _HasFilteredLayer;

	// Map state
	private readonly ConcurrentDictionary<int, byte> _displayedLayers = new ConcurrentDictionary<int, byte>();
	/// <summary>
	/// Region ids currently drawn with price-band layers. _displayedLayers above holds ids drawn as
	/// plain unselected dots. AddDotsToMap adds an id to one dictionary and removes it from the
	/// other, so after it runs the id is in only one of them. Only the keys are used, and the byte
	/// value is always 0.
	/// </summary>
	private readonly ConcurrentDictionary<int, byte> _displayedPriceBandLayers = new ConcurrentDictionary<int, byte>();
	/// <summary>
	/// Set to true at the end of PopulateMap and PopulateMapPriceForBandsWholeOfCountry. FuelChange
	/// and BrandFilterChange skip redrawing dots until it is true.
	/// </summary>
	private bool _hasMapBeenPopulated = false;
	/// <summary>
	/// Set on every mouse-down. HandleMapIdle reads it and resets it, and uses it to tell a drag
	/// from a move-end that had no pointer press.
	/// </summary>
	private bool _mapMoved = false;
	
	/// <summary>
	/// The last mouse-up, held until the next move-end. HandleMapIdle clears it when it finishes,
	/// so null there means the move did not follow a mouse release.
	/// </summary>
	private MapMouseEvent _lastMouseReleaseEvent;

	// Public properties
	public MapboxMap Map => _Map;

	/// <summary>
	/// Zero means no region is selected. ChangeSelectedRegion ignores a new id of 0, and
	/// HandleMapIdle treats 0 as the whole-country state.
	/// </summary>
	private int SelectedRegionId { get; set; }

	/// <summary>
	/// Zero means no fuel is chosen. SetPriceBandRegionsLayer and LoadAllPublicPricesForRegion do
	/// nothing while it is 0.
	/// </summary>
	private int SelectedFuelId { get; set; }

	private string SelectedRegionName { get; set; } = "";

	/// <summary>
	/// The last clicked, geocoded, tracked or user point. PointInRegion uses it to find the region
	/// after a load or a drag, and it is saved with the other selections.
	/// </summary>
	private MapGeometry SelectedPoint { get; set; } = new MapGeometry();
	/// <summary>
	/// The site whose label is open. CreateOrUpdateSelectedSiteLayer draws it, GetSource replaces
	/// it with the rebuilt feature when its region reloads, and GetPriceOrder gives it order 1.
	/// </summary>
	private SiteFeature SelectedSiteFeature { get; set; }
	/// <summary>
	/// The latest device position, drawn by LoadUserPositionGeoJson. It stays null until the first
	/// position update arrives.
	/// </summary>
	private MapGeometry _LastKnownUserPoint { get; set; }

	/// <summary>
	/// Null means every brand is shown. Otherwise it holds the brand ids to include, and sites of
	/// any other brand go to the faded filtered layer.
	/// </summary>
	private HashSet<int> _FilteredBrands { get; set; }

	/// <summary>
	/// Replaced at the start of each GetSource call with the bands of the selected region and fuel.
	/// CalculatePriceBand classifies prices against these bands.
	/// </summary>
	private List<PriceBand> _SelectedRegionPriceBands { get; set; }
	/// <summary>
	/// Set to true near the end of OnMapLoad. LoadUserPositionGeoJson draws nothing until then.
	/// </summary>
	public bool MapLoaded { get; private set; }

	// Subscriptions
	private Guid darkModeSubscription = Guid.Empty;
	/// <summary>
	/// Guid.Empty means no subscription was made. DisposeAsync unsubscribes only ids that differ
	/// from it.
	/// </summary>
	private Guid greyScaleModeSubscription = Guid.Empty;

	private readonly EventLimiter _eventLimiter = new EventLimiter();

	// Layout

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Sequence numbers 0 to 13 are fixed constants, one per frame, as Blazor's render-tree
		// diffing needs them to match frames across renders.
		builder.AddMarkupContent(0, "<div id=\"site-label-popup\" class=\"border site-label-popup\"></div>\r\n");
		builder.OpenComponent<MapboxMap>(1);
		builder.AddAttribute(2, "Options", _mapOptions);
		builder.AddAttribute(3, "Width", "100%");
		builder.AddAttribute(4, "Height", "100%");
		builder.AddAttribute(5, "AccessToken", "YOUR_MAPBOX_ACCESS_TOKEN");
		// The map's load event starts the whole bootstrap in OnMapLoad. The geocoder and
		// geotracker events only update SelectedPoint.
		builder.AddAttribute(6, "OnLoad", EventCallback.Factory.Create<EventArgs>(this, OnMapLoad));
		builder.AddAttribute(7, "OnGeoCode", EventCallback.Factory.Create<GeoCodeFeature>(this, OnGeoCode));
		builder.AddAttribute(8, "OnGeoTracker", EventCallback.Factory.Create<GeoCodeFeature>(this, OnGeoTracker));
		builder.AddAttribute(9, "Environment", Environment);
		builder.AddAttribute(10, "StartingLat", Settings.StartingLat);
		builder.AddAttribute(11, "StartingLng", Settings.StartingLng);
		builder.AddAttribute(12, "StartingZoom", Settings.StartingZoom);
		// Runs after the child is rendered, so methods called before that point see a null _Map.
		builder.AddComponentReferenceCapture(13, value => _Map = (MapboxMap)value);
		builder.CloseComponent();
	}

	// Lifecycle Methods

	protected override async Task OnInitializedAsync()
	{
		// The theme button state is set to true here and back to false in OnMapLoad,
		// HandleStyleLoad and DisposeAsync, which brackets the map and style loading.
		_userPreferenceService.SetThemeButtonState(true);
		// LoadOptions fills _mapOptions with the saved view and style. LoadMapSelectedItems
		// restores the fuel, region, point and site that OnMapLoad later uses to rebuild the map.
		await LoadOptions();
		await LoadMapSelectedItems();

		// The returned ids are kept so that DisposeAsync can remove exactly these handlers.
		darkModeSubscription = _userPreferenceService.Subscribe(
			IUserPreferenceService.Events.DarkModeChanged,
			EventCallback.Factory.Create<bool>(this, HandleDarkModeChange)
		);

		greyScaleModeSubscription = _userPreferenceService.Subscribe(
			IUserPreferenceService.Events.GreyScaleModeChanged,
			EventCallback.Factory.Create<bool>(this, HandleGreyScaleModeChange)
		);
	}

	/// <summary>
	/// Unsubscribes, resets the theme button state, then detaches the position handler before
	/// stopping the watch, so a late position update does not reach this component.
	/// </summary>
	public async ValueTask DisposeAsync()
	{
		if (darkModeSubscription != Guid.Empty)
		{
			_userPreferenceService.UnSubscribe(
				IUserPreferenceService.Events.DarkModeChanged,
				darkModeSubscription
			);
		}

		if (greyScaleModeSubscription != Guid.Empty)
		{
			_userPreferenceService.UnSubscribe(
				IUserPreferenceService.Events.GreyScaleModeChanged,
				greyScaleModeSubscription
			);
		}
		_userPreferenceService.SetThemeButtonState(false);

		if (_geolocationService != null)
		{
			_geolocationService.GeolocationChanged -= GeolocationService_GeolocationChanged;
			await _geolocationService.StopWatchingPosition();
		}
	}

	/// <summary>
	/// Returns false when the principal has no identity as well as when it is not authenticated.
	/// </summary>
	private async Task<bool> IsLoggedIn()
	{
		var authenticationState = await AuthProvider.GetAuthenticationStateAsync();
		return authenticationState.User.Identity?.IsAuthenticated ?? false;
	}

	// ====== Map bootstrap ======

	public async void OnMapLoad()
	{
		// The order matters. LoadBaseMap adds the images, the counties layer and the static
		// selection layers, and LoadMapDetails then queries that counties layer to find the
		// region.
		await _Map.AddGeocoder("geocoder");
		await LoadBaseMap();

		// True when geolocation was already tried in this session, or when the user is coming back
		// from signing in. The parent receives this value, and the session flag is then set so
		// that later loads report true.
		var loadedUserPosition = _sessionService.UserAttemptedGeolocation();

		// The signing-in flag is one-shot: it is cleared as soon as it is read.
		if (await _storageService.UserSigningIn())
		{
			await _storageService.SetUserSigningIn(false);
			loadedUserPosition = true;
		}

		await OnMapLoadCallback.InvokeAsync(loadedUserPosition);

		_sessionService.SetUserAttemptedGeolocation(true);

		await LoadMapDetails();

		// Reopens the label of a site restored from storage. Auto reveal comes from the saved
		// setting or, failing that, from the one-shot after-login flag, which is cleared either
		// way.
		if (SelectedSiteFeature != null)
		{
			var autoReveal = await GetAutoReveal();
			if (!autoReveal)
			{
				autoReveal = await _storageService.GetUserPriceRevealAfterLogin();
			}

			await _storageService.SetUserPriceRevealAfterLogin(false);

			var siteLabel = SelectedSiteFeature.SiteProperties != null
				? await CreateSiteLabel(SelectedSiteFeature.SiteProperties)
				: new SiteLabel();

			siteLabel = await GetPriceLabel(siteLabel, autoReveal);
			await OnSiteClick.InvokeAsync(siteLabel);
		}

		// Listeners are attached only here, so none of these handlers can run before the initial
		// load and population above have finished.
		await _Map.AddListener(MapboxMap.Events.StyleLoad, HandleStyleLoad);
		await _Map.AddListener(MapboxMap.Events.MouseDown, HandleMapStartMove);
		await _Map.AddListener(MapboxMap.Events.MouseUp, HandleMouseUp);
		await _Map.AddListener(MapboxMap.Events.MoveEnd, HandleMapIdle);
		await _Map.AddListener(MapboxMap.Events.ZoomEnd, HandleZoomChange);
		_userPreferenceService.SetThemeButtonState(false);
		
		// Called directly once, so the parent learns the starting zoom without waiting for a zoom
		// gesture.
		HandleZoomChange();
		
		// Must be set before LoadUserPositionGeoJson, which draws nothing while MapLoaded is
		// false.
		MapLoaded = true;
		await LoadUserPositionGeoJson();
		await StartWatchingPosition();
	}

	public async void HandleStyleLoad()
	{
		// A new style drops the custom layers added before it, so the user-location layer flag is
		// reset. LoadBaseMap and LoadMapDetails then rebuild the images, sources and layers.
		layerLoaded = false;
		await LoadBaseMap();
		await LoadMapDetails();
		_userPreferenceService.SetThemeButtonState(false);
	}

	private async Task OnGeoCode(GeoCodeFeature point)
	{
		// Only records the point and notifies the parent. The region change happens on the next
		// move-end, when HandleMapIdle calls PointInRegion with this point.
		SelectedPoint = point.Geometry;
		await OnGeoCodeCallback.InvokeAsync();
	}

	private void OnGeoTracker(GeoCodeFeature point)
	{
		// Unlike OnGeoCode, this does not notify the parent.
		SelectedPoint = point.Geometry;
	}

	// Event Handlers
	private void HandleMapStartMove()
	{
		// Also set by a press that does not drag. HandleMapIdle takes the value and resets it.
		_mapMoved = true;
	}

	private async void HandleMouseUp(MapMouseEvent mouseEvent)
	{
		// Nothing is done here. HandleMapIdle reads the stored event on the next move-end, so
		// region and site handling run once the camera has settled.
		_lastMouseReleaseEvent = mouseEvent;
	}

	/// <summary>
	/// Returns true whenever the click lands on a rendered county while zoom is above MinZoomLevel,
	/// even if that region was already selected. HandleSiteClick uses the result to decide whether
	/// to query sites.
	/// </summary>
	private async Task<bool> HandleRegionClick(MapMouseEvent pointData, bool mapMoved)
	{
		try
		{
			if (await _Map.GetZoom() > MinZoomLevel)
			{
				SelectedPoint = new MapGeometry("Point", pointData.LngLat.Lng, pointData.LngLat.Lat);

				var queryOptions = new QueryRenderedFeaturesOptions
				{
					Layers = new[] { "counties" }
				};

				var features = await _Map.QueryRenderedFeatures<RegionFeature>(pointData.Point, queryOptions);

				if (features.Length > 0)
				{
					var clickedRegion = features[0];
					if (clickedRegion.Properties.RegionId != SelectedRegionId)
					{
						// The old id is captured before it is overwritten, so ChangeSelectedRegion
						// can compare the old and new regions.
						var previousRegionId = SelectedRegionId;
						SelectedRegionId = clickedRegion.Properties.RegionId;
						SelectedRegionName = clickedRegion.Properties.Name;

						await ChangeSelectedRegion(previousRegionId, SelectedRegionId, clickedRegion.Properties.Name);
					}
					return true;
				}
				else
				{
					// No features found at click point: save and bail
					await SaveMapSelectedItems();
				}
			}
		}
		catch (ObjectDisposedException)
		{
			// Bail if disposed
		}
		return false;
	}

	/// <summary>
	/// If the user zooms well out and any region is clicked, zoom them in
	/// </summary>
	/// <param name="pointData"></param>
	private async Task HandleRegionClickWhenZoomedOut(MapMouseEvent pointData)
	{
		try
		{
			if (_Map == null)
			{
				return;
			}

			var zoomLevel = await _Map.GetZoom();

			SelectedPoint = new MapGeometry("Point", pointData.LngLat.Lng, pointData.LngLat.Lat);

			var features = await _Map.QueryRenderedFeatures<RegionFeature>(pointData.Point, new QueryRenderedFeaturesOptions { Layers = new[] { "counties" } });
			// Example: with ZoomLevelAfterRegionClick 10, a click on a county at zoom 6 flies to
			// zoom 10 over AnimationDurationAfterRegionClick milliseconds. The same click at zoom
			// 11 leaves the camera alone.
			if (features.Length != 0 && zoomLevel < ZoomLevelAfterRegionClick)
			{
				await GoTo(pointData.LngLat, ZoomLevelAfterRegionClick, AnimationDurationAfterRegionClick);
			}
		}
		catch (ObjectDisposedException)
		{
		}
	}

	private async Task HandleSiteClick(MapMouseEvent pointData, bool regionSelected)
	{
		SiteLabel siteLabel = null;

		if (regionSelected)
		{
			// Queries the dots layer of every displayed region of both kinds. "Layer_{id}" is the
			// DotsLayer name from GetLSName.
			var queryOptions = new QueryRenderedFeaturesOptions
			{
				Layers = [.. _displayedLayers.Keys
					.Concat(_displayedPriceBandLayers.Keys)
					.Select(k => $"Layer_{k}")]
			};

			SiteFeature[] siteFeatures;

			try
			{
				// Any failure of the query is treated as a click on no site.
				siteFeatures = await _Map.QueryRenderedFeatures<SiteFeature>(pointData.Point, queryOptions);
			}
			catch
			{
				siteFeatures = [];
			}

			// Stored as the selection even when it is null, so a click on empty ground clears the
			// previous site.
			var siteFeature = SelectedSiteFeature = GetTopSiteFeature(siteFeatures);

			if (siteFeature != null)
			{
				SelectedPoint = siteFeature.Geometry;
				var autoReveal = await GetAutoReveal();

				siteLabel = siteFeature.SiteProperties != null
					? await CreateSiteLabel(siteFeature.SiteProperties)
					: new SiteLabel();

				siteLabel = await GetPriceLabel(siteLabel, autoReveal);
			}
		}
		else
		{
			SelectedSiteFeature = null;
		}

		// Always runs, whether or not a site was hit. When nothing was hit, the selected-site
		// layer is emptied, storage is updated and the parent receives a null label.
		await CreateOrUpdateSelectedSiteLayer();
		await SaveMapSelectedItems();
		await SaveMapViewToStorage();
		await OnSiteClick.InvokeAsync(siteLabel);
	}

	private async Task ChangeSelectedRegion(int oldRegionId, int newRegionId, string regionName)
	{
		// Zero is never a valid new region, so nothing changes.
		if (newRegionId == 0)
		{
			return;
		}

		// In whole-country mode, PopulateMapPriceForBandsWholeOfCountry manages the price-band
		// layers, so a click only changes the selection fields.
		if (_settings.PriceBandsWholeOfCountry)
		{
			return;
		}

		if (newRegionId != oldRegionId)
		{
			// Other price-band regions are turned back into unselected dots before the new region
			// is drawn with prices.
			await RemoveUnselectedPriceBandRegions(newRegionId);
			await ShowPricingRegionOnMap(newRegionId, SelectedFuelId);

			var pricingRegion = await _priceRegionHelper.GetRegionPriceBands(newRegionId, SelectedFuelId);
			await SelectedRegionChange(newRegionId, regionName, pricingRegion);
		}
		else
		{
			await ShowPricingRegionOnMap(newRegionId, SelectedFuelId);
		}
	}

	/// <summary>
	/// The Map is now idle of view movements and clicks
	/// Event to handle changes when Pan or Zoom change
	/// Load data when zoomed in
	/// </summary>
	private async void HandleMapIdle()
	{
		// The flag is read into a local and reset at once, so the next gesture starts from false.
		var localMapMoved = _mapMoved;
		if (_mapMoved)
		{
			_mapMoved = false;
		}

		// Startup path: no click and no drag, for example the first move-end after load.
		if (_lastMouseReleaseEvent == null && !localMapMoved && _Map != null)
		{
			// Main Entry point for app, show starting location if location picker and haven't approved/denied, or haven't been able to identify current position
			var point = await _Map.GetCenter();

			// Exact float equality, which holds only while the centre is still exactly the
			// configured starting point. Any pan away from it makes this false.
			var defaultLocationSelected = point.Lat == (float)_settings.StartingLat && point.Lng == (float)_settings.StartingLng;
			var wholeRegionSelected = SelectedRegionId == 0;

			if (defaultLocationSelected || (_settings.PriceBandsWholeOfCountry && wholeRegionSelected))
			{
				var newRegion = new Region()
				{
					RegionId = _settings.StartingRegionId,
					RegionName = _settings.StartingRegionName
				};

				// initialLoad is true, so bands are fetched and the parent is notified even in
				// whole-country mode.
				await SelectRegion(newRegion, true);

				await PopulateMap(false);
				await SaveMapViewToStorage();
				await SaveMapSelectedItems();
				return;
			}
		}

		if (_lastMouseReleaseEvent != null)
		{
			// A click first tries to select a region, and the result decides whether
			// HandleSiteClick looks for a site or clears the selection.
			var regionSelected = await HandleRegionClick(_lastMouseReleaseEvent, localMapMoved);
			await HandleSiteClick(_lastMouseReleaseEvent, regionSelected);
		}

		if (localMapMoved)
		{
			if (_lastMouseReleaseEvent == null)
			{
				// After a drag with no recorded release, the region is found again from
				// SelectedPoint. Null means the point is off-screen or zoom is too low, and the
				// selection is then kept.
				var region = await PointInRegion(SelectedPoint, SelectedRegionId);
				if (region != null)
				{
					await SelectRegion(region, false);
				}
			}

			// Load the map
			if (_lastMouseReleaseEvent == null || _settings.PriceBandsWholeOfCountry)
			{
				// After a drag, visible regions are repopulated when there was no release event,
				// or always in whole-country mode.
				await PopulateMap(false);
			}

			await SaveMapViewToStorage();
			await SaveMapSelectedItems();
		}
		else if (_lastMouseReleaseEvent != null)
		{
			// A click without a drag may zoom the camera in.
			await HandleRegionClickWhenZoomedOut(_lastMouseReleaseEvent);
		}

		// Cleared so the next move-end without a mouse-up is not treated as a click.
		_lastMouseReleaseEvent = null;
	}

	private async ValueTask SelectRegion(Region newRegion, bool initialLoad = false)
	{
		// A null region or the same id changes nothing. In whole-country mode, only the initial
		// load fetches bands and notifies the parent.
		if (newRegion != null && SelectedRegionId != newRegion.RegionId)
		{
			SelectedRegionId = newRegion.RegionId;
			SelectedRegionName = newRegion.RegionName;

			if (!_settings.PriceBandsWholeOfCountry || initialLoad)
			{
				var pricingRegion = await _priceRegionHelper.GetRegionPriceBands(newRegion.RegionId, SelectedFuelId);
				await SelectedRegionChange(newRegion.RegionId, newRegion.RegionName, pricingRegion);
			}
		}
	}

	/// <summary>
	/// Writes the zoom and centre that LoadOptions restores on the next initialisation. Nothing is
	/// saved when the centre is null.
	/// </summary>
	private async Task SaveMapViewToStorage()
	{
		var zoom = await _Map.GetZoom();
		var center = await _Map.GetCenter();

		if (center != null)
		{
			var currentMapView = new LngLatZoom()
			{
				Zoom = zoom,
				Center = center
			};

			await _storageService.SaveMapView(currentMapView);
		}
	}

	/// <summary>
	/// Mirrors LoadMapSelectedItems, so the fields saved here are the ones restored at the next
	/// start.
	/// </summary>
	private ValueTask SaveMapSelectedItems()
	{
		var selectedItems = new MapSelectedItems
		{
			FuelId = SelectedFuelId,
			RegionId = SelectedRegionId,
			RegionName = SelectedRegionName,
			Point = SelectedPoint,
			SiteFeature = SelectedSiteFeature
		};

		return _storageService.SaveMapSelectedItems(selectedItems);
	}

	/// <summary>
	/// Returns the first rendered county under the point. It returns null when the point or its
	/// coordinates are missing, when zoom is at or below MinZoomLevel, or when no county is
	/// rendered there, for example because the point is off-screen.
	/// </summary>
	private async Task<Region> PointInRegion(MapGeometry selectedPoint, int RegionToCheck)
	{
		if (selectedPoint != null && selectedPoint.Coordinates != null)
		{
			// Don't do this if zoomed out too far
			if (await _Map.GetZoom() > MinZoomLevel)
			{
				var queryOptions = new QueryRenderedFeaturesOptions
				{
					Layers = new[] { "counties" }
				};

				// LngLat takes floats, so the stored doubles are narrowed here.
				var point = new LngLat((float)selectedPoint.Longitude, (float)selectedPoint.Latitude);

				var features = await _Map.QueryRenderedFeatures<RegionFeature>(point, queryOptions);

				if (features.Any())
				{
					return new Region { RegionId = features[0].Properties.RegionId, RegionName = features[0].Properties.Name };
				}

				return null;
			}
		}

		return null;
	}

	/// <summary>
	/// Shows the sites of a pricing region on the map with their price bands.
	/// </summary>
	/// <param name="regionId"></param>
	/// <param name="fuelId"></param>
	private async Task<bool> ShowPricingRegionOnMap(int regionId, int fuelId)
	{
		// Fetches the sites of one region for the fuel. In a "uk" deployment, public prices are
		// loaded before AddDotsToMap, whose GetSource reads prices through GetCachedPrice.
		var pricingRegion = await _priceRegionHelper.GetPriceBandRegionSites(regionId, fuelId);

		if (string.Equals(_settings.DeploymentType, "uk", StringComparison.CurrentCultureIgnoreCase))
		{
			var siteIds = pricingRegion.Sites.Where(s => s.Public).Select(s => s.Id).ToList();
			await LoadAllPublicPricesForRegion(siteIds, fuelId);
		}

		// Add the pricing region to the map as a price band layer
		await AddDotsToMap(pricingRegion, true);

		return true;
	}

	private async Task<bool> ShowPricingRegionsOnMap(List<int> regionIds, int fuelId)
	{
		// The multi-region form of ShowPricingRegionOnMap. It makes one site fetch and one
		// public-price load for all the regions, then draws each region as a price-band layer.
		var pricingRegions = await _priceRegionHelper.GetPriceBandRegionSites(regionIds, fuelId);

		if (string.Equals(_settings.DeploymentType, "uk", StringComparison.CurrentCultureIgnoreCase))
		{
			var siteIds = pricingRegions.SelectMany(r => r.Sites).Where(s => s.Public).Select(s => s.Id).ToList();
			await LoadAllPublicPricesForRegion(siteIds, fuelId);
		}

		foreach (var pricingRegion in pricingRegions)
		{
			await AddDotsToMap(pricingRegion, true);
		}

		return true;
	}
	
	private async Task LoadAllPublicPricesForRegion(List<int> siteIds, int fuelId)
	{
		// An empty id list or fuel 0 skips the request.
		if (siteIds.Any() && fuelId != 0)
		{
			await _priceHelper.LoadPublicPrices(siteIds, fuelId);
		}
	}

	private async Task<bool> RemoveUnselectedPriceBandRegions(int selectedRegionId)
	{
		if (!_displayedPriceBandLayers.IsEmpty)
		{
			// Keys returns a snapshot of the ConcurrentDictionary, so removing entries inside the
			// loop does not disturb it.
			foreach (var regionId in _displayedPriceBandLayers.Keys)
			{
				if (regionId != selectedRegionId)
				{
					await RemoveLayer(regionId);
					_displayedPriceBandLayers.TryRemove(regionId, out _);
					var pricingRegionFromCache = await _priceRegionHelper.GetPricingRegion(regionId);
					// The region is redrawn from the cached pricing region as plain unselected
					// dots, which moves its id into _displayedLayers.
					await AddDotsToMap(pricingRegionFromCache, false);
				}
			}
		}

		return true;
	}

	private async Task AddDotsToMap(PricingRegion region, bool IsPriceBand)
	{
		try
		{
			// A missing region or id 0 is ignored, and neither dictionary changes.
			if (region == null || region.PricingRegionId == 0)
			{
				return;
			}

			// Adding sources before the style has finished loading would fail, so this waits
			// first.
			await _Map.WaitForStyleLoaded();

			var source = await GetSource(region, IsPriceBand, _FilteredBrands);

			// Removes any existing layers and sources for the region before adding them again
			// under the same names.
			await RemoveLayer(region.PricingRegionId);
			await _Map.AddJsonSource(GetLSName(LSNameEnum.DotsSource, region.PricingRegionId), source.Sites.Data);

			if (IsPriceBand && source.FilteredSites != null)
			{
				await _Map.AddJsonSource(GetLSName(LSNameEnum.FilteredSource, region.PricingRegionId), source.FilteredSites.Data);
			}

			if (IsPriceBand)
			{
				await _Map.AddJsonSource(GetLSName(LSNameEnum.PriceSource, region.PricingRegionId), source.SitesPrices.Data);
			}

			await AddDotLayers(region.PricingRegionId, IsPriceBand);

			// Bookkeeping happens only after the sources and layers were added, so an
			// ObjectDisposedException leaves both dictionaries as they were.
			if (IsPriceBand)
			{
				_displayedPriceBandLayers.TryAdd(region.PricingRegionId, 0);
				_displayedLayers.TryRemove(region.PricingRegionId, out _);
			}
			else
			{
				_displayedLayers.TryAdd(region.PricingRegionId, 0);
				_displayedPriceBandLayers.TryRemove(region.PricingRegionId, out _);
			}
		}
		catch (ObjectDisposedException)
		{
		}
	}

	private async Task AddDotLayers(int regionId, bool IsPriceBand)
	{
		var greyScale = await _storageService.GetGreyScaleOption();
		var markerStyle = greyScale ? MarkerStyle.Grey : MarkerStyle.Color;
		// The pointer cursor over dots is enabled only outside the MAUI app and at the MdAndUp
		// breakpoint or wider.
		var enableCursorPointer = !_deviceInfoProvider.IsMauiApp() && await _breakpointService.IsBreakpointWithinWindowSizeAsync(Breakpoint.MdAndUp);

		string beforeId;
		if (IsPriceBand)
		{
			beforeId = "Layer_userSelect"; //Ensure pricing region is behind main popup
		}
		else
		{
			beforeId = $"Layer_{SelectedRegionId}"; //Ensure unwanted is behind pricing region
		}

		if (IsPriceBand)
		{
			if (_HasFilteredLayer)
			{
				// The faded filtered-brands layer, at opacity 0.2, is drawn only when the last
				// GetSource call found sites excluded by the brand filter.
				await _Map.AddLayerString(GetLSName(LSNameEnum.FilteredLayer, regionId), MapLayerStyleHelper.GetFilteredDotMapStyle(
					GetLSName(LSNameEnum.FilteredLayer, regionId),
					GetLSName(LSNameEnum.FilteredSource, regionId),
					0.2, markerStyle, Settings.MinZoomLevel),
					false, beforeId);
			}

			// These inline ids are the same strings GetLSName returns for DotsLayer and
			// DotsSource, which lets RemoveLayer find them.
			await _Map.AddLayerString($"Layer_{regionId}", MapLayerStyleHelper.GetDotMapStyle(
				$"Layer_{regionId}",
				$"Source_{regionId}",
				markerStyle, Settings.MinZoomLevel),
				enableCursorPointer, beforeId);

			// Added without a beforeId, so the price labels sit above the layers already present.
			await _Map.AddLayerString($"Layer_{regionId}_Price", MapLayerStyleHelper.GetPriceMapStyle(
				GetLSName(LSNameEnum.PriceLayer, regionId),
				GetLSName(LSNameEnum.PriceSource, regionId),
				markerStyle, Settings.MinZoomLevel),
				false);
		}
		else
		{
			await _Map.AddLayerString($"Layer_{regionId}", MapLayerStyleHelper.GetUnselectedMapStyle(
				$"Layer_{regionId}",
				$"Source_{regionId}", Settings.MinZoomLevel

				),
				enableCursorPointer, beforeId);
		}
	}

	/// <summary>
	/// Single naming scheme for every per-region layer and source. For region 12, DotsLayer is
	/// "Layer_12", PriceSource is "Source_12_Price" and FilteredLayer is "LayerFiltered_12".
	/// </summary>
	private static string GetLSName(LSNameEnum layerSourceNameEnum, int regionId)
	{
		return layerSourceNameEnum switch
		{
			LSNameEnum.PriceLayer => $"Layer_{regionId}_Price",
			LSNameEnum.PriceSource => $"Source_{regionId}_Price",
			LSNameEnum.DotsLayer => $"Layer_{regionId}",
			LSNameEnum.DotsSource => $"Source_{regionId}",
			LSNameEnum.FilteredLayer => $"LayerFiltered_{regionId}",
			LSNameEnum.FilteredSource => $"SourceFiltered_{regionId}",
			_ => "",
		};
	}

	private async ValueTask<FilteredSource> GetSource(PricingRegion region, bool IsPriceBand, HashSet<int> brandsToInclude)
	{
		// The bands always come from the selected region, even when another region is being built,
		// and CalculatePriceBand uses them for every site.
		var priceBandsForRegion = await _priceRegionHelper.GetPriceBands(SelectedRegionId, SelectedFuelId);
		_SelectedRegionPriceBands = priceBandsForRegion?.PriceBands;

		var sites = new SiteFeatureCollection
		{
			Type = "FeatureCollection"
		};

		var filteredSites = new SiteFeatureCollection
		{
			Type = "FeatureCollection"
		};

		var sitePrices = new SiteFeatureCollection
		{
			Type = "FeatureCollection"
		};

		if (region != null && region.Sites != null)
		{
			foreach (var site in region.Sites)
			{
				// Unselected regions skip price lookup and keep the band stored on the site. Price
				// "0" is the marker for "no price" throughout.
				var price = IsPriceBand ? await GetPrice(site.Id, SelectedFuelId, site.Public) : "0";
				var priceBand = IsPriceBand ? await CalculatePriceBand(site, price, IsPriceBand) : site.PriceBand;

				// If the band couldn't be found for a known price, default to white flag
				if (priceBand == 0 && price != "0")
				{
					priceBand = 6;
				}

				// For price-band regions, Order starts from the band (GetOrder), and priced sites
				// overwrite it below with their price order.
				var feature = new SiteFeature
				{
					Type = "Feature",
					Geometry = new MapGeometry("Point", site.Longitude, site.Latitude),
					SiteProperties = new SiteProperties()
					{
						SiteId = site.Id,
						Address = site.Address,
						Name = site.Name,
						BrandId = site.BrandId,
						BrandLogoId = site.BrandLogoId,
						Public = site.Public,
						PriceBand = priceBand,
						TimeStamp = site.PriceBandLastUpdatedDate,
						Order = IsPriceBand ? GetOrder(site.PriceBand) : 0, // Shouldn't need to order Nearest Site 
						RegionId = region.PricingRegionId,
						CollectionMethod = site.CollectionMethod,
						FuelId = site.FuelId
					}
				};

				// Brand filtering applies only to price-band regions. Unselected regions put every
				// site in the main collection.
				if (!IsPriceBand || brandsToInclude == null || brandsToInclude.Contains(site.BrandId))
				{
					sites.SiteFeatures.Add(feature);
				}
				else
				{
					filteredSites.SiteFeatures.Add(feature);
				}

				if (IsPriceBand)
				{
					// Only include price for PriceBands
					if (brandsToInclude == null || brandsToInclude.Contains(site.BrandId))
					{
						// The same feature object also sits in the sites collection, and
						// serialisation happens after the loop, so the price and the price order
						// appear in both serialised collections.
						if (!price.Equals("0"))
						{
							feature.SiteProperties.Order = GetPriceOrder(price, site.Id);
							feature.SiteProperties.Price = price;
							sitePrices.SiteFeatures.Add(feature);
						}
					}
				}

				// If we previously selected a nearestSite, that has now been reloaded we need to update it, and refresh the layer 
				if (SelectedSiteFeature != null && SelectedSiteFeature.SiteProperties.SiteId == site.Id)
				{
					// The selected-site layer is redrawn only when the reloaded band differs from
					// the stored one. The selection object is swapped in either way.
					var refreshUserSelect = SelectedSiteFeature.SiteProperties.PriceBand != priceBand;

					SelectedSiteFeature = feature;

					if (refreshUserSelect)
					{
						await CreateOrUpdateSelectedSiteLayer();
					}
				}
			}
		}

		var source = new FilteredSource();

		source.Sites = new Source
		{
			Type = "geojson",
			Data = JsonSerializer.Serialize(sites)
		};

		// The flag is set on every call, so building a region with no filtered sites clears it for
		// the next AddDotLayers call.
		if (filteredSites.SiteFeatures.Any())
		{
			_HasFilteredLayer = true;
			source.FilteredSites = new Source
			{
				Type = "geojson",
				Data = JsonSerializer.Serialize(filteredSites)
			};
		}
		else
		{
			_HasFilteredLayer = false;
		}

		if (IsPriceBand)
		{
			source.SitesPrices = new Source
			{
				Type = "geojson",
				Data = JsonSerializer.Serialize(sitePrices)
			};
		}

		return source;
	}

	/// <summary>
	/// Example: price "145.9" gives order 1459, and the selected site gives 1 whatever its price.
	/// </summary>
	private int GetPriceOrder(string price, int siteId)
	{
		if (SelectedSiteFeature != null && siteId == SelectedSiteFeature.SiteProperties.SiteId)
		{
			return 1; // Selected site is always shown first
		}

		if (double.TryParse(price, out var result))
		{
			return (int)(result * 10);
		}

		return 99999; // Sites with no price are shown last
	}

	/// <summary>
	/// Returns the cached price formatted by FormatPrice, or "0" when nothing is cached.
	/// </summary>
	private async Task<string> GetPrice(int SiteId, int FuelId, bool Public)
	{
		var priceResult = await _priceHelper.GetCachedPrice(SiteId, FuelId);

		return FormatPrice(priceResult?.Price);
	}

	/// <summary>
	/// Prices are held in tenths. For example, 1459 becomes "145.9", 1450 becomes "145.0", and 5
	/// becomes ".5" because the "###.0" format has no leading zero. Null becomes the "0" no-price
	/// marker.
	/// </summary>
	private static string FormatPrice(int? price)
	{
		return price.HasValue
			? ((decimal)price.Value / 10).ToString("###.0")
			: "0";
	}

	/// <summary>
	/// Null gives an empty string, and an unknown id gives null from SingleOrDefault. Duplicate
	/// matches, or a missing config or FuelTypes list, throw inside the try and give an empty
	/// string.
	/// </summary>
	private async ValueTask<string> FormatFuelId(int? fuelId)
	{
		if (fuelId == null)
		{
			return string.Empty;
		}

		var pricingMapConfig = await _storageService.GetPricingMapConfig();

		try
		{
			return pricingMapConfig.FuelTypes
				.SingleOrDefault(ft => ft.FuelId == fuelId)?.Name;
		}
		catch
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Maps a one-letter collection code to display text. "C" and "V" share a label, and any other
	/// code gives an empty string.
	/// </summary>
	private static string FormatCollectionMethod(string method)
	{
		return method switch
		{
			"E" => "Electronic feed",
			"P" => "Public domain",
			"C" => "Crowd sourced",
			"V" => "Crowd sourced",
			"M" => "Manual feed",
			"N" => "User Entry",
			_ => string.Empty,
		};
	}

	/// <summary>
	/// Band 1 gets the highest order, 100, and band 5 gets 50. Any other band gets 0.
	/// </summary>
	private static int GetOrder(int PriceBandId)
	{
		return PriceBandId switch
		{
			1 => 100,
			2 => 90,
			3 => 70,
			4 => 60,
			5 => 50,
			_ => 0
		};
	}

	/// <summary>
	/// Removes the layers and sources of every tracked region of both kinds and empties both
	/// dictionaries. The fuel id does not affect what is removed.
	/// </summary>
	private async Task ClearMapLayers(int fuelId)
	{
		// Remove all displayed layers and sources
		if (_displayedLayers.Count > 0)
		{
			foreach (var layerKey in _displayedLayers.Keys)
			{
				await RemoveLayer(layerKey);
			}

			// Clear the dictionary
			_displayedLayers.Clear();
		}

		if (_displayedPriceBandLayers.Count > 0)
		{
			foreach (var layerKey in _displayedPriceBandLayers.Keys)
			{
				await RemoveLayer(layerKey);
			}

			// Clear the dictionary
			_displayedPriceBandLayers.Clear();
		}
	}

	/// <summary>
	/// Returns the feature with the largest Order, keeping the earliest one on a tie. Example:
	/// orders 50, 100 and 100 give index 1. If no order is above 0, the first feature is returned.
	/// </summary>
	private static SiteFeature GetTopSiteFeature(IList<SiteFeature> siteFeatures)
	{
		if (siteFeatures == null || siteFeatures.Count == 0)
		{
			return null;
		}

		var topOrder = 0;
		var topIndex = 0;
		for (var i = 0; i < siteFeatures.Count; i++)
		{
			if (siteFeatures[i].SiteProperties.Order > topOrder)
			{
				topOrder = siteFeatures[i].SiteProperties.Order;
				topIndex = i;
			}
		}

		return siteFeatures[topIndex];
	}

	private async Task<SiteLabel> GetPriceLabel(SiteLabel siteLabel, bool revealPrice)
	{
		/* If band 0 needs to find it from the pricingmap (This would happen if it was clicked or revealed before the pricebands loaded) */
		if (siteLabel.PriceBand == 0 && siteLabel.RegionId > 0)
		{
			var pricingMapBand = (await _priceRegionHelper.GetPriceBands(siteLabel.RegionId, SelectedFuelId))?.SiteBands?.FirstOrDefault(s => s.SiteId == siteLabel.SiteId);

			if (pricingMapBand != null)
			{
				siteLabel.PriceBand = pricingMapBand.Band;
			}
		}

		// The price request carries the login state and the reveal choice. Null means no price
		// record is available.
		var priceResponse = await GetSitePrice(siteLabel.SiteId, SelectedFuelId, siteLabel.Public, revealPrice);

		if (priceResponse != null)
		{
			// Refresh the price layer of the selected region with the newly loaded price
			var selectedRegion = await _priceRegionHelper.GetPricingRegion(SelectedRegionId);
			// Rebuilds the selected region's price source so that a newly revealed price appears
			// on the map at once.
			var source = await GetSource(selectedRegion, true, _FilteredBrands);
			await _Map.AddJsonSource($"Source_{SelectedRegionId}_Price", source.SitesPrices.Data);

			if (priceResponse.Price != null)
			{
				siteLabel.Price = FormatPrice(priceResponse.Price);
			}
			else
			{
				siteLabel.Price = await GetPriceBandLabel(siteLabel.PriceBand);
			}

			siteLabel.QuotaUsed = _priceHelper.QuotaUsed;
			siteLabel.QuotaRemaining = _priceHelper.RemainingQuota;
			siteLabel.LastUpdatedDate = priceResponse.UpdateDate;
			siteLabel.TransactionDate = priceResponse.TransactionDate;
			// The fuel name is left blank when the price is for the selected fuel, and is shown
			// only when the price record is for a different fuel.
			siteLabel.FuelType = (priceResponse.FuelId == SelectedFuelId)
					? await FormatFuelId(null)
					: await FormatFuelId(priceResponse.FuelId);
			siteLabel.Source = FormatCollectionMethod(priceResponse.CollectionMethod);
		}
		else
		{
			// Without a price record, the label shows the band label instead.
			siteLabel.Price = await GetPriceBandLabel(siteLabel.PriceBand);
		}

		return siteLabel;
	}

	public async Task<bool> RevealPrice(int SiteId, bool isPublic, bool reveal)
	{
		// The band and timestamp come from SelectedSiteFeature whatever SiteId is passed. Without
		// a selection, false is returned and the parent is not notified.
		var priceBand = SelectedSiteFeature?.SiteProperties.PriceBand;
		var timestamp = SelectedSiteFeature?.SiteProperties.TimeStamp;

		if (priceBand == null)
		{
			return false;
		}

		var siteLabel = new SiteLabel
		{
			SiteId = SiteId,
			Public = isPublic,
			PriceBand = (int)priceBand
		};

		siteLabel = await GetPriceLabel(siteLabel, reveal);

		var revealProperties = new PriceRevealProperties
		{
			Price = siteLabel.Price,
			TransactionDate = siteLabel.TransactionDate ?? timestamp,
			Public = isPublic,
			QuotaRemaining = siteLabel.QuotaRemaining,
			QuotaUsed = siteLabel.QuotaUsed,
			PriceBand = priceBand,
			FuelType = siteLabel.FuelType,
			Source = siteLabel.Source
		};

		await OnPriceReveal.InvokeAsync(revealProperties);
		return true;
	}

	private async Task<PriceRecord> GetSitePrice(int siteId, int selectedFuelId, bool publicPrices, bool revealPrice)
	{
		var isLoggedIn = await IsLoggedIn();
		return await _priceHelper.GetPrice(siteId, selectedFuelId, publicPrices, revealPrice, isLoggedIn);
	}

	private async Task<string> GetPriceBandLabel(int priceBandId)
	{
		var pricingMapBandData = await _priceRegionHelper.GetPriceBands(SelectedRegionId, SelectedFuelId);
		return SiteDetailsHelper.GetPriceBandLabel(priceBandId, pricingMapBandData.PriceBands);
	}

	public async Task<PriceBandRegionEventCallback> FuelChange(PricingMapFuel fuel)
	{
		// With a region selected, the price layers are redrawn and a callback object is returned.
		// Without one, only the global band layer is rebuilt and null is returned.
		if (SelectedRegionId != 0)
		{
			SelectedFuelId = fuel.FuelId;

			// Refresh all layers, which may or may not have priceband values
			if (_settings.PriceBandsWholeOfCountry)
			{
				// In whole-country mode, every region currently drawn with price bands is rebuilt
				// for the new fuel.
				var displayedRegionIds = _displayedPriceBandLayers.Keys.ToList();

				if (displayedRegionIds.Any())
				{
					await ShowPricingRegionsOnMap(displayedRegionIds, SelectedFuelId);
				}
			}
			else
			{
				if (_hasMapBeenPopulated)
				{
					await ShowPricingRegionOnMap(SelectedRegionId, SelectedFuelId);
				}
			}

			await SetPriceBandRegionsLayer();

			var priceBands = await _priceRegionHelper.GetRegionPriceBands(SelectedRegionId, SelectedFuelId);
			return new PriceBandRegionEventCallback(SelectedRegionId, SelectedRegionName, SelectedFuelId, priceBands);
		}

		SelectedFuelId = fuel.FuelId;
		await SetPriceBandRegionsLayer();

		return null;
	}

	public async Task BrandFilterChange(BrandFilter brandFilter)
	{
		// The ?? operator binds tighter than ?:, so a null filter or SelectAll gives null (show
		// all). Otherwise the set holds the chosen brand ids.
		_FilteredBrands = brandFilter?.SelectAll ?? true
			? null
			: brandFilter.Brands.Select(b => b.BrandId).ToHashSet();

		List<PricingRegion> regionsToRefresh = new List<PricingRegion>();

		if (!_settings.PriceBandsWholeOfCountry)
		{
			// Only refresh the selected region
			var pricingRegion = await _priceRegionHelper.GetPricingRegion(SelectedRegionId);
			regionsToRefresh = new List<PricingRegion> { pricingRegion };
		}
		else if (!_displayedPriceBandLayers.IsEmpty)
		{
			regionsToRefresh = await _priceRegionHelper.GetPricingRegions(_displayedPriceBandLayers.Keys.ToList());
		}

		// If the open site's brand is now excluded, the same path as an empty click is used: the
		// selection is cleared and the parent receives a null label.
		if (_FilteredBrands != null && SelectedSiteFeature != null && !_FilteredBrands.Contains(SelectedSiteFeature.SiteProperties.BrandId))
		{
			// Currently selected site isn't in the new list, close the info box
			await HandleSiteClick(null, false);
		}

		// refresh selected regions
		if (_hasMapBeenPopulated && regionsToRefresh.Any())
		{
			// Each region is redrawn as a price-band layer, so the new brand split into main and
			// faded layers takes effect.
			foreach (var region in regionsToRefresh)
			{
				await AddDotsToMap(region, true);
			}
		}
	}

	public async Task<bool> SelectedRegionChange(int regionId, string regionName, List<PriceBand> priceBands)
	{
		// Always returns true after invoking the callback.
		var eventCallbackArgs = new PriceBandRegionEventCallback(regionId, regionName, SelectedFuelId, priceBands);
		await OnSelectedRegionChange.InvokeAsync(eventCallbackArgs);

		return true;
	}

	private async Task LoadOptions()
	{
		// Get saved view if it exists
		var savedView = await _storageService.GetMapView();

		if (savedView?.Center != null)
		{
			_mapOptions.Zoom = savedView.Zoom;
			// The map centre is ordered longitude, then latitude.
			_mapOptions.Center = new decimal[] { (decimal)savedView.Center.Lng, (decimal)savedView.Center.Lat };
		}

		// Get map style
		var mapStyle = await _userPreferenceService.GetMapStyle();
		// Dark mode is part of the style choice, so the theme provider must be available at this
		// point.
		_mapOptions.Style = MapStyleHelper.MapStyleToString(mapStyle, _themeProvider.IsDarkMode);
	}

	private async Task LoadMapSelectedItems()
	{
		// Get last saved selected items
		var savedSelectedItems = await _storageService.GetMapSelectedItems();

		if (savedSelectedItems != null)
		{
			SelectedFuelId = savedSelectedItems.FuelId;
			SelectedRegionId = savedSelectedItems.RegionId;
			SelectedRegionName = savedSelectedItems.RegionName;
			SelectedPoint = savedSelectedItems.Point;
			SelectedSiteFeature = savedSelectedItems.SiteFeature;
		}
	}

	// Image and LAyers
	private async Task AddImagesToMap()
	{
		// Add main pins
		var pinsToLoad = GetPinsFromDirectory();
		// The popup image is added after all the pins and loaded with them as SDF.
		pinsToLoad.AddLast(("_content/ELLEDEX.Client.Shared/assets/priceyellow.png", "popup"));

		foreach (var (pinPath, pinId) in pinsToLoad)
		{
			// SDF images can be recoloured by the layer style's icon colour. The user-location
			// image below is added without that option.
			await _Map.AddImage(pinPath, pinId, "{ 'sdf': true }");
		}

		// Custom user location marker
		await _Map.AddImage("_content/ELLEDEX.Client.Shared/assets/user-location.png", "userLocation");
	}

	/// <summary>
	/// i runs from 0 to 6 inclusive, giving 7 × 4 = 28 entries. For i = 3 the image ids are "3",
	/// "3-grey", "price-3" and "price-3-grey".
	/// </summary>
	private static LinkedList<(string, string)> GetPinsFromDirectory()
	{
		var pinsToLoad = new LinkedList<(string, string)>();
		for (int i = 0; i <= 6; i++)
		{
			pinsToLoad.AddLast(
				($"_content/ELLEDEX.Client.Shared/assets/pins/pin-{i}.png", $"{i}"));
			pinsToLoad.AddLast(
				($"_content/ELLEDEX.Client.Shared/assets/pins/pin-{i}-grey.png", $"{i}-grey"));
			pinsToLoad.AddLast(
				($"_content/ELLEDEX.Client.Shared/assets/price-{i}.png", $"price-{i}"));
			pinsToLoad.AddLast(
				($"_content/ELLEDEX.Client.Shared/assets/price-{i}-grey.png", $"price-{i}-grey"));
		}
		return pinsToLoad;
	}

	private async Task HandleDarkModeChange(bool darkMode)
	{
		// Only the auto night-day style depends on dark mode, so other styles ignore the toggle.
		var mapStyle = await _userPreferenceService.GetMapStyle();

		// Only one map style will change for dark mode togggle
		if (mapStyle == MapStyle.OpenStreetMapAutoNightDay)
		{
			_userPreferenceService.SetThemeButtonState(true);
			await _Map.SetStyle(MapStyle.OpenStreetMapAutoNightDay, darkMode);
		}
	}

	private async Task HandleGreyScaleModeChange(bool isGreyScaleMode)
	{
		// Grey scale changes every marker style. Whole-country mode clears and repopulates all
		// regions and redraws the selected-site dot. Otherwise only the selected region's layers
		// are rebuilt.
		if (_settings.PriceBandsWholeOfCountry)
		{
			await ClearMapLayers(SelectedFuelId);

			if (_Map != null)
			{
				if (await _Map.GetZoom() > MinZoomLevel)
				{
					await PopulateMapPriceForBandsWholeOfCountry();
				}

				// refresh user position marker
				await RefreshUserSelectedLayer();
			}
		}
		else
		{
			await RefreshLayer(SelectedRegionId);
		}

		await SetPriceBandRegionsLayer();
	}

	private async Task LoadBaseMap()
	{
		// Images are added before the layers that reference them. The counties source and layer
		// are added before the region band layer and the static layers.
		await AddImagesToMap();
		await SetupMapBaseLayer();
		await SetPriceBandRegionsLayer();
		await LoadStaticLayers();
	}

	private async Task SetPriceBandRegionsLayer()
	{
		// Only "uk" deployments draw the region band colours and send global bands.
		if (!string.Equals(_settings.DeploymentType, "uk", StringComparison.CurrentCultureIgnoreCase))
		{
			return;
		}

		if (SelectedFuelId == 0 || _Map == null)
		{
			return;
		}

		// The layer is removed first, so each call replaces it instead of adding a duplicate id.
		await _Map.RemoveLayers(new[] { MapLayerStyleHelper.PriceBandRegionsLayer });

		//Handle greyscale    
		var greyScale = await _storageService.GetGreyScaleOption();
		var colourMap = greyScale ? Settings.MapBoxRegionGreyColors : Settings.MapBoxRegionColors;
		var regionColors = colourMap.Split(',');

		var response = await _priceRegionHelper.GetPricingRegionGlobalBands(SelectedFuelId);

		var colourParams = "";
		foreach (var regionBand in response.PricingRegionGlobalBands)
		{
			var regionId = regionBand.PricingRegionId;
			// BandId is 1-based into the comma-separated colour list, so band 1 takes the first
			// colour. Two regions give text like 12,"first",15,"third", with a trailing comma.
			var color = regionColors[regionBand.BandId - 1];
			colourParams += $"{regionId},\"{color}\",";
		}

		var regionPricingPaintStyle = MapLayerStyleHelper.GetPriceBandRegionsLayerStyle(
			Settings.MapBoxRegionTileSet,
			Settings.RegionIdsFilteredOut,
			colourParams,
			Settings.MinZoomLevel);

		await _Map.AddLayerString(MapLayerStyleHelper.PriceBandRegionsLayer, regionPricingPaintStyle);

		// Send global pricebands to parent component
		var pricebands = response.GlobalBands.Select(b => new PriceBand
		{
			BandId = b.BandId,
			Begin = b.Begin,
			End = b.End
		}).ToList();

		// Region id -1 tells the parent that these are country-wide bands rather than one region's
		// bands.
		var evt = new PriceBandRegionEventCallback(-1, _settings.PriceBandsWholeOfCountryText, SelectedFuelId, pricebands);

		await OnGlobalPriceBandsChange.InvokeAsync(evt);
	}

	private async Task LoadStaticLayers()
	{
		await LoadUserPositionGeoJson();
		// The only call with loadLayer true, so the selected-site layers are created once per base
		// load. Every other call only replaces their sources.
		await CreateOrUpdateSelectedSiteLayer(true);
	}

	/// <summary>
	/// Load the map details when OnMapLoad and OnStyleLoad is triggered
	/// </summary>
	private async Task LoadMapDetails()
	{
		// A load or style change has dropped the drawn layers, so both dictionaries are emptied to
		// match before repopulating.
		_displayedLayers.Clear();
		_displayedPriceBandLayers.Clear();

		var newRegion = await PointInRegion(SelectedPoint, SelectedRegionId);
		await SelectRegion(newRegion, false);

		// reloadAll is true, so every visible region is drawn again rather than only the ones not
		// yet tracked.
		await PopulateMap(true);

		if (newRegion == null)
		{
			//If PopulateMap fails to load initial region try again as this is the default region
			newRegion = await PointInRegion(SelectedPoint, SelectedRegionId);
			await SelectRegion(newRegion, false);
			await PopulateMap(true);
		}

		// Draws the restored selected site, or empties the marker when there is none.
		await CreateOrUpdateSelectedSiteLayer();
	}

	private async Task PopulateMap(bool reloadAll)
	{
		if (_settings.PriceBandsWholeOfCountry)
		{
			await PopulateMapPriceForBandsWholeOfCountry();
			return;
		}

		if (await _Map.GetZoom() > MinZoomLevel)
		{
			var options = new QueryRenderedFeaturesOptions
			{
				Layers = new[] { "counties" }
			};

			var features = await _Map.QueryRenderedFeatures<RegionFeature>(options);

			// Tiles may not be rendered yet, so the query is retried up to 10 times at 200 ms
			// intervals, about two seconds in all.
			for (var i = 0; !features.Any() && i < 10; i++)
			{
				await Task.Delay(200);
				features = await _Map.QueryRenderedFeatures<RegionFeature>(options);
			}

			if (features.Any())
			{
				var distinctFeatures = features.Select(s => s.Properties.RegionId).Distinct().ToList();
				// True when the selected region is among the visible counties. Only then is it
				// drawn with prices.
				var loadSelectedRegion = features.Any(s => s.Properties.RegionId == SelectedRegionId);

				// Unselected dots for regions that left the view are removed, and price-band
				// layers for any region other than the selected one are removed.
				await RemoveOtherFeatures(distinctFeatures);
				await RemoveOtherPricingRegionMap(SelectedRegionId);

				if (loadSelectedRegion && !_displayedPriceBandLayers.ContainsKey(SelectedRegionId))
				{
					await ShowPricingRegionOnMap(SelectedRegionId, SelectedFuelId);
				}

				if (!reloadAll)
				{
					// Don't add features already loaded
					distinctFeatures = RemoveLoadedFeatures(distinctFeatures);
				}

				if (distinctFeatures.Any())
				{
					var pricingRegions = await _priceRegionHelper.GetPricingRegions(distinctFeatures);

					foreach (var pricingRegion in pricingRegions)
					{
						// The selected region is skipped because it already has price-band layers.
						// Adding it as plain dots would replace them.
						if (pricingRegion.PricingRegionId != SelectedRegionId)
						{
							await AddDotsToMap(pricingRegion, false);
						}
					}
				}
			}
		}
		else
		{
			// At or below MinZoomLevel, all region layers are removed.
			await ClearMapLayers(SelectedFuelId);
		}

		_hasMapBeenPopulated = true;
	}

	private async Task PopulateMapPriceForBandsWholeOfCountry()
	{
		if (_Map == null)
		{
			return;
		}

		if (await _Map.GetZoom() > MinZoomLevel)
		{
			var options = new QueryRenderedFeaturesOptions
			{
				Layers = new[] { "counties" }
			};

			var features = await _Map.QueryRenderedFeatures<RegionFeature>(options);

			for (var i = 0; !features.Any() && i < 10; i++)
			{
				await Task.Delay(200);
				features = await _Map.QueryRenderedFeatures<RegionFeature>(options);
			}

			if (features.Any())
			{
				var distinctFeatures = features.Select(s => s.Properties.RegionId).Distinct().ToList();

				// Only the difference is applied: layers that left the view are removed, and only
				// newly visible regions are fetched and drawn.
				await RemoveNonVisiblePricingBandLayers(distinctFeatures);

				var missingLayerFeatures = distinctFeatures.Where(neighbourhoodRegionId => !_displayedPriceBandLayers.ContainsKey(neighbourhoodRegionId)).ToList();

				if (missingLayerFeatures.Any())
				{
					await ShowPricingRegionsOnMap(missingLayerFeatures, SelectedFuelId);
				}
			}
		}
		else
		{
			await ClearMapLayers(SelectedFuelId);
		}

		_hasMapBeenPopulated = true;
	}

	private async Task RemoveOtherPricingRegionMap(int selectedRegionId)
	{
		// Keys is a snapshot, so entries can be removed while iterating.
		foreach (var regionId in _displayedPriceBandLayers.Keys)
		{
			if (regionId != selectedRegionId)
			{
				await RemoveLayer(regionId);
				_displayedPriceBandLayers.TryRemove(regionId, out _);
			}
		}
	}

	private async Task RemoveOtherFeatures(List<int> distinctFeatures)
	{
		// The ids drawn as unselected dots that are no longer among the visible counties.
		var toRemove = _displayedLayers.Keys.Except(distinctFeatures).ToList();

		if (toRemove.Count > 0)
		{
			foreach (var regionId in toRemove)
			{
				await RemoveLayer(regionId);
				_displayedLayers.TryRemove(regionId, out _);
			}
		}
	}

	private async Task RemoveNonVisiblePricingBandLayers(List<int> distinctFeatures)
	{
		var toRemove = _displayedPriceBandLayers.Keys.Except(distinctFeatures).ToList();

		if (toRemove.Count > 0)
		{
			foreach (var regionId in toRemove)
			{
				await RemoveLayer(regionId);
				_displayedPriceBandLayers.TryRemove(regionId, out _);
			}
		}
	}

	private async Task<bool> GetAutoReveal()
	{
		return await _storageService.GetAutoRevealEnabled();
	}

	private async Task RemoveLayer(int regionId)
	{
		// Layers are removed before their sources, because Mapbox will not remove a source that a
		// layer still uses. Both price-band and unselected regions are covered by the same three
		// names.
		var layersToRemove = new[] { GetLSName(LSNameEnum.FilteredLayer, regionId),
							GetLSName(LSNameEnum.PriceLayer, regionId),
							GetLSName(LSNameEnum.DotsLayer, regionId) };

		await _Map.RemoveLayers(layersToRemove);

		var sourcesToRemove = new[] { GetLSName(LSNameEnum.FilteredSource, regionId),
							GetLSName(LSNameEnum.DotsSource, regionId),
							GetLSName(LSNameEnum.PriceSource, regionId)};

		await _Map.RemoveSources(sourcesToRemove);
	}

	/// <summary>
	/// In the event that the price is manually changed, then remove and re-add the site priceband layers.
	/// </summary>
	/// <param name="regionId"></param>
	public async Task RefreshLayer(int regionId)
	{
		// The selected-site dot layer is rebuilt with the current marker style before the region's
		// layers are added again.
		await _Map.RemoveLayers(new[] {
			GetLSName(LSNameEnum.FilteredLayer, regionId),
			GetLSName(LSNameEnum.PriceLayer, regionId),
			GetLSName(LSNameEnum.DotsLayer, regionId),
			"Layer_userSelect_SiteFeature"
		});

		var greyScale = await _storageService.GetGreyScaleOption();
		var markerStyle = greyScale ? MarkerStyle.Grey : MarkerStyle.Color;

		await _Map.AddLayerString("Layer_userSelect_SiteFeature", MapLayerStyleHelper.GetDotMapStyle(
				"Layer_userSelect_SiteFeature",
				"Source_userSelect_SiteFeature",
				markerStyle,
				Settings.MinZoomLevel),
				false);

		// AddDotLayers reuses the existing sources and uses _HasFilteredLayer from the last
		// GetSource call.
		await AddDotLayers(regionId, true);
	}

	public async Task RefreshUserSelectedLayer()
	{
		// Replaces only the selected-site dot layer so that it picks up the current grey-scale
		// setting.
		await _Map.RemoveLayers(new[] { "Layer_userSelect_SiteFeature" });

		var greyScale = await _storageService.GetGreyScaleOption();
		var markerStyle = greyScale ? MarkerStyle.Grey : MarkerStyle.Color;

		await _Map.AddLayerString("Layer_userSelect_SiteFeature", MapLayerStyleHelper.GetDotMapStyle(
			"Layer_userSelect_SiteFeature",
			"Source_userSelect_SiteFeature",
			markerStyle,
			Settings.MinZoomLevel),
			false);
	}

	private List<int> RemoveLoadedFeatures(List<int> features)
	{
		// Changes the list passed in and returns the same instance.
		features.RemoveAll(s => _displayedLayers.ContainsKey(s));

		return features;
	}

	public async Task<bool> SetupMapBaseLayer()
	{
		var vectorSource = new Source
		{
			Url = Settings.MapBoxId,
			Type = "vector"
		};

		// The "counties" fill layer added below is the layer every region query and click test
		// uses.
		await _Map.AddVectorSource(MapLayerStyleHelper.CountiesSource, vectorSource);

		var layer = new Layer
		{
			Id = "counties",
			Type = "fill",
			Source = MapLayerStyleHelper.CountiesSource,
			SourceLayer = Settings.MapBoxRegionTileSet,
			// MapPaint is more aggressive than these blue blocks so need to remove MapPaint first
			Paint = new PaintFill
			{
				FillColor = "#0080ff",
				FillOpacity = 0.3m
			}
		};

		await _Map.AddLayer(layer);

		return true;
	}

	public async Task UpdateUserPosition(LngLat lngLat)
	{
		var userSelectedPoint = new MapGeometry("point", lngLat.Lng, lngLat.Lat);

		// Updates both the selection point and the drawn user point. Nothing is redrawn until
		// LoadUserPositionGeoJson runs.
		SelectedPoint = _LastKnownUserPoint = userSelectedPoint;
	}

	/// <summary>
	/// The user-location layer is added once per style load and survives later calls. Only its
	/// source data is replaced on each position update.
	/// </summary>
	private bool layerLoaded = false;

	// Note: needs to be done each style load as not saved.
	public async Task LoadUserPositionGeoJson()
	{
		var layerKey = "userLocationLayer";

		// With no known position, an empty coordinate array is serialised.
		var coordinates = _LastKnownUserPoint != null
			? new[] { _LastKnownUserPoint.Longitude, _LastKnownUserPoint.Latitude }
			: Array.Empty<double>();

		var userLocationFeature = new
		{
			type = "Feature",
			geometry = new
			{
				type = "Point",
				coordinates = coordinates
			},
			properties = new
			{
				siteId = "userLocation"
			}
		};

		// Nothing is drawn before MapLoaded is set at the end of OnMapLoad, so position updates
		// that arrive earlier are stored in _LastKnownUserPoint and drawn then.
		if (_Map != null && MapLoaded)
		{
			var userSelectPointSource = JsonSerializer.Serialize(userLocationFeature);

			// The source is replaced on every call. The layer is added only once per style load,
			// guarded by layerLoaded.
			await _Map.AddJsonSource($"Source_{layerKey}", userSelectPointSource);

			if (!layerLoaded)
			{
				await _Map.AddLayerString($"Layer_{layerKey}", MapLayerStyleHelper.GetUserLocationMapStyle(
				$"Layer_{layerKey}",
				$"Source_{layerKey}",
				"MarkerSymbol"),
				false);

				layerLoaded = true;
			}
		}
	}

	private async Task CreateOrUpdateSelectedSiteLayer(bool loadLayer = false)
	{
		var layerKey = "userSelect";

		// With no selected site, both sources get empty coordinates, which hides the selection
		// marker.
		var coordinates = SelectedSiteFeature != null
			? new[] { SelectedSiteFeature.Geometry.Longitude, SelectedSiteFeature.Geometry.Latitude }
			: Array.Empty<double>();

		var userSelectPointFeature = new
		{
			type = "Feature",
			geometry = new
			{
				type = "Point",
				coordinates = coordinates
			}
		};

		var siteFeature = new
		{
			type = "Feature",
			geometry = new
			{
				type = "Point",
				coordinates = coordinates
			},
			properties = SelectedSiteFeature?.SiteProperties
		};


		var userSelectPointSource = JsonSerializer.Serialize(userSelectPointFeature);
		var siteFeatureSource = JsonSerializer.Serialize(siteFeature);

		// Two sources: one for the selection highlight, and one carrying the site properties so
		// the dot style can render the site.
		await _Map.AddJsonSource($"Source_{layerKey}", userSelectPointSource);
		await _Map.AddJsonSource($"Source_{layerKey}_SiteFeature", siteFeatureSource);


		if (loadLayer)
		{
			var greyScale = await _storageService.GetGreyScaleOption();
			var markerStyle = greyScale ? MarkerStyle.Grey : MarkerStyle.Color;

			await _Map.AddLayerString($"Layer_{layerKey}", MapLayerStyleHelper.GetSiteSelectedStyle(
				$"Layer_{layerKey}",
				$"Source_{layerKey}",
				Settings.MinZoomLevel),
				false);

			await _Map.AddLayerString($"Layer_{layerKey}_SiteFeature", MapLayerStyleHelper.GetDotMapStyle(
				$"Layer_{layerKey}_SiteFeature",
				$"Source_{layerKey}_SiteFeature",
				 markerStyle,
				Settings.MinZoomLevel),
				false);
		}
	}

	private async Task<SiteLabel> CreateSiteLabel(SiteProperties siteProperties)
	{
		// Copies the properties and converts the collection code and fuel id into display text.
		// Price fields are filled later by GetPriceLabel.
		return new SiteLabel
		{
			SiteId = siteProperties.SiteId,
			RegionId = siteProperties.RegionId,
			BrandId = siteProperties.BrandId,
			BrandLogoId = siteProperties.BrandLogoId,
			Public = siteProperties.Public,
			Name = siteProperties.Name,
			Address = siteProperties.Address,
			PriceBand = siteProperties.PriceBand,
			Facilities = siteProperties.Facilities,
			FuelTypes = siteProperties.FuelTypes,
			TransactionDate = siteProperties.TimeStamp,
			Source = FormatCollectionMethod(siteProperties.CollectionMethod),
			FuelType = await FormatFuelId(siteProperties.FuelId)
		};
	}

	public async Task GoTo(LngLat lngLat, double zoom = 12, int durationMs = 0)
	{
		// With the default arguments, this jumps to zoom 12 with no animation.
		await _Map.FlyTo(lngLat, zoom, durationMs);
	}

	public async Task<int> CalculatePriceBand(PricingRegionSite site, string price, bool isPriceband)
	{
		// Bands are checked from the highest id down, and the first match wins. Example with bands
		// 1 (up to 140), 2 (from 140 to 150) and 3 (from 150): "152.3" gives 3, "145.0" gives 2
		// from its Begin check, and "139.0" gives 1.
		if (_SelectedRegionPriceBands != null && !price.Equals("0") && decimal.TryParse(price, out var convertedPrice))
		{
			var regionPriceBands = _SelectedRegionPriceBands.OrderByDescending(pb => pb.BandId);

			foreach (var priceBand in regionPriceBands)
			{
				if (priceBand.Begin == null && priceBand.End == null)
				{
					// A band with no bounds at all ends the search with 0.
					return 0;
				}

				if (priceBand.End == null && priceBand.Begin != null
					&& convertedPrice >= priceBand.Begin)
				{
					return priceBand.BandId;
				}

				if (priceBand.Begin == null && priceBand.End != null
					&& convertedPrice <= priceBand.End)
				{
					return priceBand.BandId;
				}

				if (priceBand.Begin != null
					&& convertedPrice >= priceBand.Begin)
				{
					return priceBand.BandId;
				}
			}
		}

		// A price of "0", an unparsable price or missing bands fall back to the site's stored
		// band, or 0 when the site is null.
		return site?.PriceBand ?? 0;
	}

	public void UnselectSite()
	{
		// Only clears the field. The marker stays on the map until CreateOrUpdateSelectedSiteLayer
		// runs again.
		SelectedSiteFeature = null;
	}

	/// <summary>
	/// Notifies the parent component of the current zoom level
	/// </summary>
	private async void HandleZoomChange()
	{
		if (_Map != null)
		{
			// Reads the zoom after the gesture and forwards it to the parent. Nothing happens
			// before _Map is set.
			var zoomLevel = await _Map.GetZoom();
			await OnZoomChange.InvokeAsync(zoomLevel);
		}
	}

	public Task StartWatchingPosition()
	{
		// The handler is attached only when watching is not already active, so a second call does
		// not subscribe twice.
		if (!_geolocationService.IsWatchingPosition)
		{
			_geolocationService.GeolocationChanged += GeolocationService_GeolocationChanged;
			return _geolocationService.StartWatchingPosition();
		}
		return Task.CompletedTask;
	}

	private async void GeolocationService_GeolocationChanged(object sender, GeolocationChangedEventArgs e)
	{
		// The position goes through UpdateUserPosition, so SelectedPoint follows the device too,
		// and the marker source is then redrawn.
		await UpdateUserPosition(new LngLat { Lat = (float)e.MapGeometry.Latitude, Lng = (float)e.MapGeometry.Longitude });
		await LoadUserPositionGeoJson();
	}

	public async Task GeolocateTriggered(LngLat lngLat)
	{
		await UpdateUserPosition(lngLat);
		await LoadUserPositionGeoJson();
		// Draws the marker before flying to the position at the default zoom. Watching is started
		// if it is not already active.
		await GoTo(lngLat);

		if (!_geolocationService.IsWatchingPosition)
		{
			await StartWatchingPosition();
		}
	}
}
