/*
 * Razor component code-behind that shows a legend of price bands for a region and lets the user
 * switch it between colour and greyscale styling. On init it loads the stored greyscale choice. A
 * parent then pushes data in through SetPriceBandRegion, SetHighLightedPriceBand and SetGreyScale,
 * and each of these re-renders. The CSS class and pin icon helpers all read the shared
 * UseGreyScale flag, so changing it restyles every band together.
 */
using System.Collections.Generic;
using ELLEDEX.Client.Shared.Services.Interface;
using Microsoft.AspNetCore.Components;
using ELLEDEX.Shared.Models;
using MudBlazor;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Shared.Models.PriceBand;
using ELLEDEX.Shared.Models.Options;
using System;
using Microsoft.Extensions.Localization;
using System.Threading.Tasks;

namespace ELLEDEX.Client.Shared.Shared;

public partial class PriceBandComponent : ComponentBase
{
    [Inject]
    public IStorageService _storageService { get; set; }

    [Inject]
    public IUserPreferenceService _userPreferenceService { get; set; }

    public string RegionName { get; set; }

    public bool UseGreyScale { get; set; }
   
    [Inject] private IStringLocalizer<Global> _L { get; set; }
    [CascadingParameter] private MudThemeProvider _themeProvider { get; set; }

    // ShowGreyScaleControl determines if this pricebandcomponent should show the 
    // greyscale/color toggle
    [Parameter]
    public bool ShowGreyScaleControl { get; set; } = true;

    private IDictionary<int, string> _priceBands = new Dictionary<int, string>();

    private int _highlightedPriceBandId;
    [Inject]
    private ApplicationSettings _settings  { get; set; }

    protected override async Task OnInitializedAsync()
	{
        UseGreyScale = await _storageService.GetGreyScaleOption();
	}

    internal void SetPriceBandRegion(PriceBandRegionEventCallback selectedRegion)
    {
        string regionName = selectedRegion.RegionName;
        
		// When the whole-of-country setting is on with non-blank text, that text replaces the
		// region name, while the bands still come from the callback.
		if (_settings != null && _settings.PriceBandsWholeOfCountry && !string.IsNullOrWhiteSpace(_settings.PriceBandsWholeOfCountryText))
        {
            regionName = _settings.PriceBandsWholeOfCountryText;
        }

        RegionName = regionName;
        _priceBands = UpdatePriceBands(selectedRegion.PriceBands);
        // StateHasChanged is dispatched through InvokeAsync and not awaited, so this method
        // returns before the render completes.
        InvokeAsync(StateHasChanged);
    }

    internal void SetHighLightedPriceBand(int? priceBandId)
    {
        // A null id maps to 0, which clears the highlight.
        _highlightedPriceBandId = priceBandId ?? 0;
        StateHasChanged();
    }

    private IDictionary<int, string> UpdatePriceBands(List<PriceBand> priceBands)
    {
        var price_bands = new Dictionary<int, string>();

        if (priceBands != null)
        {
            foreach (var priceBand in priceBands)
            {
                // For example, Begin 10 and End 20 gives "10 - 20", and a missing Begin gives "≤
                // 20". A null list yields an empty legend, and a repeated BandId makes Add throw.
                if (!priceBand.Begin.HasValue)
                {
                    price_bands.Add(priceBand.BandId, $"≤ {priceBand.End}");
                }
                else if (!priceBand.End.HasValue)
                {
                    price_bands.Add(priceBand.BandId, $"≥ {priceBand.Begin}");
                }
                else
                {
                    price_bands.Add(priceBand.BandId, $"{priceBand.Begin} - {priceBand.End}");
                }
            }
        } 

        return price_bands;
    }

    private string GetPriceBandColor(int indexOne)
    {
        // Indexes above 5 are clamped, so 7 becomes "band-5 grey flex-shrink-1" in greyscale.
        indexOne = indexOne > 5 ? 5 : indexOne;
        var additionalClassName = UseGreyScale ? "grey" : "color";
        var cssClassName = $"band-{indexOne} {additionalClassName} flex-shrink-1";

        return cssClassName;
    }

    private string GetHighlightedPriceBandColor(int indexOne)
    {
        var cssClassName = GetPriceBandColor(indexOne) + " highlighted-band";
       
        return cssClassName;
    }

    private string GetPriceBandRegionColor() 
    {
        // The region background class is applied only in light mode.
        var cssClassName = !_themeProvider.IsDarkMode ? "band-region" : "";
        cssClassName += " pa-0";
        return cssClassName;
    }

    private string GetPriceBandIcon(int i) {
        // For example, 3 gives pin-3-grey.png in greyscale and pin-3.png otherwise.
        var additionalClassName = UseGreyScale ? $"{i}-grey" : i.ToString();
        var icon = $"_content/ELLEDEX.Client.Shared/assets/pins/pin-{additionalClassName}.png";
        return icon;
    }

    private async Task ToggleGreyScale()
    {
         UseGreyScale = !UseGreyScale;

         // The new value is saved to storage first and then passed to the preference service.
         await _storageService.SetGreyScaleOption(UseGreyScale);
         await _userPreferenceService.HandleGreyScaleModeChanged(UseGreyScale);
         StateHasChanged();
    }

    public void SetGreyScale(bool greyScale) 
    {
        // This re-renders only on an actual change, and unlike ToggleGreyScale it saves nothing.
        if (greyScale != UseGreyScale)
        {
            UseGreyScale = greyScale;
            StateHasChanged();
        }
    }
}
