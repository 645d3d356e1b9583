using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Shared.Models.Options;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace ELLEDEX.Client.Shared.Pages;

/// <summary>
/// The route is declared by attribute because the page has no markup file, so the router finds it
/// only if this assembly is among those it scans. The privacy link below points at a separate page
/// reached through its own route.
/// </summary>
[Route("/terms")]
public class TermsAndConditions : ComponentBase
{
    /// <summary>
    /// The _content/&lt;assembly name&gt; prefix is the static-web-assets path of a Razor class
    /// library, so this image resolves only when the host app serves that library's static assets.
    /// </summary>
    private const string BannerImage = "_content/ELLEDEX.Client.Shared/assets/banner-contact.jpg";
    /// <summary>
    /// This is a relative route used by both bodies. RenderLink passes no target for it, so
    /// following it stays in the current tab and app.
    /// </summary>
    private const string PrivacyPage = "/privacy";
    /// <summary>
    /// The URL and the visible link text are kept as separate constants so the page can show the
    /// host name without the scheme. If the site moves, change the two together.
    /// </summary>
    private const string AustralianSiteUrl = "https://www.elroza-au.example";
    private const string AustralianSiteName = "www.elroza-au.example";
    /// <summary>
    /// These are the UK counterparts of the pair above. Only RenderUkTerms reads them, for its two
    /// site links.
    /// </summary>
    private const string UkSiteUrl = "https://www.elroza-uk.example";
    private const string UkSiteName = "www.elroza-uk.example";
    /// <summary>
    /// This external form address is used only in the Australian body, where RenderLink is given
    /// "_blank" so it opens in a new tab or window.
    /// </summary>
    private const string SouthAustraliaFeedbackForm = "https://forms.sa.gov.au/#/form/6029c6a9ad9c5a1dd463e6db/app/6305bc9d4d4331446c67680a";

    /// <summary>
    /// Set by dependency injection before the first render. The null-forgiving initializer only
    /// silences the nullable warning. If the service is not registered, component activation throws
    /// instead of leaving the property null.
    /// </summary>
    [Inject]
    private ApplicationSettings applicationSettings { get; set; } = null!;

    /// <summary>
    /// Localizer over the Global resource class, injected the same way as the settings. As with any
    /// [Inject] property, a missing registration makes activation fail before BuildRenderTree runs.
    /// </summary>
    [Inject]
    private IStringLocalizer<Global> _L { get; set; } = null!;

    /// <summary>
    /// Builds the page in two steps: the PageTitle component, then exactly one terms body. Numbers
    /// 0 to 4 here are unique per call site. Each body numbers its own frames from 0 inside region
    /// 3 or 4, so a body's frame 0 never collides with the PageTitle frame 0.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // PageTitle sets the document title through HeadOutlet, so the title changes only if the
        // host app renders a HeadOutlet.
        builder.OpenComponent<PageTitle>(0);
        // The title is supplied as a ChildContent fragment, so sequence 2 belongs to the
        // fragment's own frame list, not this method's. Markup content is inserted without HTML
        // encoding, so the ampersand is passed through as written.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddMarkupContent(2, "ElroZa - Terms & Conditions")));
        builder.CloseComponent();

        // Only "uk" in any letter case ("UK", "Uk", "uk") skips this branch; "au", an empty string
        // or any unknown value renders the Australian text. The comparison is ordinal, so no
        // culture rules apply. DeploymentType must be non-null, since Equals is called on it as an
        // instance method.
        if (!applicationSettings.DeploymentType.Equals("uk", StringComparison.OrdinalIgnoreCase))
        {
            // Distinct region numbers 3 and 4 make the diff treat the two bodies as unrelated
            // subtrees if the setting ever differs between renders, instead of matching Australian
            // frames against UK frames that share the same inner numbers.
            builder.OpenRegion(3);
            RenderAustralianTerms(builder);
            builder.CloseRegion();
            // The early return keeps the UK branch below from also running; without it both texts
            // would appear on the page, one after the other.
            return;
        }

        // Reached only when the deployment type equals "uk", ignoring case.
        builder.OpenRegion(4);
        RenderUkTerms(builder);
        builder.CloseRegion();
    }

    /// <summary>
    /// Emits the banner shared by both bodies: a div holding a fluid MudImage and an overlay
    /// heading. The caller supplies the region's sequence number and the inner frames restart at 0,
    /// so both bodies call this at sequence 2 without renumbering anything of their own. Being
    /// static, it cannot read injected settings, so anything deployment-specific would have to be
    /// passed in.
    /// </summary>
    private static void RenderBanner(RenderTreeBuilder builder, int sequence)
    {
        // In the caller's sequence the whole banner appears as one region at the given number, so
        // frames inside can be added or reordered without touching any caller's numbering.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "bannerdiv");
        // MudImage parameters are set by their names as strings, so a rename on the component side
        // is not caught at compile time. Fluid set to true lets the image scale with its
        // container's width.
        builder.OpenComponent<MudImage>(2);
        builder.AddAttribute(3, "Fluid", true);
        builder.AddAttribute(4, "Src", BannerImage);
        // The alt text is the fixed string shown. The Class value is MudImage's CSS-class
        // parameter, which the image uses as its CSS classes.
        builder.AddAttribute(5, "Alt", "banner-contact");
        builder.AddAttribute(6, "Class", "bannerimage");
        builder.CloseComponent();
        // Keeps a whitespace text node between the image and the caption div. It only affects
        // inline spacing, not structure.
        builder.AddMarkupContent(7, "\r\n            ");
        // The caption is one raw markup string, not HTML-encoded, and its heading text is the same
        // for both deployments.
        builder.AddMarkupContent(8, "<div class=\"bannertextdiv\"><h1 class=\"bannertext\">Terms & Conditions</h1></div>");
        // Closes the div opened at sequence 0. Every OpenElement and OpenComponent needs a
        // matching close before CloseRegion, so the region holds one complete element.
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Adds one MudLink inside its own region. Example: RenderLink(builder, 59, form, "here",
    /// "_blank") emits Href, Target and the child text "here". With target null it emits only Href
    /// and the child content. Skipping sequence 2 is harmless because sequence numbers need only
    /// ascend in emission order, not be consecutive.
    /// </summary>
    private static void RenderLink(RenderTreeBuilder builder, int sequence, string href, string text, string? target = null)
    {
        // The region lets the same helper be called several times from one method, each call at a
        // different caller number, while its inner numbers 0 to 4 stay fixed.
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudLink>(0);
        builder.AddAttribute(1, "Href", href);
        // Null means no Target attribute at all, so the browser's default of the same tab applies.
        // An empty string would still be added as a Target value.
        if (target != null)
        {
            builder.AddAttribute(2, "Target", target);
        }
        // The text becomes ChildContent through AddContent, which HTML-encodes it, unlike the
        // AddMarkupContent calls elsewhere, so link text may safely contain & or <. The lambda
        // captures text, and sequence 4 numbers a frame in the fragment's own list.
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(4, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds the Australian body: an outer page div with the banner, then an inner container div
    /// holding every section. Most sections are single raw-markup strings. Only paragraphs
    /// containing a link are opened as real p elements so RenderLink can place a component between
    /// text runs. Numbers run 0 to 93 in emission order; new content must keep that order and reuse
    /// no number within this method.
    /// </summary>
    private static void RenderAustralianTerms(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // The same two classes are set on the UK body's outer div, so any styling keyed on them
        // applies to both deployments alike.
        builder.AddAttribute(1, "class", "static-page terms");
        // The banner occupies sequence 2 as a single region; its inner frames use their own
        // numbering.
        RenderBanner(builder, 2);
        // Whitespace between the banner and the container; it has no structural effect.
        builder.AddMarkupContent(3, "\r\n        ");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "container");
        // The heading and the whitespace after it are one markup string, emitted as raw HTML.
        builder.AddMarkupContent(6, "<h4>MEDIUM LICENCE AGREEMENT</h4>\r\n            ");

        // Opened as an element rather than written as markup because a link component has to sit
        // inside it between two text runs. Sequences 8 to 10 are its children and CloseElement at
        // 93 ends it.
        builder.OpenElement(7, "p");
        // Raw markup keeps the curly quotes and other non-ASCII characters exactly as typed, so
        // the source file's encoding must preserve them.
        builder.AddMarkupContent(8, "\r\n                In these terms of use, “medium” refers to the particular medium being accessed by you\r\n                including the ElroZa App, the ElroZa website ");
        // This site link gets no target, so it opens in the same tab. Its visible text is the
        // host-name constant, not the full URL.
        RenderLink(builder, 9, AustralianSiteUrl, AustralianSiteName);
        builder.AddMarkupContent(10, "\r\n                or the ElroZa services.\r\n            ");
        builder.CloseElement();
        // Whitespace between the closed paragraph and the next heading, kept as its own markup
        // node.
        builder.AddMarkupContent(11, "\r\n            ");

        builder.AddMarkupContent(12, "<h4>ELROZA TERMS OF USE</h4>\r\n            ");
        // The second link-bearing paragraph, holding the privacy-policy link between two text
        // runs.
        builder.OpenElement(13, "p");
        builder.AddMarkupContent(14, "\r\n                Please read these terms carefully before using or accessing this medium. By using or\r\n                accessing the medium, you agree to be bound by these terms. ElroZa may amend these\r\n                terms at any time and all amendments will take effect immediately on posting of the\r\n                amended terms. You should also refer to the ");
        // Relative privacy route with no target. The same call, with different sequence numbers,
        // appears again in the information-rights section and in the UK body.
        RenderLink(builder, 15, PrivacyPage, "privacy policy");
        builder.AddMarkupContent(16, " for users.\r\n            ");
        builder.CloseElement();
        builder.AddMarkupContent(17, "\r\n\r\n            ");

        builder.AddMarkupContent(18, "<h4>AGREEMENT BETWEEN USER AND ELROZA</h4>\r\n            ");
        // From here on, paragraphs without links are whole HTML strings. Because they are not
        // encoded, characters such as & and < inside them are read as HTML, so text meant
        // literally has to be written as entities.
        builder.AddMarkupContent(19, "<p>\r\n                The ElroZa medium is offered to you and conditioned on your acceptance without\r\n                modification of the terms, conditions, and notices contained herein. Your use of the\r\n                ElroZa medium constitutes your agreement to all such terms, conditions, and notices.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(20, "<h4>MODIFICATION OF THESE TERMS OF USE</h4>\r\n            ");
        builder.AddMarkupContent(21, "<p>\r\n                ElroZa reserves the right to change the terms, conditions, and notices under which\r\n                the ElroZa medium is offered. You are responsible for regularly reviewing these terms\r\n                and conditions and additional terms posted on the ElroZa medium. Your continued use\r\n                of the ElroZa medium constitutes your agreement to all such terms, conditions, and notices.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(22, "<h4>MODIFY SERVICES</h4>\r\n            ");
        builder.AddMarkupContent(23, "<p>\r\n                ElroZa may modify, suspend, discontinue or expand the extent of the services provided\r\n                on this medium at any time in its absolute discretion.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(24, "<h4>COPYRIGHT AND INTELLECTUAL PROPERTY RIGHTS</h4>\r\n            ");
        builder.AddMarkupContent(25, "<p>\r\n                ElroZa is the owner of the copyright in all material on this medium and in all\r\n                industrial and intellectual property rights, both in Australia and throughout the world,\r\n                including, moral rights, patents, registered or unregistered trademarks, registered or\r\n                unregistered designs, trade secrets, knowhows, rights in relation to semiconductors and\r\n                circuit layouts, trade or business or company names, indication or source or appellation\r\n                of origin or other proprietary rights, or right of registration of such rights. The medium\r\n                is owned and operated by ElroZa and is protected by Australian and international copyright,\r\n                trademark and other intellectual property laws.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(26, "<p>\r\n                You must not modify, copy, republish, upload to a third party, post, transmit or distribute\r\n                the content of this medium in any way unless you have the prior written authority of ElroZa.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(27, "<p>\r\n                You must not use this medium in any manner or for any purpose which is unlawful or which may\r\n                violate any rights of ElroZa or its advertisers.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(28, "<p>\r\n                Some of the trademarks on this medium are owned by third parties and are used with the consent\r\n                of those parties. If you are able to download any trademark from this medium, whether owned by\r\n                ElroZa or by a third party, then you may only do so with the prior written consent of the\r\n                owner of the trademark.  You must not use this medium to breach the intellectual property rights\r\n                of third parties.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(29, "<p>\r\n                You must not use any malware, spyware, adware, computer viruses, worms, Trojans, backdoors,\r\n                toolkits to gain access to information on this medium.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(30, "<h4>INFORMATION FOR PERSONAL USE ONLY</h4>\r\n            ");
        builder.AddMarkupContent(31, "<p>\r\n                Any information published on this medium is intended to be used by you for your personal use only.\r\n                It is your responsibility to check the accuracy of all information. ElroZa will not be liable\r\n                to you for any decision made or action taken by you relying on any information you obtain from this medium.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(32, "<h4>PERSONAL AND NON-COMMERCIAL USE LIMITATION</h4>\r\n            ");
        builder.AddMarkupContent(33, "<p>\r\n                Unless otherwise specified, the ElroZa medium is for your personal use only. You may not modify,\r\n                copy, duplicate, distribute, transmit, display, perform, reproduce, publish, license, create derivative\r\n                works from, transfer, sell, or otherwise exploit for any commercial purposes any information, software,\r\n                products or services obtained from the ElroZa medium without the prior consent of ElroZa. This\r\n                expressly includes the use of icons and forecasts. Any such use or display of the aforementioned content\r\n                must only be with the prior written consent of ElroZa.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(34, "<h4>ACCURACY OF INFORMATION AND DISCLAIMER</h4>\r\n            ");
        // The disclaimer block runs from sequence 35 to 42 and is repeated word for word in the UK
        // body.
        builder.AddMarkupContent(35, "<p>\r\n                Fuel prices on this medium are provided by ElroZa and are obtained from third parties.\r\n                All Fuel Prices are for information purposes only. Not all site prices are available and therefore\r\n                any pricing forecasts (including averages) or graphs are provided as a guide only. The inclusion of a site in the site\r\n                search, or representation of any site on a map, is not to be taken to convey that prices at that site\r\n                have been included in any pricing information.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(36, "<p>\r\n                ElroZa does not warrant that the prices will remain as published on this medium for any set period\r\n                of time. You acknowledge that ElroZa has no control whatsoever over the prices or the changes to\r\n                prices or the frequency of those changes.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(37, "<p>\r\n                ElroZa does not warrant the merchantability or fitness for purpose of any fuel offered for sale by\r\n                any service station proprietor. Any purchase of fuel or otherwise made by you is made by a separate\r\n                contract with the service station owner. It is your responsibility to find out the terms and conditions\r\n                on which the fuel is offered for sale.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(38, "<p>\r\n                Use of information from the ElroZa medium is at your own risk. ElroZa is not responsible for\r\n                any consequences arising from the use of the information.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(39, "<p>\r\n                ElroZa believes that the information published on this medium is accurate and reliable but gives\r\n                no warranty as to the accuracy or reliability particularly taking into account that prices are obtained\r\n                from third parties. You acknowledge that because the information is collected from third parties it is\r\n                possible for errors to be made in the collection or transmission of the information.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(40, "<p>\r\n                ElroZa does not warrant that access to the medium will be uninterrupted or error-free or that\r\n                defects will be corrected.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(41, "<p>\r\n                ElroZa does not guarantee that any file available for downloading through this medium will be free\r\n                of infection or viruses, worms or any other program that may result in contamination or destruction.\r\n                You are responsible to make sure that you have installed on your system all appropriate virus protection\r\n                software and fire walls.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(42, "<p>\r\n                ElroZa receives no commission or financial benefit from the publication of the fuel prices on this\r\n                medium from the owners of the petrol stations and is in no way interested in any transaction that may result\r\n                from the publication of the prices.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(43, "<h4>LIMITATION OF LIABILITY</h4>\r\n            ");
        // This paragraph names Australian legislation; the UK body repeats it unchanged.
        builder.AddMarkupContent(44, "<p>\r\n                The Competition and Consumer Act 2010 and State Fair Trading Acts in Australia may give you some rights\r\n                and remedies in relation to the provision of goods or services which cannot be excluded, restricted or\r\n                modified. ElroZa does not exclude any or those rights but does exclude all other conditions or warranties\r\n                whether express or implied by any custom, law or statute.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(45, "<p>To the extent permitted by law:</p>\r\n            ");
        // The list letters (a) to (e) are literal text and the bullet marker is removed by an
        // inline style, so reordering or inserting items means relettering by hand.
        builder.AddMarkupContent(46, "<ul style=\"list-style-type: none;\"><li>\r\n                    (a)\r\n                    The content of this medium is provided as is and\r\n                    without warranties of any kind;\r\n                </li>\r\n                <li>\r\n                    (b)\r\n                    ElroZa expressly disclaims all warranties\r\n                    including those relating to merchantability or fitness for purpose;\r\n                </li>\r\n                <li>\r\n                    (c)\r\n                    ElroZa does not warrant your access will\r\n                    be uninterrupted;\r\n                </li>\r\n                <li>\r\n                    (d)\r\n                    ElroZa gives no warranty or guarantee as\r\n                    to the results of your access to the medium;\r\n                </li>\r\n                <li>\r\n                    (e)\r\n                    You assume the cost of any verification,\r\n                    maintenance or repair necessary to make use of any information from this medium\r\n                    or which may result because of information obtained from this medium.\r\n                </li></ul>\r\n            ");
        builder.AddMarkupContent(47, "<p>\r\n                Under no circumstances will ElroZa be\r\n                liable for any loss whatsoever that you might suffer because of any use or\r\n                access to this medium.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(48, "<p>\r\n                ElroZa’s liability for breach of any\r\n                implied warranty or condition which cannot be excluded by law, is limited to\r\n                the full extent of the law to the following:\r\n            </p>\r\n            ");
        // The same hand-lettered pattern applies here with items (a) and (b). The trailing blank
        // lines only affect whitespace between this list and the next heading.
        builder.AddMarkupContent(49, "<ul style=\"list-style-type: none;\"><li>\r\n                    (a)\r\n                    in the case of services – to the supply of the\r\n                    services again or the payment of the cost of having the services supplied\r\n                    again; or\r\n                </li>\r\n                <li>\r\n                    (b)\r\n                    in the case of goods supply by ElroZa –\r\n                    the replacement of the goods, the supply of equivalent goods, the repair of the\r\n                    goods, the payment of the cost of the goods, or the payment of the cost of\r\n                    having the goods repaired.\r\n                </li></ul>\r\n\r\n            ");
        // Start of the two state-government data sections, sequences 50 to 61, which appear only
        // in this body. They are why the UK body's numbers are 12 lower from the third-party links
        // section onward: 62 here corresponds to 50 there.
        builder.AddMarkupContent(50, "<h4>QUEENSLAND GOVERNMENT SOURCED FUEL PRICES</h4>\r\n\r\n            ");
        builder.AddMarkupContent(51, "<p>\r\n                The clauses in this section apply in regard to Fuel Price data sourced from the State of\r\n                Queensland (Department of Natural Resources Mines and Energy) (the State).\r\n            </p>\r\n            ");
        builder.AddMarkupContent(52, "<p>\r\n                Data sourced from the State is subject to © State of Queensland (Department of Natural\r\n                Resources Mines and Energy) 2019.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(53, "<p>\r\n                The Fuel Price data contains data provided by the State. In consideration of the State\r\n                permitting use of this data you acknowledge and agree that the State gives no warranty\r\n                in relation to the data (including accuracy, reliability, completeness, currency or\r\n                suitability) and accepts no liability (including without limitation, liability in negligence) for\r\n                any loss, damage or costs (including consequential damage) relating to any use of the\r\n                data. Fuel Price data must not be used for direct marketing or be used in breach of the\r\n                privacy laws.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(54, "<h4>SOUTH AUSTRALIA GOVERNMENT SOURCED FUEL PRICES</h4>\r\n\r\n            ");
        builder.AddMarkupContent(55, "<p>\r\n                The clauses in this section apply in regard to Fuel Price data sourced from the State of \r\n                South Australia (Office of Consumer and Business Services 2021-2023).\r\n            </p>\r\n            ");
        builder.AddMarkupContent(56, "<p>\r\n                Data sourced from the State of South Australia (Office of Consumer and Business Services \r\n                2021-2023) is subject to Copyright of the State of South Australia.\r\n            </p>\r\n            ");

        // A real p element again, because the feedback-form link must sit between text runs.
        builder.OpenElement(57, "p");
        builder.AddMarkupContent(58, "\r\n                Retail consumers are able to advise the State of South Australia directly should they \r\n                identify Data sourced from the State that is not current by clicking \r\n                ");
        // The only link given a target; "_blank" opens the external form in a new tab or window
        // rather than leaving the terms page.
        RenderLink(builder, 59, SouthAustraliaFeedbackForm, "here", "_blank");
        // The closing full stop is emitted straight after the link component, so it renders
        // against the link text with only the leading newline of this string as whitespace.
        builder.AddMarkupContent(60, ".\r\n            ");
        builder.CloseElement();
        // Closes the gap after the paragraph ended at 148, before the third-party links heading.
        builder.AddMarkupContent(61, "\r\n\r\n            ");

        // From here to sequence 72 the text matches the UK body's sequences 50 to 60, shifted by
        // the 12 frames of the state sections.
        builder.AddMarkupContent(62, "<h4>LINKS TO THIRD PARTY SITES OR SERVICES</h4>\r\n            ");
        builder.AddMarkupContent(63, "<p>\r\n                This medium contains links to sites of third\r\n                parties. Those sites are not under the control of ElroZa and\r\n                ElroZa is not responsible in any way for the contents of any linked\r\n                site. The links are provided for your convenience only and the existence\r\n                of the link does not imply any endorsement of the linked site by\r\n                ElroZa. Any link by you to a third party’s site is done at your own\r\n                risk.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(64, "<p>\r\n                ElroZa is not responsible for webcasting or\r\n                any other form of transmission received from any linked site.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(65, "<p>\r\n                This medium also contains advertisements for\r\n                third parties (including banner ads or other types of advertisements).\r\n                Those advertisements may also contain links to other sites controlled by third\r\n                parties. Any third party pays for its advertising on this medium and\r\n                ElroZa does not recommend or endorse any products or services offered by\r\n                its advertisers. You must check with the advertiser for information about\r\n                products or services offered.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(66, "<p>\r\n                ElroZa does not endorse any offers made by\r\n                any third parties and ElroZa is not a party to the making of the\r\n                offer. The third party advertiser is solely responsible to you for the\r\n                offer and for any goods and services you purchase from them.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(67, "<h4>NO UNLAWFUL OR PROHIBITED USE</h4>\r\n            ");
        builder.AddMarkupContent(68, "<p>\r\n                As a condition of your use of the ElroZa medium, you will not use the ElroZa\r\n                medium for any purpose that is unlawful or prohibited by these terms, conditions, and notices.\r\n                You may not use the ElroZa medium in any manner which could damage, disable, overburden,\r\n                or impair any ElroZa medium or interfere with any other party’s use and enjoyment of any\r\n                ElroZa medium. You may not attempt to gain unauthorized access to any ElroZa medium,\r\n                computer systems or networks connected to any ElroZa Services, through hacking, password\r\n                mining or any other means. You may not obtain or attempt to obtain any materials or information\r\n                through any means not intentionally made available through the ElroZa Medium/Services.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(69, "<h4>TERMINATION</h4>\r\n            ");
        builder.AddMarkupContent(70, "<p>\r\n                ElroZa may terminate your access to this medium at any time without notice. If it does so,\r\n                you will no longer be authorised to access the medium but the contents of these terms of use will\r\n                still apply.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(71, "<h4>INDEMNITY</h4>\r\n            ");
        builder.AddMarkupContent(72, "<p>\r\n                ElroZa relies on you observing these terms at all times. You agree to indemnify and hold\r\n                ElroZa and its officers and employees harmless from any claims of any nature whatsoever\r\n                (including legal costs) by any third party arising out of or in connection with your use of\r\n                this medium. The indemnity in this clause extends to and covers your breach of these terms.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(73, "<h4>RIGHTS TO USE INFORMATION YOU SEND US</h4>\r\n            ");

        // Link-bearing paragraph: text, privacy link, text, site link. No text follows the second
        // link, so CloseElement ends the paragraph right after it.
        builder.OpenElement(74, "p");
        builder.AddMarkupContent(75, "\r\n                If you send any information to us whether by email or in any other form, then we have the\r\n                right to reproduce, distribute, transmit, create derivative works of or publicly display any\r\n                materials or other information that you submit. This right extends to any ideas you might send\r\n                us in regard to new or improved products or services.  You should also check our ");
        RenderLink(builder, 76, PrivacyPage, "privacy policy");
        builder.AddMarkupContent(77, "\r\n                available on our website ");
        // Second use of the Australian site constants; the UK body uses its own pair at the same
        // place.
        RenderLink(builder, 78, AustralianSiteUrl, AustralianSiteName);
        builder.CloseElement();
        builder.AddMarkupContent(79, "\r\n\r\n            ");

        // The credits and points section has three paragraphs here. The UK body keeps only the
        // third one, under a shorter heading.
        builder.AddMarkupContent(80, "<h4>CROWD SOURCED DATA AND CREDITS/POINTS MANAGEMENT</h4>\r\n            ");
        builder.AddMarkupContent(81, "<p>\r\n                ElroZa has developed a credits/points system to reward users who provide ElroZa with\r\n                accurate petrol prices and related information.  Any information provided will be used by ElroZa\r\n                as set out above and may be displayed on any medium operated by ElroZa.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(82, "<p>\r\n                The number of points awarded for each contribution activity may vary from time to time and from\r\n                one contribution activity to another. Points will only be awarded for data that falls within\r\n                pre-set validity criteria. Points will not be awarded to data that is inappropriate or inaccurate.\r\n                In severe and/or repeat cases, points already awarded to the user may also be revoked. ElroZa may\r\n                do this at its complete discretion.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(83, "<p>\r\n                If a user is found to have submitted data that is either inappropriate and/or inaccurate the user may be\r\n                suspended from using the crowd source service and providing data to ElroZa. ElroZa reserves the\r\n                right to block users' ability to provide ElroZa with information either temporarily or permanently at\r\n                its complete discretion.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(84, "<h4>RIGHT TO BLOCK MEDIUM</h4>\r\n            ");
        builder.AddMarkupContent(85, "<p>\r\n                ElroZa reserves the right to withdraw access to this medium, either temporarily or permanently,\r\n                where any user is deemed by ElroZa to be using the information published on this medium for commercial purposes.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(86, "<h4>GENERAL</h4>\r\n            ");
        builder.AddMarkupContent(87, "<p>\r\n                ElroZa recommends that this medium and Smart Phones are not used while driving a Motor\r\n                vehicle and holds no responsibility for any accident or injury caused due to the use of this\r\n                medium whilst driving.\r\n            </p>\r\n            ");
        // The governing-law paragraph is the one general-section paragraph whose wording differs
        // between the two bodies.
        builder.AddMarkupContent(88, "<p>\r\n                These terms are covered by the law in force in the State of Queensland and the parties are to\r\n                submit to the non-exclusive jurisdiction of the courts of Queensland.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(89, "<p>\r\n                If any of these terms is held by any court to\r\n                be invalid, the remaining terms will remain in full force and effect.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(90, "<p>\r\n                All rights not expressly granted in these terms\r\n                are reserved by ElroZa.\r\n            </p>\r\n            ");

        builder.OpenElement(91, "p");
        builder.AddMarkupContent(92, "\r\n                © ElroZa Pty Ltd ");
        // The year comes from the local clock of whatever process renders the component and is
        // read on every render. A page left open across a year boundary shows the new year only
        // after it re-renders. Year.ToString formats with the current culture.
        builder.AddContent(93, DateTime.Now.Year.ToString());
        builder.CloseElement();

        // The first CloseElement ends the container div from sequence 4 and the second ends the
        // outer page div from sequence 0. Anything added between them would sit after the
        // container but still inside the page div.
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the UK body with the same frame layout as the Australian one up to sequence 49, using
    /// the UK site constants for both site links. It then leaves out the two state-government
    /// sections, numbers the remaining frames 50 to 79, trims the crowd-sourcing section to one
    /// paragraph and uses UK jurisdiction wording. It shares nothing with RenderAustralianTerms
    /// beyond the two helpers, so common text must be edited in both places.
    /// </summary>
    private static void RenderUkTerms(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "static-page terms");
        // Same banner region at sequence 2 as the Australian body; the banner itself has no
        // deployment-specific content.
        RenderBanner(builder, 2);
        builder.AddMarkupContent(3, "\r\n        ");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "container");
        // From this heading down to sequence 49 the frames mirror the Australian body number for
        // number, which keeps the two easy to compare side by side.
        builder.AddMarkupContent(6, "<h4>MEDIUM LICENCE AGREEMENT</h4>\r\n            ");

        builder.OpenElement(7, "p");
        builder.AddMarkupContent(8, "\r\n                In these terms of use, “medium” refers to the particular medium being accessed by you\r\n                including the ElroZa App, the ElroZa website ");
        // The only change in this paragraph is the UK site URL and host name passed to RenderLink.
        RenderLink(builder, 9, UkSiteUrl, UkSiteName);
        builder.AddMarkupContent(10, "\r\n                or the ElroZa services.\r\n            ");
        builder.CloseElement();
        builder.AddMarkupContent(11, "\r\n            ");

        builder.AddMarkupContent(12, "<h4>ELROZA TERMS OF USE</h4>\r\n            ");
        builder.OpenElement(13, "p");
        builder.AddMarkupContent(14, "\r\n                Please read these terms carefully before using or accessing this medium. By using or\r\n                accessing the medium, you agree to be bound by these terms. ElroZa may amend these\r\n                terms at any time and all amendments will take effect immediately on posting of the\r\n                amended terms. You should also refer to the ");
        // Same relative privacy route as the Australian body; it does not vary by deployment.
        RenderLink(builder, 15, PrivacyPage, "privacy policy");
        builder.AddMarkupContent(16, " for users.\r\n            ");
        builder.CloseElement();
        builder.AddMarkupContent(17, "\r\n\r\n            ");

        builder.AddMarkupContent(18, "<h4>AGREEMENT BETWEEN USER AND ELROZA</h4>\r\n            ");
        builder.AddMarkupContent(19, "<p>\r\n                The ElroZa medium is offered to you and conditioned on your acceptance without\r\n                modification of the terms, conditions, and notices contained herein. Your use of the\r\n                ElroZa medium constitutes your agreement to all such terms, conditions, and notices.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(20, "<h4>MODIFICATION OF THESE TERMS OF USE</h4>\r\n            ");
        builder.AddMarkupContent(21, "<p>\r\n                ElroZa reserves the right to change the terms, conditions, and notices under which\r\n                the ElroZa medium is offered. You are responsible for regularly reviewing these terms\r\n                and conditions and additional terms posted on the ElroZa medium. Your continued use\r\n                of the ElroZa medium constitutes your agreement to all such terms, conditions, and notices.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(22, "<h4>MODIFY SERVICES</h4>\r\n            ");
        builder.AddMarkupContent(23, "<p>\r\n                ElroZa may modify, suspend, discontinue or expand the extent of the services provided\r\n                on this medium at any time in its absolute discretion.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(24, "<h4>COPYRIGHT AND INTELLECTUAL PROPERTY RIGHTS</h4>\r\n            ");
        // Names the UK alongside Australia as jurisdictions, unlike the Australian paragraph at
        // the same sequence number.
        builder.AddMarkupContent(25, "<p>\r\n                ElroZa is the owner of the copyright in all material on this medium and in all\r\n                industrial and intellectual property rights, in Australia, the UK and throughout the world,\r\n                including, moral rights, patents, registered or unregistered trademarks, registered or\r\n                unregistered designs, trade secrets, knowhows, rights in relation to semiconductors and\r\n                circuit layouts, trade or business or company names, indication or source or appellation\r\n                of origin or other proprietary rights, or right of registration of such rights. The medium\r\n                is owned and operated by ElroZa and is protected by Australian, UK and international copyright,\r\n                trademark and other intellectual property laws.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(26, "<p>\r\n                You must not modify, copy, republish, upload to a third party, post, transmit or distribute\r\n                the content of this medium in any way unless you have the prior written authority of ElroZa.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(27, "<p>\r\n                You must not use this medium in any manner or for any purpose which is unlawful or which may\r\n                violate any rights of ElroZa or its advertisers.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(28, "<p>\r\n                Some of the trademarks on this medium are owned by third parties and are used with the consent\r\n                of those parties. If you are able to download any trademark from this medium, whether owned by\r\n                ElroZa or by a third party, then you may only do so with the prior written consent of the\r\n                owner of the trademark.  You must not use this medium to breach the intellectual property rights\r\n                of third parties.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(29, "<p>\r\n                You must not use any malware, spyware, adware, computer viruses, worms, Trojans, backdoors,\r\n                toolkits to gain access to information on this medium.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(30, "<h4>INFORMATION FOR PERSONAL USE ONLY</h4>\r\n            ");
        builder.AddMarkupContent(31, "<p>\r\n                Any information published on this medium is intended to be used by you for your personal use only.\r\n                It is your responsibility to check the accuracy of all information. ElroZa will not be liable\r\n                to you for any decision made or action taken by you relying on any information you obtain from this medium.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(32, "<h4>PERSONAL AND NON-COMMERCIAL USE LIMITATION</h4>\r\n            ");
        builder.AddMarkupContent(33, "<p>\r\n                Unless otherwise specified, the ElroZa medium is for your personal use only. You may not modify,\r\n                copy, duplicate, distribute, transmit, display, perform, reproduce, publish, license, create derivative\r\n                works from, transfer, sell, or otherwise exploit for any commercial purposes any information, software,\r\n                products or services obtained from the ElroZa medium without the prior consent of ElroZa. This\r\n                expressly includes the use of icons and forecasts. Any such use or display of the aforementioned content\r\n                must only be with the prior written consent of ElroZa.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(34, "<h4>ACCURACY OF INFORMATION AND DISCLAIMER</h4>\r\n            ");
        builder.AddMarkupContent(35, "<p>\r\n                Fuel prices on this medium are provided by ElroZa and are obtained from third parties.\r\n                All Fuel Prices are for information purposes only. Not all site prices are available and therefore\r\n                any pricing forecasts (including averages) or graphs are provided as a guide only. The inclusion of a site in the site\r\n                search, or representation of any site on a map, is not to be taken to convey that prices at that site\r\n                have been included in any pricing information.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(36, "<p>\r\n                ElroZa does not warrant that the prices will remain as published on this medium for any set period\r\n                of time. You acknowledge that ElroZa has no control whatsoever over the prices or the changes to\r\n                prices or the frequency of those changes.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(37, "<p>\r\n                ElroZa does not warrant the merchantability or fitness for purpose of any fuel offered for sale by\r\n                any service station proprietor. Any purchase of fuel or otherwise made by you is made by a separate\r\n                contract with the service station owner. It is your responsibility to find out the terms and conditions\r\n                on which the fuel is offered for sale.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(38, "<p>\r\n                Use of information from the ElroZa medium is at your own risk. ElroZa is not responsible for\r\n                any consequences arising from the use of the information.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(39, "<p>\r\n                ElroZa believes that the information published on this medium is accurate and reliable but gives\r\n                no warranty as to the accuracy or reliability particularly taking into account that prices are obtained\r\n                from third parties. You acknowledge that because the information is collected from third parties it is\r\n                possible for errors to be made in the collection or transmission of the information.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(40, "<p>\r\n                ElroZa does not warrant that access to the medium will be uninterrupted or error-free or that\r\n                defects will be corrected.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(41, "<p>\r\n                ElroZa does not guarantee that any file available for downloading through this medium will be free\r\n                of infection or viruses, worms or any other program that may result in contamination or destruction.\r\n                You are responsible to make sure that you have installed on your system all appropriate virus protection\r\n                software and fire walls.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(42, "<p>\r\n                ElroZa receives no commission or financial benefit from the publication of the fuel prices on this\r\n                medium from the owners of the petrol stations and is in no way interested in any transaction that may result\r\n                from the publication of the prices.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(43, "<h4>LIMITATION OF LIABILITY</h4>\r\n            ");
        // Identical to the Australian body's paragraph, so it names the same Australian
        // legislation in the UK text.
        builder.AddMarkupContent(44, "<p>\r\n                The Competition and Consumer Act 2010 and State Fair Trading Acts in Australia may give you some rights\r\n                and remedies in relation to the provision of goods or services which cannot be excluded, restricted or\r\n                modified. ElroZa does not exclude any or those rights but does exclude all other conditions or warranties\r\n                whether express or implied by any custom, law or statute.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(45, "<p>To the extent permitted by law:</p>\r\n            ");
        // Same hand-lettered list as the Australian body; items are lettered in the text, not by
        // CSS.
        builder.AddMarkupContent(46, "<ul style=\"list-style-type: none;\"><li>\r\n                    (a)\r\n                    The content of this medium is provided as is and\r\n                    without warranties of any kind;\r\n                </li>\r\n                <li>\r\n                    (b)\r\n                    ElroZa expressly disclaims all warranties\r\n                    including those relating to merchantability or fitness for purpose;\r\n                </li>\r\n                <li>\r\n                    (c)\r\n                    ElroZa does not warrant your access will\r\n                    be uninterrupted;\r\n                </li>\r\n                <li>\r\n                    (d)\r\n                    ElroZa gives no warranty or guarantee as\r\n                    to the results of your access to the medium;\r\n                </li>\r\n                <li>\r\n                    (e)\r\n                    You assume the cost of any verification,\r\n                    maintenance or repair necessary to make use of any information from this medium\r\n                    or which may result because of information obtained from this medium.\r\n                </li></ul>\r\n            ");
        builder.AddMarkupContent(47, "<p>\r\n                Under no circumstances will ElroZa be\r\n                liable for any loss whatsoever that you might suffer because of any use or\r\n                access to this medium.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(48, "<p>\r\n                ElroZa’s liability for breach of any\r\n                implied warranty or condition which cannot be excluded by law, is limited to\r\n                the full extent of the law to the following:\r\n            </p>\r\n            ");
        builder.AddMarkupContent(49, "<ul style=\"list-style-type: none;\"><li>\r\n                    (a)\r\n                    in the case of services – to the supply of the\r\n                    services again or the payment of the cost of having the services supplied\r\n                    again; or\r\n                </li>\r\n                <li>\r\n                    (b)\r\n                    in the case of goods supply by ElroZa –\r\n                    the replacement of the goods, the supply of equivalent goods, the repair of the\r\n                    goods, the payment of the cost of the goods, or the payment of the cost of\r\n                    having the goods repaired.\r\n                </li></ul>\r\n\r\n            ");
        // Sequence 50 here starts the third-party links section, while in the Australian body it
        // starts a state-government section. Reusing the number is fine because each body renders
        // in its own region.
        builder.AddMarkupContent(50, "<h4>LINKS TO THIRD PARTY SITES OR SERVICES</h4>\r\n            ");
        builder.AddMarkupContent(51, "<p>\r\n                This medium contains links to sites of third\r\n                parties. Those sites are not under the control of ElroZa and\r\n                ElroZa is not responsible in any way for the contents of any linked\r\n                site. The links are provided for your convenience only and the existence\r\n                of the link does not imply any endorsement of the linked site by\r\n                ElroZa. Any link by you to a third party’s site is done at your own\r\n                risk.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(52, "<p>\r\n                ElroZa is not responsible for webcasting or\r\n                any other form of transmission received from any linked site.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(53, "<p>\r\n                This medium also contains advertisements for\r\n                third parties (including banner ads or other types of advertisements).\r\n                Those advertisements may also contain links to other sites controlled by third\r\n                parties. Any third party pays for its advertising on this medium and\r\n                ElroZa does not recommend or endorse any products or services offered by\r\n                its advertisers. You must check with the advertiser for information about\r\n                products or services offered.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(54, "<p>\r\n                ElroZa does not endorse any offers made by\r\n                any third parties and ElroZa is not a party to the making of the\r\n                offer. The third party advertiser is solely responsible to you for the\r\n                offer and for any goods and services you purchase from them.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(55, "<h4>NO UNLAWFUL OR PROHIBITED USE</h4>\r\n            ");
        builder.AddMarkupContent(56, "<p>\r\n                As a condition of your use of the ElroZa medium, you will not use the ElroZa\r\n                medium for any purpose that is unlawful or prohibited by these terms, conditions, and notices.\r\n                You may not use the ElroZa medium in any manner which could damage, disable, overburden,\r\n                or impair any ElroZa medium or interfere with any other party’s use and enjoyment of any\r\n                ElroZa medium. You may not attempt to gain unauthorized access to any ElroZa medium,\r\n                computer systems or networks connected to any ElroZa Services, through hacking, password\r\n                mining or any other means. You may not obtain or attempt to obtain any materials or information\r\n                through any means not intentionally made available through the ElroZa Medium/Services.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(57, "<h4>TERMINATION</h4>\r\n            ");
        builder.AddMarkupContent(58, "<p>\r\n                ElroZa may terminate your access to this medium at any time without notice. If it does so,\r\n                you will no longer be authorised to access the medium but the contents of these terms of use will\r\n                still apply.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(59, "<h4>INDEMNITY</h4>\r\n            ");
        builder.AddMarkupContent(60, "<p>\r\n                ElroZa relies on you observing these terms at all times. You agree to indemnify and hold\r\n                ElroZa and its officers and employees harmless from any claims of any nature whatsoever\r\n                (including legal costs) by any third party arising out of or in connection with your use of\r\n                this medium. The indemnity in this clause extends to and covers your breach of these terms.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(61, "<h4>RIGHTS TO USE INFORMATION YOU SEND US</h4>\r\n            ");

        // Link-bearing paragraph with the same structure as the Australian one: text, privacy
        // link, text, UK site link, then straight to CloseElement.
        builder.OpenElement(62, "p");
        builder.AddMarkupContent(63, "\r\n                If you send any information to us whether by email or in any other form, then we have the\r\n                right to reproduce, distribute, transmit, create derivative works of or publicly display any\r\n                materials or other information that you submit. This right extends to any ideas you might send\r\n                us in regard to new or improved products or services.  You should also check our ");
        RenderLink(builder, 64, PrivacyPage, "privacy policy");
        builder.AddMarkupContent(65, "\r\n                available on our website ");
        // Second use of the UK site constants in this body.
        RenderLink(builder, 66, UkSiteUrl, UkSiteName);
        builder.CloseElement();
        builder.AddMarkupContent(67, "\r\n\r\n            ");

        // A shorter heading than the Australian body; only the suspension paragraph is kept, with
        // no points paragraphs before it.
        builder.AddMarkupContent(68, "<h4>CROWD SOURCED DATA</h4>\r\n            ");
        builder.AddMarkupContent(69, "<p>\r\n                If a user is found to have submitted data that is either inappropriate and/or inaccurate the user may be\r\n                suspended from using the crowd source service and providing data to ElroZa. ElroZa reserves the\r\n                right to block users' ability to provide ElroZa with information either temporarily or permanently at\r\n                its complete discretion.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(70, "<h4>RIGHT TO BLOCK MEDIUM</h4>\r\n            ");
        builder.AddMarkupContent(71, "<p>\r\n                ElroZa reserves the right to withdraw access to this medium, either temporarily or permanently,\r\n                where any user is deemed by ElroZa to be using the information published on this medium for commercial purposes.\r\n            </p>\r\n\r\n            ");
        builder.AddMarkupContent(72, "<h4>GENERAL</h4>\r\n            ");
        builder.AddMarkupContent(73, "<p>\r\n                ElroZa recommends that this medium and Smart Phones are not used while driving a Motor\r\n                vehicle and holds no responsibility for any accident or injury caused due to the use of this\r\n                medium whilst driving.\r\n            </p>\r\n            ");
        // The UK governing-law paragraph, replacing the Australian one at the matching place in
        // the general section.
        builder.AddMarkupContent(74, "<p>\r\n                These terms are covered by the law in force in the the United Kingdom and the parties are to submit to the non-exclusive jurisdiction of the courts \r\n                of the United Kingdom.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(75, "<p>\r\n                If any of these terms is held by any court to\r\n                be invalid, the remaining terms will remain in full force and effect.\r\n            </p>\r\n            ");
        builder.AddMarkupContent(76, "<p>\r\n                All rights not expressly granted in these terms\r\n                are reserved by ElroZa.\r\n            </p>\r\n            ");

        builder.OpenElement(77, "p");
        builder.AddMarkupContent(78, "\r\n                © ElroZa Pty Ltd ");
        // Same clock-based year as the Australian body, read again on each render.
        builder.AddContent(79, DateTime.Now.Year.ToString());
        builder.CloseElement();

        // Closes the container div from sequence 4, then the outer page div from sequence 0,
        // leaving region 4 balanced for BuildRenderTree to close.
        builder.CloseElement();
        builder.CloseElement();
    }
}
