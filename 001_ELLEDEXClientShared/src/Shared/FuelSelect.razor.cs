/*
 * Offers a dropdown of fuel types, keeps the chosen one in storage and reports each choice through
 * OnFuelChange. On initialisation it fetches the pricing map config and stores it, then reads it
 * back from storage to build two lists: single fuels minus an exclusion list, and combined fuels.
 * A previously saved choice is restored; otherwise a default is picked and saved. The dropdown
 * lists the single fuels first, and outside the "uk" deployment it then adds a disabled header
 * item followed by the combined fuels.
 */
#nullable enable

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.Options;
using MudBlazor;
using System.Diagnostics.CodeAnalysis;

namespace ELLEDEX.Client.Shared.Shared {
    public partial class FuelSelect: ComponentBase {
        [Inject]
        private IStorageService _storageService { get; set; }
        [Inject]
#pragma warning disable CS8618 // Non-nullable field is uninitialized. Consider declaring as nullable.
        private IPricingRegionService _pricingRegionService { get; set; }
        [Inject]
        private ApplicationSettings applicationSettings { get; [param: AllowNull] set; }
        [Inject]
        private IStringLocalizer<Global> _L { get; set; }

        [CascadingParameter]
        private MudThemeProvider _themeProvider { get; set; }
        public IEnumerable<PricingMapFuel> _fuelList { get; set; } = [];
        public IEnumerable<PricingMapFuel> _combinedFuelList { get; set; } = [];
        /// <summary>
        /// Compared against lower-cased fuel names, so it has to stay lower case.
        /// </summary>
        private string _defaultFuel = "unleaded";

        [Parameter]
        public EventCallback<PricingMapFuel> OnFuelChange { get; set; }

        private PricingMapFuel? _selectedFuel { get; set; }

        /// <summary>
        /// Used by MudSelect to display a fuel; a null fuel yields null.
        /// </summary>
        private Func<PricingMapFuel, string> FuelToString = f => f?.Name;

        /// <summary>
        /// Matched against fuel names exactly and case-sensitively by the Where in
        /// OnInitializedAsync.
        /// </summary>
        private readonly List<string> fuelsToExclude = new(){ "LRP", "Compressed natural gas", "Liquefied natural gas", "ULSD", "Bio-Diesel 20", "OPAL",  "Premium e5" };


        protected override async Task OnInitializedAsync() {
            // LoadPricingMapConfig must finish first so the storage read on the next line sees the
            // freshly saved config; the _fuelList it sets is replaced below whenever the stored
            // config has fuel types.
            await LoadPricingMapConfig();
            var pricingMapConfig = await _storageService.GetPricingMapConfig();
            _fuelList = pricingMapConfig?.FuelTypes == null ?
                _fuelList :
                pricingMapConfig.FuelTypes.Where(f => !f.Combined).OrderBy(f => f.FuelId);

            _fuelList = _fuelList.Where(f => !fuelsToExclude.Contains(f.Name));


            // When the config has no fuel types this falls back to the already filtered
            // single-fuel list. Otherwise every item has Combined true, so the second OrderBy,
            // being stable, keeps the FuelId order.
            _combinedFuelList = pricingMapConfig?.FuelTypes == null ?
                _fuelList :
                pricingMapConfig.FuelTypes.Where(f => f.Combined).OrderBy(f => f.FuelId).OrderBy(f => f.Combined);

            var selectedFuel = await _storageService.GetSitePanelSelectedFuel();

            // A restored selection is announced but not saved again; only the default path below
            // goes through SelectedFuelChanged and persists it. With no saved choice and an empty
            // list, nothing is selected.
            if (selectedFuel != null) {
                _selectedFuel = selectedFuel;
                await OnFuelChange.InvokeAsync(_selectedFuel);
            } else if (_fuelList.Any()) {
                // Picks the first fuel named "unleaded" in any case, e.g. "Unleaded", and
                // otherwise the first remaining fuel.
                var defaultFuel = _fuelList.Where(f => f.Name.ToLower() == _defaultFuel).FirstOrDefault()
                    ?? _fuelList.First();
                await SelectedFuelChanged(defaultFuel);
            }
        }

        /// <summary>
        /// Handles both a user's pick from the dropdown and the initial default: it updates the
        /// field, persists the choice, then notifies the parent.
        /// </summary>
        private async Task SelectedFuelChanged(PricingMapFuel fuel) {
            _selectedFuel = fuel;
            await _storageService.SaveSitePanelSelectedFuel(fuel);
            await OnFuelChange.InvokeAsync(fuel);
        }
        private string GetFuelSelectStyle() {
            // Reads the light palette's PrimaryDarken from the cascaded theme provider.
            var primaryDarken = _themeProvider.Theme.PaletteLight.PrimaryDarken;
            return $"background-color:{primaryDarken};";
        }
        public async Task LoadPricingMapConfig() {

            // The config is always fetched for country 1.
            int defaultCountryId = 1;

            var configPayload = await _pricingRegionService.GetPricingMapConfig(defaultCountryId);

            await _storageService.SavePricingMapConfig(configPayload);

            _fuelList = configPayload?.FuelTypes != null ? configPayload.FuelTypes : _fuelList;
        }
        
        /// <summary>
        /// Disabled select item used only as a section label above the combined fuels, so it can't
        /// be chosen.
        /// </summary>
        private readonly PricingMapFuel CombinedFuelsHeader = new PricingMapFuel { FuelId = 9999999, Name = "Combined", Combined = false };

        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenComponent<MudSelect<PricingMapFuel>>(0);
            builder.AddAttribute(1, "Class", "fuel-select-color");
            builder.AddAttribute(2, "Placeholder", "Select Fuel");
            builder.AddAttribute(3, "Value", _selectedFuel);
            builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<PricingMapFuel>(this, SelectedFuelChanged));
            builder.AddAttribute(5, "ToStringFunc", FuelToString);
            builder.AddAttribute(6, "Margin", Margin.Dense);
            builder.AddAttribute(7, "Variant", Variant.Outlined);
            builder.AddAttribute(8, "Dense", true);
            builder.AddAttribute(9, "AnchorOrigin", Origin.BottomCenter);
            builder.AddAttribute(10, "FullWidth", true);
            builder.AddAttribute(11, "AdornmentColor", Color.Inherit);
            builder.AddAttribute(12, "Style", GetFuelSelectStyle());
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(selectContent => {
                foreach (var fuel in _fuelList) {
                    selectContent.OpenComponent<MudSelectItem<PricingMapFuel>>(14);
                    selectContent.AddAttribute(15, "Value", fuel);
                    selectContent.CloseComponent();
                }
                // The comparison ignores case, so both "UK" and "uk" hide the combined section.
                if (!applicationSettings.DeploymentType.Equals("uk", StringComparison.OrdinalIgnoreCase)) {
                    selectContent.OpenComponent<MudSelectItem<PricingMapFuel>>(16);
                    selectContent.AddAttribute(17, "Disabled", true);
                    selectContent.AddAttribute(18, "Value", CombinedFuelsHeader);
                    selectContent.AddAttribute(19, "Class", "combined-fuels-header");
                    selectContent.CloseComponent();
                    foreach (var combinedFuel in _combinedFuelList) {
                        selectContent.OpenComponent<MudSelectItem<PricingMapFuel>>(20);
                        selectContent.AddAttribute(21, "Value", combinedFuel);
                        selectContent.CloseComponent();
                    }
                }
            }));
            builder.CloseComponent();
        }
    }
}
