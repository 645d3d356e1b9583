/*
 * Renders the FAQ page at /faqs as a hand-built render tree: a page title, a banner image with a
 * heading, and a column of expandable question panels. Which panels appear depends on the injected
 * settings. When DeploymentType is anything other than "uk" (compared ignoring case), eleven
 * panels are rendered and the method returns early; otherwise a nine-panel variant with different
 * wording is built. The only mutable state is regionsExpanded. A link inside the first panel
 * toggles it, and the Regions panel both reads it as its Expanded value and writes back to it
 * through ExpandedChanged, so the link and the panel header stay in step across renders.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Shared.Models.Options;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace ELLEDEX.Client.Shared.Pages;

/// <summary>
/// The route attribute makes the router render this component for the /faqs path. The page takes no
/// route or [Parameter] inputs, so each render depends only on the injected settings and
/// regionsExpanded.
/// </summary>
[Route("/faqs")]
public class FAQs : ComponentBase
{
    [Inject]
    private IStringLocalizer<Global> _L { get; set; }

    /// <summary>
    /// Injected before the first render and read on every render to choose between the two page
    /// variants.
    /// </summary>
    [Inject]
    [AllowNull]
    private ApplicationSettings applicationSettings { get; set; }

    /// <summary>
    /// Shared by ExpandRegions, which the Region link calls, and by the Regions panel's
    /// Expanded/ExpandedChanged pair. It starts false, so the Regions panel renders collapsed when
    /// the page first loads.
    /// </summary>
    private bool regionsExpanded = false;

    /// <summary>
    /// Flips the flag rather than setting it, so a second click on the Region link collapses the
    /// panel again. The callback is created with this page as its receiver, so the page re-renders
    /// after the handler runs and the new value reaches the panel's Expanded parameter. Example:
    /// the panel is closed (false), a click makes it true, and the re-render opens the panel.
    /// </summary>
    private void ExpandRegions()
    {
        regionsExpanded = !regionsExpanded;
    }

    /// <summary>
    /// Builds the whole page without Razor markup. Every Open call must be matched by a Close call
    /// before the method ends, or the render fails. The sequence numbers are fixed literals so the
    /// renderer can match frames between renders by their position in this code.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Emitted before the branch, so both variants get the same browser title.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "ElroZa - FAQs")));
        builder.CloseComponent();

        // Because the comparison is OrdinalIgnoreCase, "uk", "UK" and "Uk" all select the second
        // variant, and any other value renders this block. DeploymentType is dereferenced
        // directly, so it must hold a string for the page to render.
        if (!applicationSettings.DeploymentType.Equals("uk", StringComparison.OrdinalIgnoreCase))
        {
            // This variant uses sequence numbers 3–97 and the other uses 98–177. Since the two
            // trees never share numbers, the renderer does not diff one variant's frames against
            // the other's.
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "static-page faqs");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "bannerdiv");
            // MudImage is a component, so its parameters are supplied with AddAttribute calls
            // placed between OpenComponent and CloseComponent. Fluid, Src, Alt and Class are
            // matched to its parameters by name.
            builder.OpenComponent<MudImage>(7);
            builder.AddAttribute(8, "Fluid", true);
            builder.AddAttribute(9, "Src", "_content/ELLEDEX.Client.Shared/assets/banner-faqs.jpg");
            builder.AddAttribute(10, "Alt", "banner-contact");
            builder.AddAttribute(11, "Class", "bannerimage");
            builder.CloseComponent();
            // Whitespace-only markup frames like this one reproduce the line breaks of the page
            // source. They change only the text between elements in the emitted HTML.
            builder.AddMarkupContent(12, "\r\n            ");
            // AddMarkupContent inserts the string as raw HTML without encoding, which is why tags
            // can be embedded here. Any text placed in such a string must already be valid markup.
            builder.AddMarkupContent(13, "<div class=\"bannertextdiv\"><h1 class=\"bannertext\">FAQs</h1>\r\n                <p class=\"bannersubtext\">Everything you’re wondering, and a bunch of stuff you aren't</p></div>");
            // Closes the banner div, so the container div that follows becomes its sibling inside
            // the outer static-page div.
            builder.CloseElement();
            builder.AddMarkupContent(14, "\r\n        ");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "container");
            // MudExpansionPanels receives every panel through one ChildContent fragment. That
            // fragment writes into the builder it is handed, and its sequence numbers must be
            // unique within it.
            builder.OpenComponent<MudExpansionPanels>(17);
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(panels =>
            {
                // Each panel is written as an open, attributes, close group, and the order of
                // these groups is the order shown on the page. A new panel needs sequence numbers
                // that no other frame in this fragment uses.
                panels.OpenComponent<MudExpansionPanel>(19);
                panels.AddAttribute(20, "Text", "What are the Price Bands/Coloured Dots about?");
                panels.AddAttribute(21, "ChildContent", (RenderFragment)(panel =>
                {
                    // The paragraph is opened as an element instead of being written as one markup
                    // string, because a MudLink component sits in the middle of its text. A
                    // component cannot be embedded inside a raw markup string.
                    panel.OpenElement(22, "p");
                    panel.AddMarkupContent(23, "\r\n                        Our “dot-e-map” on the website and app has been specially designed to highlight, at a glance, \r\n                        the location of the cheaper prices in a ");
                    panel.OpenComponent<MudLink>(24);
                    panel.AddAttribute(25, "Class", "expand-regions-link");
                    // Wires the Region link to ExpandRegions. Because this page is the callback's
                    // receiver, a click re-renders the page and opens or closes the Regions panel
                    // further down.
                    panel.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ExpandRegions));
                    // AddContent HTML-encodes its text, unlike the AddMarkupContent calls around
                    // it.
                    panel.AddAttribute(27, "ChildContent", (RenderFragment)(link => link.AddContent(28, "Region")));
                    panel.CloseComponent();
                    panel.AddMarkupContent(29, ". \r\n                        Servos with prices in the cheapest price band for the Region are coloured dark green, \r\n                        mid-range prices are coloured yellow and the most expensive prices are coloured red.\r\n                    ");
                    panel.CloseElement();
                    panel.AddMarkupContent(30, "\r\n                    ");
                    panel.AddMarkupContent(31, "<p>\r\n                        The Price Bands will change depending on the Region that you are looking at as you pan across the map AND as prices are updated throughout the day… \r\n                        so make sure you check the price range values in the legend.\r\n                    </p>");
                }));
                panels.CloseComponent();
                panels.AddMarkupContent(32, "\r\n                ");

                panels.OpenComponent<MudExpansionPanel>(33);
                panels.AddAttribute(34, "Text", "Colour vision impairment?");
                panels.AddAttribute(35, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.AddMarkupContent(36, "\r\n                    If you find it difficult to view the different colours of the price bands, you can now switch the legend and dots to greyscale mode. \r\n                    All dots will be displayed in a different shade of grey whereby the darkest colour is the cheapest price and the highest price is the lighter colour. \r\n                    To switch between colour and greyscale, click on the icon next to the “Price bands based on X prices” in the legend.\r\n                ");
                }));
                panels.CloseComponent();
                panels.AddMarkupContent(37, "\r\n                ");

                // The Price Reveal panel exists only in this variant; the "uk" variant has no
                // counterpart.
                panels.OpenComponent<MudExpansionPanel>(38);
                panels.AddAttribute(39, "Text", "What do you mean by ‘Price Reveal’?");
                panels.AddAttribute(40, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.AddMarkupContent(41, "<p>\r\n                        In certain geographic areas, when a site specific fuel price is displayed on the ElroZa app or selected fuel pricing apps, it is counted as 1 Price Reveal.\r\n                    </p>\r\n                    ");
                    panel.AddMarkupContent(42, "<p>\r\n                        At the start of every week, each registered member is allocated 30 ‘Price Reveals’. \r\n                        Each time you click on a dot on the map or click REVEAL to show a price, one point is deducted from your ‘Price Reveal’ allocation.\r\n                    </p>\r\n                    ");
                    panel.AddMarkupContent(43, "<p>\r\n                        At no time will you be asked for money.\r\n                    </p>");
                }));
                panels.CloseComponent();
                panels.AddMarkupContent(44, "\r\n                ");

                // This is the only panel whose open state is bound to a field, which lets the
                // Region link in the first panel control it.
                panels.OpenComponent<MudExpansionPanel>(45);
                panels.AddAttribute(46, "Text", "ElroZa Regions");
                // Expanded is read from the field on every render, so a change made by
                // ExpandRegions takes effect the next time this fragment runs.
                panels.AddAttribute(47, "Expanded", regionsExpanded);
                // Writes the panel's own open and close changes back to the field. Without it, a
                // header click would open the panel while the field stayed false, and the next
                // Region link click would set true, leaving the panel open instead of toggling it.
                // Example: a header click opens the panel and sets the field to true; a link click
                // then sets false and the panel closes.
                panels.AddAttribute(48, "ExpandedChanged", EventCallback.Factory.Create<bool>(this, value => { regionsExpanded = value; }));
                panels.AddAttribute(49, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.AddMarkupContent(50, "\r\n                    As you move around the ElroZa map you will see the price bands change as you move from Region to Region.\r\n                    These Regions were implemented to give the price at each service station relevance to the prices within its\r\n                    wider surrounds. While great care was used in setting up these regions to keep them in line with logical and\r\n                    well-known boundaries we are always open to improvement. We would love to hear your view via email.\r\n                ");
                }));
                panels.CloseComponent();
                panels.AddMarkupContent(51, "\r\n                ");

                panels.OpenComponent<MudExpansionPanel>(52);
                panels.AddAttribute(53, "Text", "How are the prices collected?");
                panels.AddAttribute(54, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.AddMarkupContent(55, "<p>\r\n                        At ElroZa, we are proud to have built a community of trusted sources who supply us with timely, accurate prices. Our data is sourced:\r\n                    </p>\r\n                    ");
                    // Rendered as raw markup, so the inline list styles and bullet items reach the
                    // HTML unchanged.
                    panel.AddMarkupContent(56, "<ul style=\"list-style-type:disc\"><li style=\"margin-left:16px;\">From our users, who can collect prices at their local fuel station to help the wider community</li>\r\n                        <li style=\"margin-left:16px;\">Electronically, from participating major fuel retailers</li>\r\n                        <li style=\"margin-left:16px;\">Directly from service station site operators, who can input their prices using our online service</li>\r\n                        <li style=\"margin-left:16px;\">From government sources - these prices are available to the public</li></ul>");
                }));
                panels.CloseComponent();
                panels.AddMarkupContent(57, "\r\n                ");

                panels.OpenComponent<MudExpansionPanel>(58);
                panels.AddAttribute(59, "Text", "How often are the fuel prices updated?");
                panels.AddAttribute(60, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.AddMarkupContent(61, "<p>\r\n                        In short, within minutes of receiving them.\r\n                    </p>\r\n                    ");
                    panel.AddMarkupContent(62, "<p>\r\n                        Prices that are received from participating major fuel retailers can be updated as frequently as every 15 minutes.\r\n                    </p>");
                }));
                panels.CloseComponent();
                panels.AddMarkupContent(63, "\r\n                ");

                // The accuracy panel exists only in this variant.
                panels.OpenComponent<MudExpansionPanel>(64);
                panels.AddAttribute(65, "Text", "How accurate is the data collected?");
                panels.AddAttribute(66, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.AddMarkupContent(67, "<p>\r\n                        The prices displayed by ElroZa are accurate at the time of collection and to the best of our knowledge. \r\n                        Prices submitted by service station operators via myPriceboard are checked for irregularities; however, \r\n                        we rely on service station operators to take full responsibility in entering prices to ensure their accuracy. \r\n                        An operator wouldn’t want to put up a wrong price on their price board and we don’t expect they would do anything different on ElroZa.\r\n                    </p>\r\n                    ");
                    panel.AddMarkupContent(68, "<p>\r\n                        If you find an incorrect price, please contact us via email to let us know.\r\n                    </p>");
                }));
                panels.CloseComponent();
                panels.AddMarkupContent(69, "\r\n                ");

                panels.OpenComponent<MudExpansionPanel>(70);
                panels.AddAttribute(71, "Text", "Why do fuel prices fluctuate so much?");
                panels.AddAttribute(72, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.AddMarkupContent(73, "\r\n                    Yikes! Factors including crude oil prices, exchange rates, supply & demand, and price competition all have an impact on what you pay at the bowser. \r\n                    Unlike certain other industries, these factors can change on an hourly basis. \r\n                    This constant state of flux leads to the variation in fuel prices. \r\n                    At ElroZa we monitor and report on what is happening in the market – we will leave others to try and explain in detail why things happen.\r\n                ");
                }));
                panels.CloseComponent();
                panels.AddMarkupContent(74, "\r\n                ");

                panels.OpenComponent<MudExpansionPanel>(75);
                panels.AddAttribute(76, "Text", "Why does ElroZa exist?");
                panels.AddAttribute(77, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.AddMarkupContent(78, "\r\n                    ElroZa was formed in July 2000 in response to Australian motorists’ demand for information on the fluctuating prices of petrol.\r\n                    Our core purpose is to help drivers find the best deal on fuel and put more money in their pockets. We firmly believe that information\r\n                    around fuel prices should be easily accessible by consumers. For more information on our mission, please check out\r\n                    ");
                    // This link uses Href, so clicking it navigates to another route instead of
                    // calling back into this component.
                    panel.OpenComponent<MudLink>(79);
                    panel.AddAttribute(80, "Href", "/aboutus");
                    panel.AddAttribute(81, "ChildContent", (RenderFragment)(link => link.AddContent(82, "About Us")));
                    panel.CloseComponent();
                    panel.AddMarkupContent(83, ".\r\n                ");
                }));
                panels.CloseComponent();
                panels.AddMarkupContent(84, "\r\n                ");

                panels.OpenComponent<MudExpansionPanel>(85);
                panels.AddAttribute(86, "Text", "Is ElroZa affiliated with any service stations or oil companies?");
                panels.AddAttribute(87, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.AddMarkupContent(88, "\r\n                    Nope! ElroZa is totally independent from all oil companies and petrol stations. Our core objective is\r\n                    to provide you with data so you can make an informed decision on when and where to buy petrol. For more information,\r\n                    please refer to our ");
                    // The link text differs from the previous panel's, but it points to the same
                    // /aboutus route.
                    panel.OpenComponent<MudLink>(89);
                    panel.AddAttribute(90, "Href", "/aboutus");
                    panel.AddAttribute(91, "ChildContent", (RenderFragment)(link => link.AddContent(92, "Guarantee of Independence.")));
                    panel.CloseComponent();
                }));
                panels.CloseComponent();
                panels.AddMarkupContent(93, "\r\n                ");

                panels.OpenComponent<MudExpansionPanel>(94);
                panels.AddAttribute(95, "Text", "Can you use the ElroZa App for free?");
                panels.AddAttribute(96, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.AddMarkupContent(97, "\r\n                    Yep. At no time will you be asked for money. All registered users can view price charts and forecasts - for free.\r\n                ");
                }));
                panels.CloseComponent();
            }));
            // Closes MudExpansionPanels, then the container div, then the outer static-page div,
            // in the reverse of the order they were opened.
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            // Ends the render here so the "uk" tree below is not appended after this one. Without
            // the return, both variants would render one above the other.
            return;
        }

        // Reached only when DeploymentType equals "uk" ignoring case. This tree mirrors the one
        // above but drops the Price Reveal and accuracy panels, leaving nine panels instead of
        // eleven, and rewords several answers.
        builder.OpenElement(98, "div");
        builder.AddAttribute(99, "class", "static-page faqs");
        builder.OpenElement(100, "div");
        builder.AddAttribute(101, "class", "bannerdiv");
        // The banner is identical to the other variant's, including image path, alt text and
        // heading, so a change to it has to be made in both places.
        builder.OpenComponent<MudImage>(102);
        builder.AddAttribute(103, "Fluid", true);
        builder.AddAttribute(104, "Src", "_content/ELLEDEX.Client.Shared/assets/banner-faqs.jpg");
        builder.AddAttribute(105, "Alt", "banner-contact");
        builder.AddAttribute(106, "Class", "bannerimage");
        builder.CloseComponent();
        builder.AddMarkupContent(107, "\r\n            ");
        builder.AddMarkupContent(108, "<div class=\"bannertextdiv\"><h1 class=\"bannertext\">FAQs</h1>\r\n                <p class=\"bannersubtext\">Everything you’re wondering, and a bunch of stuff you aren't</p></div>");
        builder.CloseElement();
        builder.AddMarkupContent(109, "\r\n        ");
        builder.OpenElement(110, "div");
        builder.AddAttribute(111, "class", "container");
        builder.OpenComponent<MudExpansionPanels>(112);
        // All nine panels come from this single fragment and follow the same open, attributes,
        // close pattern as the other variant.
        builder.AddAttribute(113, "ChildContent", (RenderFragment)(panels =>
        {
            panels.OpenComponent<MudExpansionPanel>(114);
            panels.AddAttribute(115, "Text", "What are the Price Bands/Coloured Dots about?");
            panels.AddAttribute(116, "ChildContent", (RenderFragment)(panel =>
            {
                panel.OpenElement(117, "p");
                panel.AddMarkupContent(118, "\r\n                        Our “dot-e-map” on the website and app has been specially designed to highlight, at a glance,\r\n                        the location of the cheaper prices in a ");
                panel.OpenComponent<MudLink>(119);
                panel.AddAttribute(120, "Class", "expand-regions-link");
                // Calls the same ExpandRegions method and toggles the same field as the other
                // variant's link. Only one variant is built per render, so the single field serves
                // whichever one is shown.
                panel.AddAttribute(121, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ExpandRegions));
                panel.AddAttribute(122, "ChildContent", (RenderFragment)(link => link.AddContent(123, "Region")));
                panel.CloseComponent();
                panel.AddMarkupContent(124, ".\r\n                        Petrol stations with prices in the cheapest price band for the Region are coloured dark green,\r\n                        mid-range prices are coloured yellow and the most expensive prices are coloured red.\r\n                    ");
                panel.CloseElement();
                panel.AddMarkupContent(125, "\r\n                    ");
                panel.AddMarkupContent(126, "<p>\r\n                        The Price Bands will change depending on the Region that you are looking at as you pan across the map AND as prices are updated throughout the day…\r\n                        so make sure you check the price range values in the legend.\r\n                    </p>");
            }));
            panels.CloseComponent();
            panels.AddMarkupContent(127, "\r\n                ");

            panels.OpenComponent<MudExpansionPanel>(128);
            panels.AddAttribute(129, "Text", "Colour vision impairment?");
            panels.AddAttribute(130, "ChildContent", (RenderFragment)(panel =>
            {
                panel.AddMarkupContent(131, "\r\n                    If you find it difficult to view the different colours of the price bands, you can now switch the legend and dots to greyscale mode.\r\n                    All dots will be displayed in a different shade of grey whereby the darkest colour is the cheapest price and the highest price is the lighter colour.\r\n                    To switch between colour and greyscale, click on the icon next to the “Price bands based on X prices” in the legend.\r\n                ");
            }));
            panels.CloseComponent();
            panels.AddMarkupContent(132, "\r\n                ");

            // In this variant the Regions panel is third, right after the colour panel, but it
            // still depends on the Region link in the first panel.
            panels.OpenComponent<MudExpansionPanel>(133);
            panels.AddAttribute(134, "Text", "ElroZa Regions");
            panels.AddAttribute(135, "Expanded", regionsExpanded);
            // Has the same two-way pairing as the other variant, so a header click and the Region
            // link update the same flag.
            panels.AddAttribute(136, "ExpandedChanged", EventCallback.Factory.Create<bool>(this, value => { regionsExpanded = value; }));
            panels.AddAttribute(137, "ChildContent", (RenderFragment)(panel =>
            {
                panel.AddMarkupContent(138, "\r\n                    As you move around the ElroZa map you will see the price bands change as you move from Region to Region.\r\n                    These Regions were implemented to give the price at each petrol station relevance to the prices within its\r\n                    wider surrounds. While great care was used in setting up these regions to keep them in line with logical and\r\n                    well-known boundaries, we are always open to improvement. We would love to hear your view via email.\r\n                ");
            }));
            panels.CloseComponent();
            panels.AddMarkupContent(139, "\r\n                ");

            panels.OpenComponent<MudExpansionPanel>(140);
            panels.AddAttribute(141, "Text", "How are the prices collected?");
            panels.AddAttribute(142, "ChildContent", (RenderFragment)(panel =>
            {
                // Here the collection answer is one paragraph, where the other variant uses a
                // bulleted list.
                panel.AddMarkupContent(143, "<p>\r\n                        Prices are retrieved from major petrol retailers across the UK. Also, prices are entered by motorists using ElroZa.\r\n\r\n                    </p>");
            }));
            panels.CloseComponent();
            panels.AddMarkupContent(144, "\r\n                ");

            panels.OpenComponent<MudExpansionPanel>(145);
            panels.AddAttribute(146, "Text", "How often are the petrol prices updated?");
            panels.AddAttribute(147, "ChildContent", (RenderFragment)(panel =>
            {
                // This answer differs from the other variant's wording, so text changes have to be
                // checked in both branches.
                panel.AddMarkupContent(148, "<p>\r\n                        Prices are published within minutes of the prices becoming available to us.\r\n                        Crowdsourced prices will be displayed shortly after we receive them.\r\n                        Currently, major petrol retailers are making prices available once per day.\r\n                    </p>");
            }));
            panels.CloseComponent();
            panels.AddMarkupContent(149, "\r\n                ");

            panels.OpenComponent<MudExpansionPanel>(150);
            panels.AddAttribute(151, "Text", "Why do petrol prices fluctuate so much?");
            panels.AddAttribute(152, "ChildContent", (RenderFragment)(panel =>
            {
                panel.AddMarkupContent(153, "\r\n                    Yikes! Factors including crude oil prices, exchange rates, supply & demand, and price competition all have an impact on what you pay at the pump.\r\n                    Unlike certain other industries, these factors can change on an hourly basis.\r\n                    This constant state of flux leads to the variation in petrol prices.\r\n                    At ElroZa we monitor and report on what is happening in the market – we will leave others to try and explain in detail why things happen.\r\n                ");
            }));
            panels.CloseComponent();
            panels.AddMarkupContent(154, "\r\n                ");

            panels.OpenComponent<MudExpansionPanel>(155);
            panels.AddAttribute(156, "Text", "Why does ElroZa exist?");
            panels.AddAttribute(157, "ChildContent", (RenderFragment)(panel =>
            {
                panel.AddMarkupContent(158, "\r\n                    Our core purpose is to help drivers find the best available deal and to put more money in their pockets.\r\n                    We firmly believe that information around petrol prices should be easily accessible by consumers.\r\n                    For more information on our mission, please check out ");
                panel.OpenComponent<MudLink>(159);
                panel.AddAttribute(160, "Href", "/aboutus");
                panel.AddAttribute(161, "ChildContent", (RenderFragment)(link => link.AddContent(162, "About Us")));
                panel.CloseComponent();
                panel.AddMarkupContent(163, ".\r\n                ");
            }));
            panels.CloseComponent();
            panels.AddMarkupContent(164, "\r\n                ");

            panels.OpenComponent<MudExpansionPanel>(165);
            panels.AddAttribute(166, "Text", "Is ElroZa affiliated with any petrol stations or oil companies?");
            panels.AddAttribute(167, "ChildContent", (RenderFragment)(panel =>
            {
                panel.AddMarkupContent(168, "\r\n                    Nope! ElroZa is totally independent from all oil companies and petrol stations. Our core objective is\r\n                    to provide you with data so you can make an informed decision on when and where to buy petrol. For more information,\r\n                    please refer to our ");
                panel.OpenComponent<MudLink>(169);
                panel.AddAttribute(170, "Href", "/aboutus");
                panel.AddAttribute(171, "ChildContent", (RenderFragment)(link => link.AddContent(172, "Guarantee of Independence.")));
                panel.CloseComponent();
            }));
            panels.CloseComponent();
            panels.AddMarkupContent(173, "\r\n                ");

            // The last panel in this variant has no trailing whitespace frame after it, matching
            // the end of the other variant.
            panels.OpenComponent<MudExpansionPanel>(174);
            panels.AddAttribute(175, "Text", "Can you use the ElroZa App for free?");
            panels.AddAttribute(176, "ChildContent", (RenderFragment)(panel =>
            {
                panel.AddMarkupContent(177, "\r\n                    Yep. At no time will you be asked for money. All registered users can view prices and price charts - for free.\r\n                ");
            }));
            panels.CloseComponent();
        }));
        // Closes the panels component, the container div and the outer div in reverse order of
        // opening, which leaves the builder balanced when the method returns.
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }
}
