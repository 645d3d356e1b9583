/*
 * Shows the currently selected map site: name, brand logo, price with a band pin, a source and age
 * line, the address, and Reveal and Entry actions. On start it subscribes to grey-scale preference
 * changes and loads the stored site; SetSiteLabel copies a label into the display properties and
 * re-renders, while PriceReveal later overwrites the price fields. Signed-in users get a reveal
 * callback or an entry link; signed-out users go through HandlePriceRevealAndEntrySignIn. On MAUI
 * that method stores after-login flags that HandleLoginPriceEntry and HandleLoginPriceReveal read
 * and clear. DisposeAsync removes the subscription.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.Options;
using ELLEDEX.Shared.Models.Site;
using MudBlazor;
using Telerik.DataSource.Extensions;


namespace ELLEDEX.Client.Shared.Shared;

public class SiteDetails: ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// SVG path markup passed as the MudIcon Icon for the Reveal buttons.
    /// </summary>
    private const string RevealIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 4.5C7 4.5 2.73 7.61 1 12c1.73 4.39 6 7.5 11 7.5s9.27-3.11 11-7.5c-1.73-4.39-6-7.5-11-7.5zM12 17c-2.76 0-5-2.24-5-5s2.24-5 5-5 5 2.24 5 5-2.24 5-5 5zm0-8c-1.66 0-3 1.34-3 3s1.34 3 3 3 3-1.34 3-3-1.34-3-3-3z\"/>";

    /// <summary>
    /// SVG path markup passed as the MudIcon Icon for the Entry buttons.
    /// </summary>
    private const string EntryIcon = "<g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g><g><path d=\"M20,4H4C2.89,4,2.01,4.89,2.01,6L2,18c0,1.11,0.89,2,2,2h16c1.11,0,2-0.89,2-2V6C22,4.89,21.11,4,20,4z M12,10H8v1h3 c0.55,0,1,0.45,1,1v3c0,0.55-0.45,1-1,1h-1v1H8v-1H6v-2h4v-1H7c-0.55,0-1-0.45-1-1V9c0-0.55,0.45-1,1-1h1V7h2v1h2V10z M16,16.25 l-2-2h4L16,16.25z M14,10l2-2l2,2H14z\"/></g>";

    [Inject]
    private IStringLocalizer<Global> _L { get; set; }

    [Inject]
    private IAuthorisationService _authService { get; set; }

    [Inject]
    private IUserPreferenceService _userPreferenceService { get; set; }

    [Inject]
    private IStorageService _storageService { get; set; }

    [Inject]
    private ApplicationSettings _settings { get; set; }

    [Inject]
    private NavigationManager _navigationManager { get; set; }

    [Inject]
    private IDeviceInfoProvider _deviceInfoProvider { get; set; }

    /// <summary>
    /// Guid.Empty means no subscription is held, so DisposeAsync only unsubscribes once Subscribe
    /// has returned a real id.
    /// </summary>
    private Guid greyScaleModeSubscription = Guid.Empty;

    /// <summary>
    /// These display values are plain properties, not parameters; SetSiteLabel fills all of them
    /// and PriceReveal overwrites the price-related ones.
    /// </summary>
    public int RegionId { get; set; }
    public string RegionName { get; set; }
    public int SiteId { get; set; }
    public string SiteName { get; set; }
    public string Brand { get; set; }
    public string BrandLogoImage { get; set; }
    public string Source { get; set; }
    public string Address { get; set; }
    public string LastUpdated { get; set; }
    public string PriceBandImage { get; set; }
    public string Price { get; set; }
    public string FuelType { get; set; }

    public bool Public { get; set; }
    public int PriceBand { get; set; }

    /// <summary>
    /// Read from storage in SetSiteLabel and updated by HandleGreyScaleModeChange; it decides
    /// whether a non-zero band pin uses the "-grey" file.
    /// </summary>
    bool isGreyScale { get; set; }
    
    [Parameter]
    public bool ShowExtendedDetails { get; set; }

    /// <summary>
    /// Receives the site id and public flag built by HandlePriceRevealClick; the parent performs
    /// the actual reveal.
    /// </summary>
    [Parameter]
    public EventCallback<PriceRevealCallback> OnPriceRevealClicked { get; set; }

    /// <summary>
    /// Example: RegionId 3 and SiteId 42 give "priceentry/3/42". With no site loaded both are 0.
    /// The path is relative, so navigation resolves it against the base URI.
    /// </summary>
    public string PriceEntryUrl { get => $"priceentry/{RegionId}/{SiteId}";}

    protected override async Task OnInitializedAsync()
    {
        // Subscribing before the stored site loads keeps the returned id ready for DisposeAsync.
        greyScaleModeSubscription = _userPreferenceService.Subscribe(
            IUserPreferenceService.Events.GreyScaleModeChanged,
            EventCallback.Factory.Create<bool>(this, HandleGreyScaleModeChange)
        );
        await LoadSelected();
    }

    /// <summary>
    /// Nothing here is awaited; it only drops the grey-scale subscription if one was taken.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        if (greyScaleModeSubscription != Guid.Empty)
        {
            _userPreferenceService.UnSubscribe(IUserPreferenceService.Events.GreyScaleModeChanged, greyScaleModeSubscription);
        }
    }

    public async Task LoadSelected()
    {
        // The stored selection may be null, which SetSiteLabel treats as no site and leaves the
        // component rendering nothing.
        SiteLabel selected = await _storageService.GetMapSelectedSite();
        await SetSiteLabel(selected);
    }

    public async Task SetSiteLabel(SiteLabel siteLabel)
    {
        // A null label gives ids and band 0, null text fields, Public false, an empty pin image
        // and a null LastUpdated.
        RegionId = siteLabel?.RegionId ?? 0;
        SiteId = siteLabel?.SiteId ?? 0;
        SiteName = siteLabel?.Name;
        Address = siteLabel?.Address;
        PriceBand = siteLabel?.PriceBand ?? 0;

        // The grey-scale setting is read before the pin path is built below, so the pin matches
        // the current preference.
        isGreyScale = await _storageService.GetGreyScaleOption();

        // Example: BrandLogoId 17 gives "17@2x", and 0 gives "genericBrandLogo".
        string logoname = siteLabel?.BrandLogoId == 0 ? "genericBrandLogo" : $"{siteLabel?.BrandLogoId}@2x";
        string baseurl = _settings.ElroZaBaseUrl;
        BrandLogoImage = baseurl.TrimEnd('/')+"/brands/" + logoname + ".png";
        // Example: band 2 in grey mode gives "pin-2-grey.png". Band 0 gives "pin-0.png" and never
        // takes the grey suffix.
        PriceBandImage = siteLabel == null ? string.Empty : "_content/ELLEDEX.Client.Shared/assets/pins/pin-" + PriceBand.ToString() + (PriceBand > 0 && isGreyScale ? "-grey" : "") + ".png";
        Public = siteLabel?.Public ?? false;
        Price = siteLabel?.Price;
        FuelType = siteLabel?.FuelType;
        Source = siteLabel?.Source;
        LastUpdated = GetLastUpdatedLabel(siteLabel?.TransactionDate);
        // InvokeAsync runs StateHasChanged on the renderer's context, so this method can be called
        // from a parent or after awaits.
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Picks the largest whole unit and truncates it. 45 seconds gives "Just now", 90 minutes gives
    /// "1 hr ago", 26 hours gives "1 day ago". A future time gives a negative difference and also
    /// falls through to "Just now".
    /// </summary>
    private string? GetLastUpdatedLabel(DateTime? transactiondate)
    {
        if (!transactiondate.HasValue)
        {
            return null;
        }
        // DateTime is in UTC - work out the time difference from our UTC now
        DateTime transactionDate = transactiondate.Value;
        TimeSpan timeDifference = DateTime.UtcNow - transactionDate;
        int totalMinutes = (int)timeDifference.TotalMinutes;
        int totalHours = (int)timeDifference.TotalHours;
        int totalDays = (int)timeDifference.TotalDays;
        string lastupdated = "";
        if (totalDays >= 1)
        {
            lastupdated = totalDays.ToString() + " day" + (totalDays > 1 ? "s" : "") + " ago";
        }
        else if (totalHours >= 1)
        {
            lastupdated = totalHours.ToString() + " hr"+(totalHours > 1 ? "s" : "")+" ago";
        }
        else if (totalMinutes >= 1)
        {
            lastupdated = totalMinutes.ToString() + " min" + (totalMinutes > 1 ? "s" : "") +" ago";
        }
        else
        {
            lastupdated = "Just now";
        }
        return lastupdated;
    }

    public async Task HandlePriceRevealClick()
    {
        // The payload carries only the current Public flag and SiteId. If no parent handler is
        // bound, InvokeAsync on the default EventCallback completes without doing anything.
        PriceRevealCallback callback = new PriceRevealCallback();
        callback.Public = Public;
        callback.SiteId = SiteId;
        await OnPriceRevealClicked.InvokeAsync(callback);
    }

    // handle price reveal or entry click, and take appropriate action depending on
    // platform (WASM or MAUI) and login status
    public async Task HandlePriceRevealAndEntrySignIn(bool priceReveal, bool priceEntry)
    {
        if (!_deviceInfoProvider.IsMauiApp())
        {
            // WASM does not need sign-in - so navigate to the price entry page directly
            _navigationManager.NavigateTo(PriceEntryUrl, false);
        }
        else
        {
            // MAUI - needs sign-in first to get an access token, but provide a final return url to
            // the authentication callback so that the user is redirected to the price entry page after login
            // (not the home page as usual)
            await _storageService.SetUserSigningIn(true);
            // Moves to the app root before the flags are stored and the login starts; replace
            // false keeps the current page in history.
            _navigationManager.NavigateTo(_navigationManager.BaseUri, false,false);
            // The flags are saved so that HandleLoginPriceEntry and HandleLoginPriceReveal know
            // what to do once login finishes.
            if (priceReveal)
            {
                await _storageService.SetUserPriceRevealAfterLogin(priceReveal);
            }
            if (priceEntry)
            {
                await _storageService.SetUserPriceEntryAfterLogin(priceEntry);
            }
            // Entry passes PriceEntryUrl as the return address and reveal passes "". Each
            // LoginAsync is followed by its handler, which acts only while its stored flag is
            // still set. The render code passes exactly one true flag.
            if (priceEntry) {
                await _authService.LoginAsync(CancellationToken.None, PriceEntryUrl);
                await HandleLoginPriceEntry();
            }
            if (priceReveal)
            {
                await _authService.LoginAsync(CancellationToken.None, "");
                await HandleLoginPriceReveal();
            }         
        }        
    }

    private string? GetPriceInfoLine()
    {
        // A null Source becomes "" so the concatenations below always start from a string.
        string? priceinfoline = Source ?? string.Empty;
        // Each part is added only when HasValue reports it present. Example: "Station", "2 hrs
        // ago" and "Diesel" give "Station, 2 hrs ago (Diesel)"; with no source the result is "2
        // hrs ago (Diesel)".
        if (LastUpdated.HasValue())
        {
            priceinfoline+= priceinfoline.HasValue() ? ", " + LastUpdated : LastUpdated;
        }
        if (FuelType.HasValue())
        {
            priceinfoline += priceinfoline.HasValue() ? " ("+FuelType+")" : "("+FuelType+")";
        }
        return priceinfoline;
    }

    /// <summary>
/// Reveal the sites price - callback from close existing or select new site
/// </summary>
/// <param name="priceReveal"></param>
    public void PriceReveal(PriceRevealProperties priceReveal)
    {
        // A price of exactly "0" is ignored and leaves the current display unchanged.
        if (priceReveal?.Price != "0")
        {
            Price = priceReveal?.Price;
            PriceBand = priceReveal.PriceBand.GetValueOrDefault();
            // Unlike SetSiteLabel, band 0 gives an empty image here. Example: band 3 without grey
            // mode gives "pin-3.png".
            PriceBandImage = PriceBand == 0 ? string.Empty : "_content/ELLEDEX.Client.Shared/assets/pins/pin-" + PriceBand.ToString() + (PriceBand > 0 && isGreyScale ? "-grey" : "") + ".png";
            LastUpdated = GetLastUpdatedLabel(priceReveal?.TransactionDate);
            Source = priceReveal?.Source;
            FuelType = priceReveal?.FuelType;
            // The re-render is queued through InvokeAsync and not awaited.
            InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// The pin path is rebuilt from the event's value, which is kept for later reveals; the
    /// re-render comes from the EventCallback receiver.
    /// </summary>
    private void HandleGreyScaleModeChange(bool isGreyScaleMode)
    {
        isGreyScale = isGreyScaleMode;
        // Example: band 1 with grey mode on gives "pin-1-grey.png"; band 0 stays "pin-0.png".
        PriceBandImage = "_content/ELLEDEX.Client.Shared/assets/pins/pin-" + PriceBand.ToString() + (PriceBand > 0 && isGreyScaleMode ? "-grey" : "") + ".png";
    }


    // navigate to the selected price entry page in the correct mode - the user is now signed in
    public async Task HandleLoginPriceEntry()
    {
        // Outside MAUI the flag stays false and storage is never read, so this method does nothing
        // there.
        bool priceEntry = _deviceInfoProvider.IsMauiApp(); //ie MAUI only mode
        if (priceEntry)
        {
            priceEntry = await _storageService.GetUserPriceEntryAfterLogin();
        }
        if (priceEntry)
        {
            // The flag is cleared before navigating, so a later call does not open the entry page
            // a second time.
            await _storageService.SetUserPriceEntryAfterLogin(false);
            _navigationManager.NavigateTo(PriceEntryUrl, false,false);
        }
    }

    // trigger the price reveal modal in the correct mode - the user is now signed in
    public async Task HandleLoginPriceReveal()
    {
        // Like HandleLoginPriceEntry, this only acts on MAUI and while the stored flag is set.
        bool priceReveal = _deviceInfoProvider.IsMauiApp(); //ie MAUI only mode
        if (priceReveal)
        {
            priceReveal = await _storageService.GetUserPriceRevealAfterLogin();
        }
        if (priceReveal)
        {
            // The flag is cleared first, then the reveal callback fires for the currently loaded
            // site.
            await _storageService.SetUserPriceRevealAfterLogin(false);
            await HandlePriceRevealClick();
        }
    }

    /// <summary>
    /// Reset the site object - used by close existing
    /// </summary>
    public async Task Clear()
    {
        // The display is cleared first, then the stored selection is removed so a later
        // LoadSelected finds no site.
        await SetSiteLabel(null);
        await _storageService.SaveMapSelectedSite(null);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Nothing at all renders unless both SiteName and Price are non-empty, so a cleared site
        // shows an empty component.
        if (!string.IsNullOrEmpty(SiteName) && !string.IsNullOrEmpty(Price))
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "site-details");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "style", "font-size:16px;");
            builder.OpenElement(4, "strong");
            builder.AddContent(5, SiteName);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(6, "\r\n        ");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "site-details-inner");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "brand-price-row");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "col-md-3");
            builder.OpenElement(13, "img");
            builder.AddAttribute(14, "src", BrandLogoImage);
            builder.AddAttribute(15, "class", "brand-logo-image");
            builder.CloseElement();
            builder.CloseElement();
            // This exact text switches to a small plain label with no pin image and no info line.
            if (Price != "Price or Fuel unavailable")
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "site-price-available");
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "band-icon-price");
                builder.OpenElement(20, "img");
                builder.AddAttribute(21, "src", PriceBandImage);
                builder.AddAttribute(22, "class", "price-band-image");
                builder.CloseElement();
                builder.AddMarkupContent(23, "\r\n                            ");
                builder.AddContent(24, Price);
                builder.CloseElement();
                builder.AddMarkupContent(25, "\r\n                        ");
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "fuel-and-last-updated");
                builder.OpenElement(28, "div");
                builder.AddContent(29, GetPriceInfoLine());
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "style", "font-size:0.75rem;");
                builder.AddContent(32, Price);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(33, "\r\n            ");

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "style", "display: flex; flex-direction: column; justify-content: space-evenly; gap: 4px;");
            // Reveal is offered only for non-public sites. AuthorizeView picks a fragment from the
            // cascaded authentication state: signed-in users raise the parent callback, and
            // signed-out users start sign-in with the reveal flag.
            if (!Public)
            {
                builder.OpenComponent<AuthorizeView>(36);
                builder.AddAttribute(37, "Authorized", (RenderFragment<AuthenticationState>)(context => content =>
                {
                    content.OpenElement(38, "div");
                    content.AddAttribute(39, "class", "mud-theme-primary price-reveal-entry-buttons");
                    content.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandlePriceRevealClick));
                    content.OpenComponent<MudIcon>(41);
                    content.AddAttribute(42, "Icon", RevealIcon);
                    content.AddAttribute(43, "Style", "margin-bottom: -4px;");
                    content.CloseComponent();
                    content.AddMarkupContent(44, "\r\n                                Reveal\r\n                            ");
                    content.CloseElement();
                }));
                builder.AddAttribute(45, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => content =>
                {
                    content.OpenElement(46, "div");
                    content.AddAttribute(47, "class", "mud-theme-primary price-reveal-entry-buttons");
                    content.AddAttribute(48, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandlePriceRevealAndEntrySignIn(true, false)));
                    content.OpenComponent<MudIcon>(49);
                    content.AddAttribute(50, "Icon", RevealIcon);
                    content.AddAttribute(51, "Style", "margin-bottom: -4px;");
                    content.CloseComponent();
                    content.AddMarkupContent(52, "\r\n                                Reveal\r\n                            ");
                    content.CloseElement();
                }));
                builder.CloseComponent();
            }
            // A signed-in user gets a plain link to the entry page; a signed-out user goes through
            // HandlePriceRevealAndEntrySignIn.
            builder.OpenComponent<AuthorizeView>(53);
            builder.AddAttribute(54, "Authorized", (RenderFragment<AuthenticationState>)(context => content =>
            {
                content.OpenElement(55, "a");
                // PriceEntryUrl is read at render time, so the link follows the currently loaded
                // region and site.
                content.AddAttribute(56, "href", PriceEntryUrl);
                content.OpenElement(57, "div");
                content.AddAttribute(58, "class", "mud-theme-primary price-reveal-entry-buttons");
                content.OpenComponent<MudIcon>(59);
                content.AddAttribute(60, "Icon", EntryIcon);
                content.AddAttribute(61, "Style", "margin-bottom: -4px;");
                content.CloseComponent();
                content.AddMarkupContent(62, "\r\n                                Entry\r\n                            ");
                content.CloseElement();
                content.CloseElement();
            }));
            builder.AddAttribute(63, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => content =>
            {
                content.OpenElement(64, "div");
                content.AddAttribute(65, "class", "mud-theme-primary price-reveal-entry-buttons");
                content.AddAttribute(66, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandlePriceRevealAndEntrySignIn(false, true)));
                content.OpenComponent<MudIcon>(67);
                content.AddAttribute(68, "Icon", EntryIcon);
                content.AddAttribute(69, "Style", "margin-bottom: -4px;");
                content.CloseComponent();
                content.AddMarkupContent(70, "\r\n                                Entry\r\n                            ");
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.AddMarkupContent(71, "\r\n        ");

            builder.OpenElement(72, "div");
            // The address sits below the brand, price and button rows inside the outer container.
            builder.AddAttribute(73, "class", "site-details-address");
            builder.AddContent(74, Address);
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
