/*
 * Lets a signed-in user enter fuel prices for one site of a pricing region and upload them with
 * photos. On initialization it loads the user's site fuels and the region's site details. It then
 * builds one PriceEntryFuelPrice per matching catalogue fuel and fills each with the last known
 * price from the user cache, the shared cache or the API. Numeric fields write entered prices into
 * the shared PriceEntrySite.Prices list and move focus onward. UploadPrices validates the entries,
 * checks the device location against the site, posts a multipart form of a JSON payload plus
 * attached photos, and writes accepted prices back to the user cache. Photos come from file picks
 * or camera captures and are kept in files, mirrored in TreeItems for display.
 */
using ELLEDEX.Client.Shared.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

using System.Globalization;
using System.Net.Http.Json;
using System.Text.Json;

using MudBlazor;

using ELLEDEX.Client.Shared.Helper;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Extensions;
using ELLEDEX.Shared.Models.Options;
using ELLEDEX.Shared.Models.PriceEntry;
using ELLEDEX.Client.Shared.Resources;
using Microsoft.Extensions.Localization;

namespace ELLEDEX.Client.Shared.Pages;

[Authorize]
[Route("/priceentry/{PricingRegionId:int}/{SiteId:int}")]
public partial class PriceEntry
{
    [Parameter]
    public int SiteId { get; set; }

    [Parameter]
    public int PricingRegionId { get; set; }

    [Inject]
    private IStringLocalizer<Global> _L { get; set; }

    [Inject]
    IMMServerAPI MMServerAPI { get; set; } = default!;

    [Inject]
    ISnackbar Snackbar { get; set; } = default!;

    [Inject]
    IDialogService Dialog { get; set; } = default!;

    [Inject]
    IPricingRegionService PricingRegionService { get; set; } = default!;

    [Inject]
    PriceEntryApplicationSettings Settings { get; set; } = default!;

    [Inject]
    IStorageService StorageService { get; set; } = default!;

    [Inject]
    IPriceHelper PriceHelper { get; set; } = default!;

    [Inject]
    IPriceRegionHelper PriceRegionHelper { get; set; } = default!;

    [Inject]
    private IGeolocationService GeolocationService { get; set; } = default!;

    /// <summary>
    /// Keyed by FuelId and created in OnInitializedAsync. OnPriceChange looks up the next fuel's
    /// field here with the indexer, which throws if that fuel has no entry.
    /// </summary>
    private IDictionary<int, MudNumericField<decimal?>> PriceNumericFieldCollection { get; set; }

    private IEnumerable<SiteFuel> SiteFuels { get; set; } = default!;

    /// <summary>
    /// Prices is the list the page works on: OnInitializedAsync fills it, AddFuel and RemoveFuel
    /// change it, OnPriceChange writes into it and UploadPrices reads it.
    /// </summary>
    private PriceEntrySite PriceEntrySite { get; set; } = default!;

    private PricingRegionSite? SiteDetails { get; set; }

    /// <summary>
    /// Exposes the invariant culture, so any consumer formats and parses numbers with '.' as the
    /// decimal separator whatever the browser locale is.
    /// </summary>
    public CultureInfo Culture { get => CultureInfo.InvariantCulture; }

    /// <summary>
    /// Shown by UploadPrices when any of the files to be sent is over Settings.MaxFileSize. A null
    /// result counts as consent to continue.
    /// </summary>
    private MudMessageBox DialogMaxFileSizeConfirmation { get; set; }

    private MudButton UploadPricesBtn { get; set; }

    private HashSet<TreeItemData> TreeItems { get; set; } = new();

    /// <summary>
    /// Cleared and refilled on every upload attempt, before the confirmation dialog is shown.
    /// </summary>
    private List<string> FilesExceedMaxSize { get; set; } = new();

    private CameraFeedProvider CameraFeed { get; set; } = null!;

    /// <summary>
    /// True from the end of price validation until the upload finishes; every early return after
    /// that point resets it.
    /// </summary>
    private bool _processingUploadPrices = false;

    /// <summary>
    /// Starts true and is cleared only when initialization completes; AddFuel also sets it while it
    /// fetches the fuel catalogue.
    /// </summary>
    private bool _loading = true;

    // Disables the Upload Prices button during location service processing and loading of component
    private bool _disableUploadButton => _processingUploadPrices || _loading;

    /// <summary>
    /// Pending photos from both UploadFiles and CapturePhoto; only the first
    /// Settings.MaxAllowedFiles of them are size-checked and sent.
    /// </summary>
    private IList<IBrowserFile> files = new List<IBrowserFile>();

    /// <summary>
    /// Route parameters are assigned after construction, so SiteId here is still its default of 0.
    /// SiteCoordinates is overwritten in OnInitializedAsync once the site is found.
    /// </summary>
    public PriceEntry()
    {
        PriceEntrySite = new PriceEntrySite
        {
            SiteId = SiteId,
            SiteName = "Price Entry",
            SiteCoordinates = new GeolocationCoordinates(-27.468563, 153.010893)
        };
    }

    protected override async Task OnInitializedAsync()
    {
        PriceNumericFieldCollection = new Dictionary<int, MudNumericField<decimal?>>();

        try
        {
            // SiteFuels are user fuels selected from the settings page
            SiteFuels = await MMServerAPI.GetSiteFuels(SiteId);

            var region = await PriceRegionHelper.GetPricingRegion(PricingRegionId);

            // A region without this site gives the message below. SingleOrDefault throws if the
            // region holds the site twice, which the catch below reports.
            SiteDetails = region?.Sites.SingleOrDefault(s => s.Id == SiteId);

            if (SiteDetails == null)
            {
                Snackbar.Add(_L["PriceEntry.Error.SiteRegion"], Severity.Error);
                return;
            }

            // The full fuel catalogue. Its order, not the order of SiteFuels, decides the order of
            // PriceEntrySite.Prices and so the focus order used in OnPriceChange.
            var result = await PricingRegionService.GetPricingMapConfig(1);
            var allFuelTypes = result.FuelTypes;

            PriceEntrySite.SiteCoordinates = new GeolocationCoordinates(SiteDetails.Latitude, SiteDetails.Longitude);

            var priceList = new List<PriceEntryFuelPrice>();

            // Loop all fuels from fuel table
            foreach (var fuelType in allFuelTypes)
            {
                // Loop SiteFuels and only match to fuels that user has set as favourite fuels
                foreach (var fuel in SiteFuels)
                {
                    if (fuelType.FuelId == fuel.FuelId)
                    {
                        // Equals is case-sensitive. For example, catalogue name "Diesel" with site
                        // fuel name "Diesel" gives "Diesel", while "Diesel" with "Premium Diesel"
                        // gives "Diesel (Premium Diesel)".
                        var fuelName = fuelType.Name.Equals(fuel.Name) ? fuelType.Name : $"{fuelType.Name} ({fuel.Name})";

                        // Add to our list of prices to be entered
                        priceList.Add(new PriceEntryFuelPrice
                        {
                            FuelId = fuel.FuelId,
                            FuelName = fuelName,
                            TransactionDate = DateTime.UtcNow,
                            ExistingPrice = null
                        });
                    }
                }
            }

            PriceEntrySite.Prices = priceList;

            foreach (var priceInput in PriceEntrySite.Prices)
            {
                // Fuels with no record anywhere keep ExistingPrice null, which GetFuelPriceString
                // shows as an empty string.
                var (cachedPrice, isUserEnteredPrice) = await GetSitePriceRecord(SiteId, priceInput.FuelId);

                if (cachedPrice != null)
                {
                    priceInput.ExistingPrice = cachedPrice.Price;
                    priceInput.CollectionMethod = cachedPrice.CollectionMethod;
                    priceInput.IsUserEnteredPrice = isUserEnteredPrice;
                }
            }

            // This is only reached when every step succeeds. Any exception leaves the upload
            // button disabled, with a message.
            _loading = false;
        }
        catch
        {
            Snackbar.Add(_L["Api.Error.Generic"], Severity.Error);
        }
    }

    /// <summary>
    /// Get previously uploaded price from local user cache or anonymous cache
    /// </summary>
    /// <param name="siteId"></param>
    /// <param name="fuelId"></param>
    /// <returns></returns>
    private async Task<(PriceRecord? record, bool isUserEntered)> GetSitePriceRecord(int siteId, int fuelId)
    {
        // SiteDetails is needed for its Public flag in the API fallback, so without it no lookup
        // is made.
        if (SiteDetails == null)
        {
            return (null, false);
        }

        var userCachedRecord = await PriceHelper.GetUserCachedPrice(siteId, fuelId);

        var cachedRecord = await PriceHelper.GetCachedPrice(siteId, fuelId);

        // Both caches are read before choosing. A price the user entered wins over the shared
        // cache, and the API is queried only when neither cache has a record.
        if (userCachedRecord != null)
        {
            return (userCachedRecord, true);
        }
        else if (cachedRecord != null)
        {
            return (cachedRecord, false);
        }
        else
        {
            var record = await PriceHelper.GetPrice(siteId, fuelId, SiteDetails.Public, revealPrice: false, loggedIn: true);

            return (record, false);
        }
    }

    /// <summary>
    /// Returns formatted string of price
    /// </summary>
    /// <param name="price"></param>
    /// <returns></returns>
    private string GetFuelPriceString(PriceEntryFuelPrice price)
    {
        // ExistingPrice is stored as an int and converted with IntToDecimal. F1 then rounds to one
        // decimal place in the current culture, e.g. 189.94 shows as 189.9.
        if (price?.ExistingPrice == null) return string.Empty;

        var value = price.ExistingPrice.Value.IntToDecimal();

        if (price.IsUserEnteredPrice) return $"{value:F1}{_L["PriceEntry.UserEnteredPriceLabel"]}";

        return $"{value:F1}";
    }

    /// <summary>
    /// MudNumericField Validation. Ensures input is validates to integer on a min and max value
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private string? ValidateInput(decimal? value)
    {
        if (value == null)
        {
            return null;
        }

        // A null value means the field is empty and passes. A value that cannot convert to int
        // gets the overflow message. Otherwise the int form is checked against Settings.MinPrice
        // and MaxPrice, while the messages show those limits converted to decimals.
        if (value.Value.TryDecimalToInt(out int intValue))
        {

            var minPriceDecimal = Settings.MinPrice.IntToDecimal();
            var maxPriceDecimal = Settings.MaxPrice.IntToDecimal();

            var (isValid, message) = intValue.Validate(
                p => p.IsGreaterThan(Settings.MinPrice, _L["PriceEntry.Error.MinPrice", minPriceDecimal]),
                p => p.IsLessThan(Settings.MaxPrice, _L["PriceEntry.Error.MaxPrice", maxPriceDecimal]));

            if (!isValid)
            {
                return message;
            }
        }
        else
        {
            return _L["PriceEntry.Error.Overflow"];
        }

        return null;
    }

    /// <summary>
    /// Upload prices button handles geolocation check, and uploaading multi-form of prices and photos to the multi-part form API endpoint
    /// </summary>
    private async Task UploadPrices()
    {
        // Check for data 
        if (!PriceEntrySite.Prices.Any(p => p.EnteredPrice.HasValue))
        {
            Snackbar.Add(_L["PriceEntry.Error.NoPrices"], Severity.Warning);
            return;
        }

        // Check no invalid inputted prices
        var invalidPrices = PriceEntrySite.Prices.Where(p => p.EnteredPrice.HasValue).Count(IsInvalidPrice);

        // IsInvalidPrice reruns ValidateInput on each entered price, so the same rules as the
        // fields apply. For example, two out-of-range entries abort with a warning that carries
        // the count 2.
        if (invalidPrices > 0)
        {
            Snackbar.Add(_L["PriceEntry.Error.InvalidPrices", invalidPrices], Severity.Warning);
            return;
        }

        // Set before the location lookup so _disableUploadButton keeps the button disabled while
        // the lookup is awaited.
        _processingUploadPrices = true;

        GeolocationCoordinates? location;

        // Any exception from the geolocation service is handled the same as getting no location.
        try
        {
            location = await GeolocationService.GetGeolocationCoordinates();
        }
        catch (Exception)
        {
            location = null;
        }

        if (!location.HasValue)
        {
            Snackbar.Add(_L["PriceEntry.Error.LocationError"], Severity.Error);
            _processingUploadPrices = false;
            return;
        }

        // The limit is Settings.MaxDistance, in whatever unit GetDistanceBetweenCoordinates
        // returns, measured from the site coordinates set during initialization.
        if (location.Value.GetDistanceBetweenCoordinates(PriceEntrySite.SiteCoordinates) > Settings.MaxDistance)
        {
            Snackbar.Add(_L["PriceEntry.Error.LocationWithin100Km"], Severity.Warning);
            _processingUploadPrices = false;
            return;
        }

        FilesExceedMaxSize.Clear();

        // Same Take as the attachment loop below, so only files that will actually be sent are
        // checked.
        foreach (var file in files.Take(Settings.MaxAllowedFiles))
        {
            if (file.Size > Settings.MaxFileSize)
            {
                FilesExceedMaxSize.Add(file.Name);
            }
        }

        if (FilesExceedMaxSize.Any())
        {
            var confirmResult = await DialogMaxFileSizeConfirmation.ShowAsync();

            // Only an explicit false from the dialog cancels the upload; oversized files are still
            // offered for attachment below.
            if (!confirmResult.GetValueOrDefault(true))
            {
                _processingUploadPrices = false;

                return;
            }
        }

        // Build price entry payload. json object
        var payload = new PriceEntryPayload
        {
            SurveyEntityId = SiteId
        };

        // Only fuels with an entered price go into the payload. The same objects are joined with
        // the response later to update the cache.
        foreach (var p in PriceEntrySite.Prices)
        {
            if (p.EnteredPrice != null)
            {
                payload.FuelPrices.Add(p);
            }
        }

        // The JSON payload travels as the "Payload" part, and each photo is added after it as a
        // "files" part.
        var content = new MultipartFormDataContent() {
            { new StringContent(JsonSerializer.Serialize(payload)), "Payload" }
        };

        try
        {
            // Build multipart form adding the photo list
            foreach (var file in files.Take(Settings.MaxAllowedFiles))
            {
                try
                {
                    // For browser files, OpenReadStream throws IOException when the file is larger
                    // than the given limit. The catch reports that file and the upload continues
                    // without it.
                    var fileContent = new StreamContent(file.OpenReadStream(Settings.MaxFileSize));

                    fileContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(file.ContentType);

                    content.Add(content: fileContent, "\"files\"", file.Name);
                }
                catch (IOException)
                {
                    Snackbar.Add($"The photo {file.Name} could not be uploaded due to it's size.", Severity.Warning);
                }
            }

            try
            {
                var response = await MMServerAPI.PostAsync("api/Pricing/UploadPriceEntry", content);

                if (response.IsSuccessStatusCode)
                {
                    // A null body becomes an empty sequence, for which All() is true. The user
                    // then sees the success message and no cache entry is updated.
                    var responseEntries = await response.Content.ReadFromJsonAsync<IEnumerable<PriceEntryResponse>>() ?? Enumerable.Empty<PriceEntryResponse>();

                    // Handle Snackbar messages and update cache of price inserted
                    if (responseEntries.All(r => r.IsSucces))
                    {
                        Snackbar.Add(_L["PriceEntry.UploadSuccess"], Severity.Success, options => { options.BackgroundBlurred = true; });
                    }
                    else
                    {
                        Snackbar.Add(_L["PriceEntry.UploadWarning"], Severity.Warning, options => { options.BackgroundBlurred = true; });
                    }

                    // Update user price cache with the accepted prices
                    var priceValues = responseEntries
                        .Where(r => r.IsSucces)
                        .Join(payload.FuelPrices,
                            r => r.FuelId,
                            b => b.FuelId,
                            (a, b) => new
                            {
                                res = a,
                                price = b
                            })
                            .Select(a =>
                            new UserSiteFuelPrice
                            {
                                SiteId = a.res.SurveyEntityId,
                                FuelId = a.res.FuelId,
                                Price = a.price.EnteredPrice!.Value,
                                TransactionDate = DateTime.UtcNow
                            });

                    // Successful response entries are matched to payload prices by FuelId. For
                    // example, a success for fuel 2 paired with an entered price of 1899 yields a
                    // cache record with FuelId 2, Price 1899 and the response's SurveyEntityId as
                    // SiteId. The query is lazy and runs when it is enumerated.
                    await PriceHelper.UpdateUserPrice(priceValues);
                }
                else
                {
                    Snackbar.Add(_L["PriceEntry.UploadError"], Severity.Error);
                }

                // Cleared here on both success and error status; the catch below clears it for
                // exceptions.
                _processingUploadPrices = false;

                await BlurAllInputFields();
            }
            catch
            {
                // Catches failures from the post, from reading the response and from the cache
                // update, and shows the same error as a failed status.
                _processingUploadPrices = false;
                Snackbar.Add(_L["PriceEntry.UploadError"], Severity.Error);
            }
        }
        finally
        {
            // Disposing the multipart content also disposes the photo parts added to it and their
            // streams.
            content.Dispose();
        }
    }

    /// <summary>
    /// Blur all MudNumericInputs to ensure the UploadPrices payload is with final settings
    /// </summary>
    /// <returns></returns>
    private async Task BlurAllInputFields()
    {
        foreach (var field in PriceNumericFieldCollection.Values)
        {
            await field.BlurAsync();
        }
    }

    /// <summary>
    /// On Price change on MudNumField
    /// </summary>
    /// <param name="value"></param>
    /// <param name="fuelId"></param>
    /// <returns></returns>
    private async Task OnPriceChange(decimal? value, int fuelId)
    {
        if (value == null)
        {
            return;
        }

        // First throws if fuelId is not in Prices.
        var priceInput = PriceEntrySite.Prices.First((fp => fp.FuelId == fuelId));

        // A value that does not convert to int is ignored, and EnteredPrice keeps its previous
        // value.
        if(value.Value.TryDecimalToInt(out int intValue))
        {
            priceInput.EnteredPrice = intValue;
            priceInput.HasChanged = true;

            // Focus on next NumericField
            var index = PriceEntrySite.Prices.IndexOf(priceInput);
            // Focus moves along Prices in list order. With three fuels, a change in the first
            // field focuses the second; a change in the third field moves focus nowhere. While an
            // upload runs, the upload button gets focus instead.
            if (index < PriceEntrySite.Prices.Count - 1)
            {
                var nextPrice = PriceEntrySite.Prices[index + 1];

                if (nextPrice != null && !_processingUploadPrices)
                {
                    await PriceNumericFieldCollection[nextPrice.FuelId].FocusAsync();
                }
                else
                {
                    await UploadPricesBtn.FocusAsync();
                }
            }
        }
    }

    /// <summary>
    /// Upload files to multi-part form from IBrowserFiles
    /// </summary>
    /// <param name="e"></param>
    private void UploadFiles(InputFileChangeEventArgs e)
    {
        // GetMultipleFiles throws if more than 10 files are selected at once, so none are taken.
        if (e.FileCount > 10)
        {
            Snackbar.Add("At most 10 photos can be added at once.", Severity.Warning);
            return;
        }

        // Files over Settings.MaxFileSize are rejected here, and accepted ones are appended to
        // those already chosen. The count limit applies per selection; the total sent is capped at
        // upload time. The second TreeItemData argument is inline SVG markup used as the item's
        // icon.
        foreach (var file in e.GetMultipleFiles(maximumFileCount: 10))
        {
            if (file.Size <= Settings.MaxFileSize)
            {
                files.Add(file);

                TreeItems.Add(new(file.Name, @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M21 19V5c0-1.1-.9-2-2-2H5c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2zM8.5 13.5l2.5 3.01L14.5 12l4.5 6H5l3.5-4.5z""/>", file));
            }
            else
            {
                Snackbar.Add($"{file.Name} exceeded file size limit.", Severity.Warning);
            }
        }
    }

    /// <summary>
    /// Capture Photo from user's device using webcam
    /// </summary>
    /// <returns></returns>
    private async Task CapturePhoto()
    {
        // Captured images skip the size check in UploadFiles; they are checked only at upload
        // time.
        var (result, image) = await CameraFeed.GetUserMediaImage();
        if (result)
        {
            var photo = new CapturedPhoto(image);
            files.Add(photo);
            TreeItems.Add(new(photo.Name, Icons.Material.Filled.PhotoCamera, photo));
        }
    }

    /// <summary>
    /// Delete file from treeview selection
    /// </summary>
    /// <param name="treeItem"></param>
    private void DeleteFile(TreeItemData treeItem)
    {
        // Removes the file from both collections. TreeItemData does not override equality, so the
        // exact instance passed in is removed.
        files.Remove(treeItem.File);
        TreeItems.Remove(treeItem);
    }

    /// <summary>
    /// Add fuel type that is not stored in price entry site table
    /// Use FuelSelectDialog to get fuel type
    /// </summary>
    /// <returns></returns>
    private async Task AddFuel()
    {
        // Offer all pricing map fuels that are not already listed for price entry
        _loading = true;

        // While _loading is set, the upload button stays disabled during this fetch.
        var pricingRegionConfig = await PricingRegionService.GetPricingMapConfig(1);

        var siteFuels = pricingRegionConfig.FuelTypes.Select(f => new SiteFuel { FuelId = f.FuelId, Name = f.Name });

        var existingFuels = PriceEntrySite.Prices.Select(p => p.FuelId);

        // Deferred query: it is filtered against Prices as they are when the dialog enumerates it.
        var fuelExcludeWhere = siteFuels.Where(f => !existingFuels.Contains(f.FuelId));

        _loading = false;

        var parameters = new DialogParameters
        {
            ["Fuels"] = fuelExcludeWhere
        };

        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.Medium,
            FullWidth = true,
            BackdropClick = false,
            FullScreen = false,
            CloseButton = true
        };

        // If the dialog returns data that is not an IEnumerable<SiteFuel>, nothing is added.
        var dialog = await Dialog.Show<FuelSelectDialog<SiteFuel>>("Select Fuels", parameters, options).Result;

        if (!dialog.Canceled)
        {
            // Add fuel to price entry site fuel collection none checked for price input
            // So we can see what fuels to remove
            foreach (var fuel in dialog.Data as IEnumerable<SiteFuel> ?? Enumerable.Empty<SiteFuel>())
            {
                // Added fuels have no existing price and are appended at the end, so they come
                // last in the focus order.
                PriceEntrySite.Prices.Add(new PriceEntryFuelPrice
                {
                    FuelId = fuel.FuelId,
                    FuelName = fuel.Name,
                    IsUserAddedFuel = true
                });
            }
        }
    }

    /// <summary>
    /// Remove fuel type that is not stored in SiteFuels
    /// Clears the EnteredPrice input for that PriceEntrySite.Prices
    /// </summary>
    /// <param name="fuelId"></param>
    private void RemoveFuel(int fuelId)
    {
        // Single throws if the fuel is missing or listed twice. Any price entered for it leaves
        // with the entry and is not uploaded.
        var price = PriceEntrySite.Prices.Single(f => f.FuelId == fuelId);

        PriceEntrySite.Prices.Remove(price);
    }

    /// <summary>
    /// Returns true when the entered price fails validation
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    private bool IsInvalidPrice(PriceEntryFuelPrice p)
    {
        // Called only on entries whose EnteredPrice is set, as UploadPrices filters them first.
        var value = p.EnteredPrice!.Value.IntToDecimal();

        return ValidateInput(value) != null;
    }

    /// <summary>
    /// A node of the photo tree shown on the page, holding the file it stands for. HasChild is true
    /// only when TreeItems is non-empty, and no code here adds children.
    /// </summary>
    private class TreeItemData
    {
        public string Text { get; set; }

        public string Icon { get; set; }

        public bool HasChild => TreeItems != null && TreeItems.Count > 0;

        public IBrowserFile File { get; set; }

        public bool IsExpanded { get; set; } = true;

        public HashSet<TreeItemData> TreeItems { get; set; } = new HashSet<TreeItemData>();
        public TreeItemData(string text, string icon, IBrowserFile file)
        {
            this.Text = text;
            this.Icon = icon;
            this.File = file;
        }
    }
}
