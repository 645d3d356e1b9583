/*
 * Presents a multi-select dropdown of the site's brands, sorted by name and headed by a synthetic
 * "All" entry, and reports each change of selection to the parent as a BrandFilter. On
 * initialization it fetches the brands from the pricing region service and builds the list. It
 * then restores the last stored filter, or selects everything when none is stored, and announces
 * that initial filter. Later changes arrive through HandleBrandFilterChange, which keeps the "All"
 * entry consistent with the individual brands, saves the result to storage and invokes the same
 * callback. SelectedAll and manualChange carry state from one change notification to the next.
 */
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.BrandFilter;
using ELLEDEX.Shared.Models.Options;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;
using Telerik.DataSource.Extensions;

namespace ELLEDEX.Client.Shared.Shared;

public class BrandFilterComponent : ComponentBase
{
    [Inject] private IStringLocalizer<Global> _L { get; set; }  = null!;
    [Inject] private IStorageService _storageService { get; set; } = null!;
    [Inject] private IPricingRegionService _pricingRegionService { get; set; } = null!;
    [Inject] private ApplicationSettings _settings { get; set; } = null!;
    
    public IEnumerable<Brand> Brands { get; set; } = Enumerable.Empty<Brand>();

    public IEnumerable<Brand> SelectedBrands { get; set; } = Enumerable.Empty<Brand>();
    
    /// <summary>
    /// Sentinel BrandId of the synthetic "All" entry; the render code, GetBrandIcon and the change
    /// handler tell that entry apart by this value.
    /// </summary>
    private int ALL_ID = -1;
    /// <summary>
    /// True while the "All" entry is part of the selection; HandleBrandFilterChange compares it
    /// with the incoming list to tell whether "All" or an individual brand was just toggled.
    /// </summary>
    private bool SelectedAll = true;
    /// <summary>
    /// When the handler itself replaces SelectedBrands it sets this to false, so the next
    /// SelectedValuesChanged call is ignored once and the flag is reset to true.
    /// </summary>
    private bool manualChange = true;
    /// <summary>
    /// Set by the reference capture in BuildRenderTree; LoadPreviousFilteredBrands calls
    /// ForceRender on it, so a render must have run by then.
    /// </summary>
    private MudSelect<Brand> MudSelect;
    [CascadingParameter] public MudThemeProvider _themeProvider { get; set; } = null!;


    [Parameter]
    public EventCallback<BrandFilter> OnBrandFilterChange { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // A null result reaches LoadBrandList as null data, which then reuses the current Brands.
        var sitebrands = await _pricingRegionService.GetSiteBrands();
        await LoadBrandList(sitebrands?.Values);
        await LoadPreviousFilteredBrands();
        await InvokeAsync(StateHasChanged);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSelect<Brand>>(0);
        builder.AddAttribute(1, "Class", "fuel-select-color");
        builder.AddAttribute(2, "Placeholder", "Brands");
        builder.AddAttribute(3, "MultiSelection", true);
        builder.AddAttribute(4, "ToStringFunc", new Func<Brand, string>(BrandToString));
        builder.AddAttribute(5, "SelectedValues", SelectedBrands);
        builder.AddAttribute(6, "SelectedValuesChanged",
            EventCallback.Factory.Create<IEnumerable<Brand>>(this, HandleBrandFilterChange));
        builder.AddAttribute(7, "AnchorOrigin", Origin.BottomCenter);
        builder.AddAttribute(8, "Variant", Variant.Outlined);
        builder.AddAttribute(9, "Margin", Margin.Dense);
        builder.AddAttribute(10, "Dense", true);
        builder.AddAttribute(11, "Style", GetBrandFilterStyle());
        builder.AddAttribute(12, "AdornmentColor", Color.Inherit);
        builder.AddAttribute(13, "MultiSelectionTextFunc", new Func<List<string>, string>(GetMultiSelectionText));
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(selectBuilder =>
        {
            foreach (var brand in Brands)
            {
                selectBuilder.OpenComponent<MudSelectItem<Brand>>(15);
                selectBuilder.AddAttribute(16, "Value", brand);
                selectBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<MudStack>(18);
                    itemBuilder.AddAttribute(19, "Spacing", 2);
                    itemBuilder.AddAttribute(20, "Row", true);
                    itemBuilder.AddAttribute(21, "ChildContent", (RenderFragment)(stackBuilder =>
                    {
                        // The "All" entry gets no logo, only its name.
                        if (brand.BrandId != ALL_ID)
                        {
                            stackBuilder.OpenComponent<MudImage>(22);
                            stackBuilder.AddAttribute(23, "Src", GetBrandIcon(brand));
                            stackBuilder.AddAttribute(24, "ObjectFit", ObjectFit.ScaleDown);
                            stackBuilder.AddAttribute(25, "Fluid", true);
                            stackBuilder.AddAttribute(26, "Height", (int?)17);
                            stackBuilder.AddAttribute(27, "Width", (int?)17);
                            stackBuilder.CloseComponent();
                        }
                        stackBuilder.AddContent(28, brand.Name);
                    }));
                    itemBuilder.CloseComponent();
                }));
                selectBuilder.CloseComponent();
            }
        }));
        builder.AddComponentReferenceCapture(29, value => MudSelect = (MudSelect<Brand>)value);
        builder.CloseComponent();
    }

    private async Task LoadBrandList(IEnumerable<Brand> data)
    {
        var tempBrandList = new LinkedList<Brand>();
        // Sorting happens before "All" is inserted, so "All" stays first; with null data the
        // current Brands are reused unsorted.
        tempBrandList.AddRange(data?.OrderBy(sb => sb.Name).ToList() ?? Brands);

        var finalBrandList = new LinkedList<Brand>();
        for (var node = tempBrandList.First; node != null; node = node.Next)
        {
            var brand = node.Value;
            // A name with "/" is copied into a new Brand with slashes turned into spaces, e.g.
            // "A/B" becomes "A B"; the original object is not modified.
            if (brand.Name.Contains("/"))
                finalBrandList.AddLast(
                    new Brand {
                        Name = brand.Name.Replace("/", " "),
                        BrandId = brand.BrandId,
                        BrandLogoId = brand.BrandLogoId
                    });
            else
                finalBrandList.AddLast(brand);
        }

        // An empty list gets no "All" entry, so the dropdown stays empty.
        if (finalBrandList.Any())
            finalBrandList.AddFirst(new Brand {
                BrandId = ALL_ID,
                Name = "All"
            });

        Brands = finalBrandList;
    }

    private async Task HandleBrandFilterChange(IEnumerable<Brand> filteredList)
    {
        if (!manualChange)
        {
            manualChange = true;
            return;
        }
        // "All" was just checked: every entry, including "All" itself, becomes selected.
        if (filteredList.Any(b => b.BrandId == ALL_ID) && !SelectedAll)
        {
            SelectedAll = true;
            SelectedBrands = Brands;
            manualChange = false;
        }
        else if (!filteredList.Any(b => b.BrandId == ALL_ID) && SelectedAll)
        {
            // "All" was just unchecked: the whole selection is cleared.
            SelectedAll = false;
            SelectedBrands = new List<Brand>();
            manualChange = false;
        }
        else if (SelectedAll && filteredList.Count() < Brands.Count())
        {
            // "All" is still ticked but a brand was unchecked. With "All" plus three brands (4
            // entries), unchecking one brand reports 3 entries, so SelectedBrands becomes the two
            // remaining brands and "All" is dropped.
            SelectedAll = false;
            SelectedBrands = filteredList.Where(b => b.BrandId != ALL_ID);
            manualChange = false;
        }
        else if (SelectedAll && filteredList.Count() == Brands.Count())
        {
            // The reported values already match the full list, so manualChange stays true.
            SelectedAll = true;
            SelectedBrands = Brands;
        }
        else
        {
            // Outside "All" mode the reported list is taken as is; ticking every brand
            // individually still leaves SelectedAll false.
            SelectedAll = false;
            SelectedBrands = filteredList;
        }
        
        var brandFilter = new BrandFilter {
            Brands = SelectedBrands,
            SelectAll = SelectedAll
        };
        
        // LoadPreviousFilteredBrands reads this stored filter back on the next initialization.
        await SaveToStorage(brandFilter);
        
        await OnBrandFilterChange.InvokeAsync(brandFilter);
    }


    private string GetBrandIcon(Brand brand)
    {
        if (brand.BrandId == ALL_ID) return "";
        var brandLogoId = brand.BrandLogoId == 0 ? "genericBrandLogo" : $"{brand.BrandLogoId}@2x";
        return $"{_settings.ElroZaBaseUrl.TrimEnd('/')}/brands/{brandLogoId}.png";
    }

    private bool DisplaySelectAll()
    {
        // Brands counts the "All" entry, so one real brand already gives a count of 2 and true.
        return Brands.Count() > 1;
    }

    private string GetBrandFilterStyle()
    {
        // The colour is always taken from the light palette.
        var color = _themeProvider.Theme.PaletteLight.PrimaryDarken;
        return "background-color:"+color+";";
    }

    private string BrandToString(Brand brand) => brand.Name;

    private string GetMultiSelectionText(List<string> selectedValues)
    {
        // Brands counts "All", so this matches when "All" and every brand are ticked. Otherwise 0
        // gives "No brands selected", 1 gives "1 brand selected" and 3 gives "3 brands selected",
        // where a ticked "All" is counted too.
        if (selectedValues.Count() == Brands.Count())
            return "All";
        return $"{(selectedValues.Count == 0 ? "No" : selectedValues.Count)} brand{(selectedValues.Count != 1 ? "s" : "")} selected";
    }

    private async Task SaveToStorage(BrandFilter brandFilter)
    {
        await _storageService.SaveBrandFilter(brandFilter);
    }

    private async Task LoadPreviousFilteredBrands()
    {
        var prev = await _storageService.GetBrandFilter();
        if (prev != null)
        {
            SelectedAll = prev.SelectAll;
            // Stored brands are matched to the current list by BrandId, so the selection holds
            // current entries and stored brands no longer offered are dropped.
            SelectedBrands = prev.SelectAll
                                 ? Brands.ToList()
                                 : Brands.Where(b => prev.Brands.Select(pb => pb.BrandId).Contains(b.BrandId));
        }
        else
        {
            SelectedBrands = Brands;
            SelectedAll = true;
        }
        
        // The parent receives the initial filter even though the user has changed nothing yet.
        await OnBrandFilterChange.InvokeAsync(new BrandFilter {
            Brands = SelectedBrands,
            SelectAll = SelectedAll
        });

        // Redraws the select so it shows the restored SelectedBrands.
        MudSelect.ForceRender(true);
    }
}
