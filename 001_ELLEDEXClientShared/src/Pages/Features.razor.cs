/*
 * Builds the features page by hand on a render tree. It picks one of two content sets from the
 * injected deployment type: a banner with app store links, introduction paragraphs, and a grid of
 * marketing panels. BuildRenderTree drives the layout, and each section comes from a private
 * method that returns a RenderFragment. Those fragments nest: the banner holds the store links,
 * each introduction is made of paragraphs, and the grid is made of panels. Localized text is
 * looked up each time a fragment runs, except in the UK introduction, which is fixed English.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Client.Shared.Shared;
using ELLEDEX.Shared.Models.Options;
using MudBlazor;

namespace ELLEDEX.Client.Shared.Pages
{
    [Route("/features")]
    public class Features : ComponentBase
    {
        /// <summary>
        /// Relative prefix for static assets; file names are appended to it, so "banner-app.jpg"
        /// becomes this prefix followed by that name.
        /// </summary>
        private const string AssetsPath = "_content/ELLEDEX.Client.Shared/assets/";

        /// <summary>
        /// Store links for the default deployment; the UK pair below is chosen when the deployment
        /// type is "uk".
        /// </summary>
        private const string AppStoreUrl = "https://itunes.apple.com/au/app/elroza/id633839406";
        private const string GooglePlayUrl = "https://play.google.com/store/apps/details?id=au.com.ElroZa.ElroZa";
        private const string UkAppStoreUrl = "https://apps.apple.com/gb/app/elrozauk/id6469096947";
        private const string UkGooglePlayUrl = "https://play.google.com/store/apps/details?id=app.ElroZa.ElroZaUK";

        /// <summary>
        /// Each tuple holds an icon file under AssetsPath, a localizer key for the title and one
        /// for the body, and a panel height in pixels. There are six panels; the first three are
        /// 420 and the last three are 428.
        /// </summary>
        private static readonly (string Icon, string TitleKey, string TextKey, int Height)[] MarketingPanels =
        {
            ("icon_car.png", "Features.Marketing.ExperienceTitle", "Features.Marketing.ExperienceText", 420),
            ("icon_horn.png", "Features.Marketing.TrendsTitle", "Features.Marketing.TrendsText", 420),
            ("icon_paint.png", "Features.Marketing.InterfaceTitle", "Features.Marketing.InterfaceText", 420),
            ("icon_dashboard.png", "Features.Marketing.SpeedTitle", "Features.Marketing.SpeedText", 428),
            ("icon_lightbulb.png", "Features.Marketing.SocialTitle", "Features.Marketing.SocialText", 428),
            ("icon_award.png", "Features.Marketing.PriceTitle", "Features.Marketing.PriceText", 428),
        };

        /// <summary>
        /// UK panel set: three entries taken from the same keys and icons, all at height 428.
        /// </summary>
        private static readonly (string Icon, string TitleKey, string TextKey, int Height)[] UkMarketingPanels =
        {
            ("icon_car.png", "Features.Marketing.ExperienceTitle", "Features.Marketing.ExperienceText", 428),
            ("icon_lightbulb.png", "Features.Marketing.SocialTitle", "Features.Marketing.SocialText", 428),
            ("icon_award.png", "Features.Marketing.PriceTitle", "Features.Marketing.PriceText", 428),
        };

        /// <summary>
        /// Read on every render; DeploymentType must be non-null, because Equals is called on it
        /// directly.
        /// </summary>
        [Inject]
        private ApplicationSettings applicationSettings { get; set; }

        /// <summary>
        /// Source of all localized text except the UK introduction; each indexer call returns a
        /// LocalizedString whose Value is rendered.
        /// </summary>
        [Inject]
        private IStringLocalizer<Global> _L { get; set; }

        /// <summary>
        /// Sequence numbers are fixed per source position so Blazor's differ can match frames
        /// between renders. The UK and default branches use different numbers (4/5, 8–11), so
        /// switching deployment type replaces content rather than patching it.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            // Produces "<app name> - <page title>", with both parts taken from the localizer.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, $"{_L["App.AppName"]} - {_L["Features.PageTitle"]}")));
            builder.CloseComponent();

            // Case-insensitive, so "UK" or "Uk" also select UK content; any other value uses the
            // default content.
            var isUk = applicationSettings.DeploymentType.Equals("uk", StringComparison.OrdinalIgnoreCase);

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "static-page features faqs");
            if (isUk)
            {
                builder.AddContent(4, RenderBanner(UkAppStoreUrl, UkGooglePlayUrl));
            }
            else
            {
                builder.AddContent(5, RenderBanner(AppStoreUrl, GooglePlayUrl));
            }

            // Inner container holding the introduction followed by the marketing grid, in the same
            // branch order as the banner.
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "container");
            if (isUk)
            {
                builder.AddContent(8, RenderUkIntroduction());
                builder.AddContent(9, RenderMarketingGrid(UkMarketingPanels));
            }
            else
            {
                builder.AddContent(10, RenderIntroduction());
                builder.AddContent(11, RenderMarketingGrid(MarketingPanels));
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Banner image, localized heading and subheader, then the store links passed to
        /// PlatformView. Sequence numbers restart at 0 because each fragment added through
        /// AddContent gets its own region.
        /// </summary>
        private RenderFragment RenderBanner(string appStoreUrl, string googlePlayUrl) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "bannerdiv");

            builder.OpenComponent<MudImage>(2);
            builder.AddAttribute(3, "Style", "min-height:150px;");
            builder.AddAttribute(4, "Fluid", true);
            builder.AddAttribute(5, "Src", AssetsPath + "banner-app.jpg");
            builder.AddAttribute(6, "Alt", "banner-app");
            builder.AddAttribute(7, "Class", "bannerimage");
            builder.CloseComponent();

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "bannertextdiv");

            builder.OpenElement(10, "h1");
            builder.AddAttribute(11, "class", "bannertext");
            builder.AddContent(12, _L["Features.PageTitle"].Value);
            builder.CloseElement();

            builder.OpenElement(13, "p");
            builder.AddAttribute(14, "class", "bannersubtext");
            builder.AddContent(15, _L["Features.Subheader"].Value);
            builder.CloseElement();

            // The store-link fragment is handed over as PlatformView's WebView parameter rather
            // than rendered directly here.
            builder.OpenComponent<PlatformView>(16);
            builder.AddAttribute(17, "WebView", RenderStoreLinks(appStoreUrl, googlePlayUrl));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// Wraps both store links in one "appstore" div; the alt text of each logo comes from the
        /// localizer.
        /// </summary>
        private RenderFragment RenderStoreLinks(string appStoreUrl, string googlePlayUrl) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "appstore");
            builder.AddContent(2, RenderStoreLink(appStoreUrl, "logo-appstore.png", _L["Features.AppleAppStore"].Value));
            // Inserts a line-break text node between the two spans, which HTML renders as
            // whitespace between the inline links.
            builder.AddMarkupContent(3, "\r\n");
            builder.AddContent(4, RenderStoreLink(googlePlayUrl, "logo-googleplay.png", _L["Features.GooglePlayStore"].Value));
            builder.CloseElement();
        };

        /// <summary>
        /// Static because it uses only its arguments and AssetsPath. Each link opens in a new tab
        /// and shows its logo at a fixed height of 40.
        /// </summary>
        private static RenderFragment RenderStoreLink(string url, string logo, string alt) => builder =>
        {
            builder.OpenElement(0, "span");
            builder.OpenElement(1, "a");
            builder.AddAttribute(2, "href", url);
            builder.AddAttribute(3, "target", "_blank");
            builder.OpenElement(4, "img");
            builder.AddAttribute(5, "src", AssetsPath + logo);
            builder.AddAttribute(6, "alt", alt);
            builder.AddAttribute(7, "height", "40");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// Default introduction: the first paragraph's text sits in a span with the class
        /// "hightlight", and the next four are plain localized paragraphs.
        /// </summary>
        private RenderFragment RenderIntroduction() => builder =>
        {
            builder.AddContent(0, RenderParagraph(content =>
            {
                content.OpenElement(0, "span");
                content.AddAttribute(1, "class", "hightlight");
                content.AddContent(2, _L["Features.Paragraph1"].Value);
                content.CloseElement();
            }));
            builder.AddContent(1, RenderParagraph(_L["Features.Paragraph2"].Value));
            builder.AddContent(2, RenderParagraph(_L["Features.Paragraph3"].Value));
            builder.AddContent(3, RenderParagraph(_L["Features.Paragraph4"].Value));
            builder.AddContent(4, RenderParagraph(_L["Features.Paragraph5"].Value));
        };

        /// <summary>
        /// UK introduction uses fixed English text instead of the localizer, which is why it can be
        /// static.
        /// </summary>
        private static RenderFragment RenderUkIntroduction() => builder =>
        {
            // The first paragraph is added as raw markup, so the span tag is emitted as HTML
            // instead of escaped text.
            builder.AddContent(0, RenderParagraph(content => content.AddMarkupContent(0, "<span class=\"hightlight\">It’s now easier than ever to find the cheapest petrol around the UK using the FREE ElroZa app on both iPhone and Android devices!</span>")));
            builder.AddContent(1, RenderParagraph("Simply tap on the map to see the petrol stations in your area. Each petrol station is shown with a colour, highlighting the cheaper and more expensive petrol stations across the region. Tapping on any coloured dot shows more details of the petrol station!"));
            builder.AddContent(2, RenderParagraph("Once a location is selected, click the 'Report' option to see a price history of that region. All the information you need to make smart fuel buying decisions is only a tap or two away."));
            builder.AddContent(3, RenderParagraph("Feedback from our community has also seen us bring back the ability to enter prices in areas where pricing was either unavailable or out of date, simultaneously helping all the other Elroza users to stay informed."));
            builder.AddContent(4, RenderParagraph("Some of our key features include:"));
        };

        /// <summary>
        /// String overload: wraps the text in a fragment and delegates to the fragment overload, so
        /// every paragraph shares one MudText setup; AddContent escapes the text.
        /// </summary>
        private static RenderFragment RenderParagraph(string text) => RenderParagraph(content => content.AddContent(0, text));

        /// <summary>
        /// Renders the given content inside a body1 MudText.
        /// </summary>
        private static RenderFragment RenderParagraph(RenderFragment content) => builder =>
        {
            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "Typo", Typo.body1);
            builder.AddAttribute(2, "ChildContent", content);
            builder.CloseComponent();
        };

        /// <summary>
        /// Grid of panels in array order. Each panel is a separate fragment region, so reusing
        /// sequence number 0 inside the loop is enough for diffing by position.
        /// </summary>
        private RenderFragment RenderMarketingGrid((string Icon, string TitleKey, string TextKey, int Height)[] panels) => builder =>
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "Class", "marketing");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(items =>
            {
                foreach (var panel in panels)
                {
                    items.AddContent(0, RenderMarketingPanel(panel.Icon, panel.TitleKey, panel.TextKey, panel.Height));
                }
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Column spans on a 12-column grid give one panel per row at xs, two at sm and three at md
        /// and above. For example, the six default panels on a medium screen form two rows of
        /// three.
        /// </summary>
        private RenderFragment RenderMarketingPanel(string icon, string titleKey, string textKey, int height) => builder =>
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", 12);
            builder.AddAttribute(2, "sm", 6);
            builder.AddAttribute(3, "md", 4);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenElement(0, "div");
                item.AddAttribute(1, "class", "panel panel-default");
                item.AddAttribute(2, "data-mh", "panel");
                // Height comes from the tuple, for example 420 becomes "height: 420px;".
                item.AddAttribute(3, "style", $"height: {height}px;");
                item.OpenElement(4, "div");
                item.AddAttribute(5, "class", "panel-body");
                // The icon markup is built by interpolating AssetsPath and the icon name into raw
                // HTML; alt is left as an empty attribute.
                item.AddMarkupContent(6, $"<span class=\"circle-icon\"><img src=\"{AssetsPath}{icon}\" alt></span>");

                item.OpenComponent<MudText>(7);
                item.AddAttribute(8, "Align", Align.Center);
                item.AddAttribute(9, "Typo", Typo.h5);
                item.AddAttribute(10, "Color", Color.Primary);
                item.AddAttribute(11, "Style", "font-weight: bold;");
                // Title and body strings are resolved from their keys each time the panel renders,
                // so they follow the current culture.
                item.AddAttribute(12, "ChildContent", (RenderFragment)(title => title.AddContent(0, _L[titleKey].Value)));
                item.CloseComponent();

                item.OpenComponent<MudText>(13);
                item.AddAttribute(14, "Align", Align.Center);
                item.AddAttribute(15, "ChildContent", (RenderFragment)(text => text.AddContent(0, _L[textKey].Value)));
                item.CloseComponent();

                item.CloseElement();
                item.CloseElement();
            }));
            builder.CloseComponent();
        };
    }
}
