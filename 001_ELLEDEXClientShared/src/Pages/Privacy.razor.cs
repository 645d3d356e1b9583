/*
 * Renders a static privacy-policy page at "/privacy" by building the Blazor render tree by hand,
 * not from Razor markup. The page sets the browser title, draws a banner image with a heading, and
 * then writes one large HTML block as raw markup. The injected settings object picks which of two
 * variants of that block is used: PolicyMarkup fills the email addresses, the business-detail list
 * item and an optional closing section, and the second variant adds the MoreInformationMarkup
 * section. No state is kept between renders, so each render rebuilds the whole tree from the
 * current settings.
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

[Route("/privacy")]
public class Privacy : ComponentBase
{
    /// <summary>
    /// Filled by dependency injection before the first render, so the null-forgiving initializer
    /// only silences nullable warnings; BuildRenderTree reads DeploymentType from it on every
    /// render.
    /// </summary>
    [Inject] private ApplicationSettings applicationSettings { get; set; } = null!;

    [Inject] private IStringLocalizer<Global> _L { get; set; } = null!;

    /// <summary>
    /// Builds the page in three top-level parts: the PageTitle component, then an outer div holding
    /// the banner div and the policy markup. Sequence numbers run from 0 to 13 in source order and
    /// must stay fixed constants, because the renderer's diff matches frames across renders by
    /// these numbers; renumbering or computing them at runtime would make updates rebuild or
    /// mismatch content.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // PageTitle places its child content in the document title through the head outlet, so
        // this frame adds nothing to the body of the page.
        builder.OpenComponent<PageTitle>(0);
        // The attribute name "ChildContent" must match PageTitle's parameter name exactly, as it
        // is passed by string. The nested fragment gets its own builder, so its sequence 2 is
        // counted separately from the outer sequence and does not clash.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "ElroZa - Privacy")));
        builder.CloseComponent();

        // The comparison is ordinal and ignores case, so "uk", "UK" and "Uk" all select the first
        // variant, while "uk " with a trailing space, an empty string or any other value selects
        // the second. DeploymentType must not be null here, because Equals is called on it
        // directly.
        var isUk = applicationSettings.DeploymentType.Equals("uk", StringComparison.OrdinalIgnoreCase);

        // This outer div stays open until the final CloseElement, so the banner and the policy
        // markup are both nested inside it and pick up its CSS classes.
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "static-page privacy faqs");

        // The banner div holds the image and an overlaid heading; it is closed again before the
        // policy markup is added, so the markup is a sibling of the banner, not its child.
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "bannerdiv");
        // MudImage parameters are set by name strings here, so "Fluid", "Src", "Alt" and "Class"
        // must match the component's parameter names exactly; a misspelled name compiles but only
        // fails when the page renders.
        builder.OpenComponent<MudImage>(7);
        builder.AddAttribute(8, "Fluid", true);
        // The "_content/{assembly name}/" prefix is the path under which static web assets of a
        // Razor class library are served, so this path follows the assembly name
        // ELLEDEX.Client.Shared.
        builder.AddAttribute(9, "Src", "_content/ELLEDEX.Client.Shared/assets/banner-contact.jpg");
        builder.AddAttribute(10, "Alt", "banner-contact");
        builder.AddAttribute(11, "Class", "bannerimage");
        builder.CloseComponent();
        // AddMarkupContent inserts the string as raw HTML without encoding it, and the renderer
        // treats the whole string as one frame, so the heading text can only change by replacing
        // the whole string.
        builder.AddMarkupContent(12, "<div class=\"bannertextdiv\"><h1 class=\"bannertext\">Privacy Policy</h1></div>");
        builder.CloseElement();

        // Both branches share sequence 13, which is valid because only one markup frame is ever
        // produced here and the diff compares its text. The first branch passes one address for
        // both email slots, a plain business label and an empty closing section; the second passes
        // two separate addresses, a label that is already HTML-encoded ("&amp;" shows as "&") and
        // the MoreInformationMarkup section.
        builder.AddMarkupContent(13, isUk
            ? PolicyMarkup("contactus@fuelapp.example", "contactus@fuelapp.example", "Business Name", string.Empty)
            : PolicyMarkup("privacy@fuelapp-au.example", "feedback@fuelapp-au.example", "Business Name &amp; ABN", MoreInformationMarkup));

        // Closes the outer div opened with sequence 3; every OpenElement and OpenComponent call in
        // this method is matched by a close, and the builder needs that balance to form a valid
        // tree.
        builder.CloseElement();
    }

    /// <summary>
    /// A raw string literal with no interpolation, so it can be a compile-time constant; it is
    /// passed as PolicyMarkup's last argument only when the comparison above fails.
    /// </summary>
    private const string MoreInformationMarkup = """
        <h4>MORE INFORMATION</h4>
        <p>
            For more information about privacy in general, you can visit the Office of the Australian Information Commissioner (OAIC) website <a href="http://www.privacy.gov.au" target="_blank">www.privacy.gov.au</a>.
        </p>
        """;

    /// <summary>
    /// Returns the whole policy as one HTML string by substituting the four arguments into a raw
    /// interpolated string. With a single $ prefix, each {name} is an interpolation hole, so any
    /// literal brace added to the HTML or inline CSS would need the $$ form with doubled braces in
    /// the holes. Arguments are inserted as they are, with no HTML encoding, and the result goes to
    /// AddMarkupContent, so callers must pass text that is already valid markup. contactEmail fills
    /// four holes: the mailto link and its text in two paragraphs. supportEmail fills two holes in
    /// the correction paragraph, and businessName fills one list item. moreInformation sits just
    /// before the closing container div, so an empty string simply ends the policy after the
    /// notification section. The raw literal strips the closing quotes' indentation from every
    /// line, so shifting the delimiter changes the leading whitespace of the output.
    /// </summary>
    private static string PolicyMarkup(string contactEmail, string supportEmail, string businessName, string moreInformation) => $"""
        <div class="container"><p>
            This statement discloses the privacy practices for fuelapp.example.
            When you visit you can expect to be notified
            of:
        </p>
        <ul><li>
                What personally identifiable information of yours is collected;
            </li>
            <li>
                What organization is collecting the information; How the information is used;
            </li>
            <li>
                With whom the information may be shared;
            </li>
            <li>
                What choices are available to you regarding collection, use and distribution of
                the information;
            </li>
            <li>
                What kind of security procedures are in place to protect the loss, misuse or
                alteration of information under the company's control; and
            </li>
            <li>
                How you can correct any inaccuracies in the information.
            </li></ul>
        <p>
            Questions regarding this statement should be directed to <a href="mailto:{contactEmail}">{contactEmail}</a>.
        </p>
        <h4>GENERAL</h4>
        <p>
            The purpose of this privacy policy is to inform you, as a consumer of ElroZa
            products and services, what kinds of information we may gather about you when
            you visit our websites and applications, how we may use that information, whether we disclose it
            to anyone, and the choices you have regarding our use of, and your ability to
            correct, the information.
        </p>
        <p>
            This privacy policy applies to the ElroZa website and other Internet
            accessible ElroZa branded services and the smartphone application.
            Please note that this policy applies only to
            ElroZa, and not to other companies' or organisations' web sites to which we
            link.
        </p>
        <h4>ELROZA MEMBERSHIP</h4>
        <p>
            ElroZa membership has been designed to give you a more rewarding ElroZa experience.
            Although you are not required to be a ElroZa member to use our smartphone application,
            the full functionality of our application is only available to registered users. You will be
            required to register if you wish to take full advantage of our service.
        </p>
        <h4>THE COLLECTION OF PERSONAL INFORMATION</h4>
        <p>
            When you visit ElroZa, our servers automatically record information about
            your visit. The information that we collect is:
        </p>
        <ul><li>
                your IP address
            </li>
            <li>
                your cookie ID (if enabled)
            </li>
            <li>
                the date and time of your visit to our site
            </li>
            <li>
                the date and time you left our site
            </li>
            <li>
                the pages you accessed and documents downloaded
            </li>
            <li>
                the type of browser you are using the type of operating system you are using
            </li></ul>
        <p>
            We do this to help us better understand what aspects of our services our users
            find the most useful and how to develop services for you in the future. This
            information also helps to ensure any advertising is more relevant to your
            interests.
        </p>
        <h4>UNREGISTERED ELROZA USERS (NON MEMBERS)</h4>
        <p>
            If you are not a registered ElroZa user,the information we collect
            about you remains anonymous, and we do not link it to any other personal
            information.
        </p>
        <h4>REGISTERED ELROZA USERS (ELROZA MEMBERS)</h4>
        <p>
            Once you have become a ElroZa user, we collect personal information about
            you in order to provide you with the full benefits of Membership. When you
            first register for Membership, we collect information from you directly and
            also from time to time thereafter if you provide us additional information. The
            mandatory information we collect includes:
        </p>
        <ul><li>
                Name
            </li>
            <li>
                Mobile Number
            </li>
            <li>
                Email details are optional, but are required to subscribe to periodic publications and enter some competitions
            </li></ul>
        <p>
            When you register to become a ElroZa user or modify your existing ElroZa
            profile the pages are encrypted using a digital certificate and a SSL (Secure
            Socket Layer) session.
        </p>
        <p>
            Once you have logged on as a member, we keep a record of how you use the
            service. This helps us to build a profile of what interests you, so that we can
            personalise your experience and publish you information that is directly
            relevant to your interests.
        </p>
        <h4>BUSINESS PARTNERS AND SERVICE STATION OPERATORS</h4>
        <p>
            When you first sign up or commence a contract with ElroZa we request
            information such as:
        </p>
        <ul><li>
                Name;
            </li>
            <li>
                Address;
            </li>
            <li>
                Postcode;
            </li>
            <li>
                Phone Numbers;
            </li>
            <li>
                Domain Name;
            </li>
            <li>
                {businessName}; and
            </li>
            <li>
                Email details
            </li></ul>
        <p>
            We use this information to deliver our services to you. This may include:
        </p>
        <ul><li>
                technical support;
            </li>
            <li>
                sales support;
            </li>
            <li>
                billing &amp; credit control;
            </li>
            <li>
                product upgrades;
            </li>
            <li>
                other information;
            </li>
            <li>
                cookies and Applets
            </li></ul>
        <p>
            A cookie is a piece of data stored on the users hard drive tied to information
            about the user. ElroZa use both persistent and session ID cookies.
        </p>
        <p>
            ElroZa use persistent cookies for the following purposes:
        </p>
        <ul><li>
                record your membership details to allow you to login automatically
            </li>
            <li>
                allow you to personalise your ElroZa experience
            </li>
            <li>
                provide us with aggregated information on how people use our service, and
            </li>
            <li>
                help determine the effectiveness of advertisements and campaigns.
            </li></ul>
        <h4>CLEAR GIFS (WEB BEACONS)</h4>
        <p>
            We employ a software technology called clear gifs (a.k.a. Web Beacons/Web Bugs)
            in our HTML based emails. This lets us know which emails have been opened by
            recipients. This allows us to understand how well customers accept certain
            communications and the effectiveness of our marketing campaigns. If you would
            like to opt-out please see the opt-out section below. ElroZa now also uses
            SendGrid to manage marketing campaigns.
        </p>
        <h4>PROMOTIONAL EMAILS (SPAM)</h4>
        <p>
            ElroZa will not send you unsolicited emails without your prior consent. As
            part of the membership process you are able to choose whether or not you would
            like to receive promotional email from ElroZa. If you would like to opt-out
            please see the opt-out section below.
        </p>
        <p>
            We will never sell or rent your email address and personal details to any third
            parties.
        </p>
        <h4>SURVEYS &amp; CONTESTS</h4>
        <p>
            From time-to-time our site requests information from users via surveys or
            contests. Participation in these surveys or contests is completely voluntary
            and the user therefore has a choice whether or not to disclose this
            information. Information requested may include contact information (such as
            name and shipping address), and demographic information (such as postcode, date
            of birth). Contact information will be used and shared with the contest
            sponsors to notify the winners and award prizes. Survey information will be
            used for purposes of monitoring or improving the use and satisfaction of this
            site.
        </p>
        <h4>DISCLOSURE OF PERSONAL INFORMATION WITH THIRD PARTIES</h4>
        <p>
            Your personally identifiable information will only ever be disclosed to a third
            party if:
        </p>
        <ul style="list-style-type: none !important;"><li>
                (a) we are required by law to make the disclosure;
            </li>
            <li>
                (b) to the extent necessary, to provide the service you have requested or to
                meet the purpose for which it was submitted;
            </li>
            <li>
                (c) to protect our rights or the rights of another ElroZa user;
            </li>
            <li>
                (d) to lessen a serious threat to a person's health and safety; or
            </li>
            <li>
                (e) if we have informed you of a particular third party to whom it will be
                disclosed, at the time of collection.
            </li></ul>
        <h4>STORAGE OF PERSONAL INFORMATION</h4>
        <p>
            All of your personal information is kept in a secure database housed at
            ElroZa's secure data centre and our Azure cloud services.
        </p>
        <p>
            In addition, our employees, contractors and third parties who provide services
            related to our services are bound to respect the privacy of any personal
            information held by ElroZa.
        </p>
        <p>
            Only employees who need the information to perform a specific job are granted
            access to personally identifiable information. Our employees must use
            passwords, access codes and security cards to access your information.
            Furthermore, ALL employees are kept up-to-date on our security and privacy
            practices through emails, company newsletters and staff meetings. Any time new
            policies are added our employees are notified and/or reminded about the
            importance we place on privacy, and what they can do to ensure our customers'
            information is protected.
        </p>
        <p>
            You play an important role in keeping your personal information secure, by
            maintaining the confidentiality of any password and accounts used on ElroZa.
        </p>
        <h4>CORRECTING/<wbr>UPDATING/<wbr>DELETING/<wbr>DEACTIVATING PERSONAL INFORMATION</h4>
        <p>
            If a user's personally identifiable information changes (such as your phone or email),
            or if a user no longer desires our service, we provide a way to correct, update or
            delete/deactivate that user's personally identifiable information provided to us.
            This can be done by emailing our Customer Support at <a href="mailto:{supportEmail}">{supportEmail}</a>.
        </p>
        <p>
            If you wish to know what other information we hold about you whilst you have
            been logged onto the service, please send an email to <a href="mailto:{contactEmail}">{contactEmail}</a>
            outlining your username and details of your request. We will endeavour to
            respond to your request within 30 days.
        </p>
        <h4>CHOICE/OPT IN</h4>
        <p>
            Our users are given the opportunity to 'opt-in' to receiving announcements, news and marketing material from us via email. For example, our registration process has an 'opt-in' mechanism for users to subscribe to our newsletters.
        </p>
        <p>
            Users who no longer wish to receive our email newsletters and special offers from our partners may opt-out of receiving these communications by simply clicking on ‘unsubscribe’ at the bottom of the email received. Users of our site are always notified when their information is being collected by any outside parties. We do this so our users can make an informed choice as to whether they should proceed with services that require an outside party, or not.
        </p>
        <h4>NOTIFICATION OF CHANGES</h4>
        <p>
            If we are going to use your personally identifiable information in a manner different from that stated at the time of collection we will notify you via email. You will have a choice as to whether or not we use your information in this different manner. However, if you have opted out of all communication with the site, or deleted/deactivated your account, then you will not be contacted. Nor will your personal information be used in this new manner.
        </p>
        <p>
            In addition, if we make any material changes in our privacy practices that do not affect user information already stored in our database, we will post a notice on our web site notifying users of the change. In some cases where we post the notice we will also email users, who have opted to receive communications from us, notifying them of the changes in our privacy practices.
        </p>
        {moreInformation}</div>
        """;
}
