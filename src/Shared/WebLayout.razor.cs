/*
 * Renders the site-wide page layout: a header with a static top bar and an account dropdown, a
 * navigation bar, the routed page body, floating social and scroll-to-top buttons, and a footer.
 * BuildRenderTree writes the whole tree by hand with fixed sequence numbers. It hands each menu
 * entry to AddNavItem, which derives its eight numbers from a start value. The dropdown content
 * depends on authentication state through AuthorizeView: signed-in users get Logout and Dashboard,
 * others get Sign In and Sign Up buttons. Logout ends the session through the injected
 * authentication provider and then routes to the login page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Component;
using Galvelin.Component.Services;
using Galvelin.Shared.Resources;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Galvelin.Client.Shared
{
    /// <summary>
    /// Layout component. The routed page arrives as Body from LayoutComponentBase and is placed
    /// between the navigation bar and the floating buttons.
    /// </summary>
    public class WebLayout : LayoutComponentBase
    {
        /// <summary>
        /// Whitespace text emitted between consecutive nav items. It only affects spacing in the
        /// produced HTML, not the element structure.
        /// </summary>
        private const string NavItemSeparator = "\r\n                ";

        /// <summary>
        /// Sequence numbers run from 0 through 148 with no repeats. The renderer compares frames by
        /// these numbers between renders, so each call site must keep its number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Header with the account dropdown; the navigation bar is rendered inside it.
            builder.OpenElement(0, "header");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "top-bar-menu ");
            // The time and temperature links are static markup, and nothing in this component
            // updates them.
            builder.AddMarkupContent(3, "<a href=\"#time\">12.30 PM</a>\r\n        ");
            builder.AddMarkupContent(4, "<a href=\"#temp\">28°</a>\r\n        ");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "dropdown-my-account");
            // No Blazor event handler is attached to the My Account button here.
            builder.AddMarkupContent(7, "<button class=\"dropbtn\">\r\n                My Account\r\n                <i class=\"fa fa-caret-down\"></i></button>\r\n            ");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "dropdown-my-account-content");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "row ");
            // The close button is plain markup identified by the id close-btn, with no handler
            // attached in this component.
            builder.AddMarkupContent(12, "<div class=\"col-12 bg-dark  text-center p-2\"><button id=\"close-btn\"><i class=\"fa fa-times\" aria-hidden=\"true\"></i></button></div>\r\n                    ");
            builder.AddMarkupContent(13, "<div class=\"column my-account-menu offers-section  center d-inline-block text-center\"><center><img class=\"my-3\" style=\"width: 30%; height: auto;\" src=\"/assets-web/images/icons/offerpng.png\" alt></center>\r\n                        <h3>BEST PRICE GUARANTEED</h3>\r\n                        <h4>Up to 10% off all year round</h4>\r\n                        <hr style=\"width:100%\"></div>\r\n                    ");

            // AuthorizeView chooses between the Authorized and NotAuthorized fragments from the
            // cascading authentication state and re-renders the dropdown body when that state
            // changes.
            builder.OpenComponent<AuthorizeView>(14);
            // Each fragment receives the AuthenticationState as context but never reads it.
            // Numbers 16 to 23 are used inside this fragment's own builder.
            builder.AddAttribute(15, "Authorized", (RenderFragment<AuthenticationState>)(context => authorizedBuilder =>
            {
                authorizedBuilder.OpenElement(16, "div");
                authorizedBuilder.AddAttribute(17, "class", "column my-account-menu  login-section center d-inline-block text-center py-md-10");
                authorizedBuilder.OpenElement(18, "a");
                authorizedBuilder.AddAttribute(19, "class", "dropdown-item drop-down-menu-item");
                // Creating the callback with this as receiver makes the layout re-render once the
                // Task returned by Logout completes.
                authorizedBuilder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Logout));
                authorizedBuilder.AddContent(21, "Logout");
                authorizedBuilder.CloseElement();
                authorizedBuilder.AddMarkupContent(22, "\r\n                                ");
                // Dashboard is a plain anchor, so its relative href home is resolved against the
                // base URI and followed as a normal link, not through NavigateTo.
                authorizedBuilder.AddMarkupContent(23, "<a class=\"dropdown-item drop-down-menu-item\" href=\"home\">Dashboard</a>");
                authorizedBuilder.CloseElement();
            }));
            builder.AddAttribute(24, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => anonymousBuilder =>
            {
                anonymousBuilder.OpenElement(25, "div");
                anonymousBuilder.AddAttribute(26, "class", "column my-account-menu  login-section center d-inline-block text-center py-md-5");
                anonymousBuilder.AddMarkupContent(27, "<h3>Existing Members</h3>\r\n                                ");
                anonymousBuilder.AddMarkupContent(28, "<h4>Have an account? Sign in now.</h4>\r\n                                ");
                anonymousBuilder.OpenElement(29, "button");
                anonymousBuilder.AddAttribute(30, "class", "drop-menu-btn");
                // With forceLoad false, navigation stays inside the client-side router. The
                // relative path login resolves against the base URI.
                anonymousBuilder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo("login", false)));
                anonymousBuilder.AddContent(32, "Sign In");
                anonymousBuilder.CloseElement();
                anonymousBuilder.AddMarkupContent(33, "\r\n                                ");
                anonymousBuilder.AddMarkupContent(34, "<p>Login using registerd email address</p>\r\n                                <hr style=\"width:100%\">");
                anonymousBuilder.CloseElement();
                anonymousBuilder.AddMarkupContent(35, "\r\n\r\n                            ");
                anonymousBuilder.OpenElement(36, "div");
                anonymousBuilder.AddAttribute(37, "class", "column my-account-menu  signup-section center d-inline-block text-center py-md-5");
                anonymousBuilder.AddMarkupContent(38, "<h3>New User</h3>\r\n                                ");
                anonymousBuilder.AddMarkupContent(39, "<h4>New to our site? Create an account.</h4>\r\n                                ");
                anonymousBuilder.OpenElement(40, "button");
                anonymousBuilder.AddAttribute(41, "class", "drop-menu-btn-new");
                // Uses the same pattern as Sign In, but routes to sign-up.
                anonymousBuilder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo("sign-up", false)));
                anonymousBuilder.AddMarkupContent(43, "\r\n                                    Sign\r\n                                    Up\r\n                                ");
                anonymousBuilder.CloseElement();
                anonymousBuilder.AddMarkupContent(44, "\r\n                                ");
                anonymousBuilder.AddMarkupContent(45, "<p>Register with us to enjoy Member Prices</p>\r\n                                <hr style=\"width:100%\">");
                anonymousBuilder.CloseElement();
            }));
            // Closes AuthorizeView. Numbering resumes at 46, after the 16 to 45 range used by the
            // two fragments.
            builder.CloseComponent();

            // These four closes end div.row, the dropdown content div, div.dropdown-my-account and
            // div.top-bar-menu. The header opened first stays open, so the nav below is built
            // inside it.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(46, "\r\n\r\n\r\n    ");

            // Navigation bar
            builder.OpenElement(47, "nav");
            builder.AddAttribute(48, "class", "navbar navbar-expand-lg navbar-dark bg-dark ");
            builder.AddAttribute(49, "id", "scroll-navbar");
            builder.OpenElement(50, "a");
            builder.AddAttribute(51, "class", "navbar-brand cursor");
            // The brand logo navigates with NavigateTo rather than an href, so it needs a click
            // handler and the cursor class.
            builder.AddAttribute(52, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo("/", false)));
            builder.AddMarkupContent(53, "<img src=\"assets-web/images/img/brand-logo.png\">");
            builder.CloseElement();
            builder.AddMarkupContent(54, "\r\n        ");
            // The toggler's data-target selector must match the id navbarSupportedContent set on
            // the collapse div below. The collapse script finds the menu through that selector, so
            // renaming one without the other breaks the mobile menu toggle.
            builder.AddMarkupContent(55, "<button class=\"navbar-toggler\" type=\"button\" data-toggle=\"collapse\" data-target=\"#navbarSupportedContent\"><span class=\"navbar-toggler-icon\"></span></button>\r\n        ");
            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "collapse navbar-collapse");
            builder.AddAttribute(58, "id", "navbarSupportedContent");
            builder.OpenElement(59, "ul");
            builder.AddAttribute(60, "class", "navbar-nav ml-auto ");
            // Each AddNavItem uses eight sequence numbers, from sequence to sequence + 7, with the
            // separator taking the next one. Home uses 61 to 68 and its separator 69, so Rooms
            // starts at 70. Any change to the numbers used in AddNavItem means every start value
            // and separator number here must shift too. Otherwise sequence numbers collide and
            // diffing breaks.
            AddNavItem(builder, 61, "/", "HOME");
            builder.AddMarkupContent(69, NavItemSeparator);
            AddNavItem(builder, 70, "rooms", "ROOMS");
            builder.AddMarkupContent(78, NavItemSeparator);
            AddNavItem(builder, 79, "restaurants", "RESTAURANT");
            builder.AddMarkupContent(87, NavItemSeparator);
            AddNavItem(builder, 88, "gallery", "GALLERY");
            builder.AddMarkupContent(96, NavItemSeparator);
            AddNavItem(builder, 97, "meetings", "MEETINGS & EVENTS");
            builder.AddMarkupContent(105, NavItemSeparator);
            AddNavItem(builder, 106, "services", "FACILITIES");
            builder.AddMarkupContent(114, NavItemSeparator);
            AddNavItem(builder, 115, "offers", "OFFERS");
            builder.AddMarkupContent(123, NavItemSeparator);
            AddNavItem(builder, 124, "about-us", "ABOUT US");
            builder.AddMarkupContent(132, NavItemSeparator);
            AddNavItem(builder, 133, "contact-us", "CONTACT US");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // The closing order is ul, the collapse div, nav, and finally the header that was left
            // open above.
            builder.CloseElement();

            // Numbering continues at 141 because the last nav item, CONTACT US, starting at 133,
            // uses 133 through 140.
            builder.AddMarkupContent(141, "\r\n\r\n\r\n\r\n\r\n\r\n");
            // Body is the current page's content supplied by the router. It renders after the
            // header closes, so page content sits outside it.
            builder.AddContent(142, Body);
            builder.AddMarkupContent(143, "\r\n\r\n\r\n");

            // Floating social buttons
            builder.AddMarkupContent(144, "<div class=\"fabs\" onclick=\"toggleBtn()\"><div class=\"action\"><i class=\"fa fa-paper-plane\" id=\"add\"></i>\r\n        <i class=\"fas fa-times\" id=\"remove\" style=\"display: none\"></i></div>\r\n\r\n    <div class=\"btns\"><a href=\"https://www.facebook.com/harborcrestinn\" class=\"social-btn\" style=\"background: #3b5999\"><i class=\"fa fa-facebook-f\"></i></a>\r\n        <a href=\"https://twitter.com/harborcrestinn\" class=\"social-btn\" style=\"background: #55acee\"><i class=\"fa fa-twitter\"></i></a>\r\n        <a href=\"https://wa.me/15550100002\" class=\"social-btn\" style=\"background: #25D366\"><i class=\"fa fa-whatsapp\"></i></a>\r\n        <a href=\"https://www.instagram.com/harborcrestinn/\" class=\"social-btn\" style=\"background:#db0037\"><i class=\"fa fa-instagram\" aria-hidden=\"true\"></i></a></div></div>\r\n\r\n");
            // The scroll button's onclick is a raw HTML attribute calling the global topFunction,
            // like toggleBtn on the social block above. Blazor does not bind these, so both must
            // be defined by script on the page.
            builder.AddMarkupContent(145, "<button onclick=\"topFunction()\" id=\"myBtn\" title=\"Go to top\"><img src=\"/assets-web/images/icons/scroll-top.png\" alt style=\"width: 100%;\"></button>\r\n\r\n\r\n");

            // Footer
            builder.AddMarkupContent(146, "<div class=\"container-fluid header-footer\"><div class=\"row \"><marquee class=\"scroll-text-footer\" behavior=\"scroll\" direction=\"left\"><h5>\r\n                The Harborcrest.example  &nbsp; &nbsp;\r\n                Best Rate  Gurantee &nbsp; &nbsp;\r\n                <span><a href=\"#\"> Learn More  &nbsp; ></a></span></h5></marquee></div></div>\r\n\r\n\r\n<hr class=\"style1\">\r\n\r\n");
            // AddMarkupContent inserts this fixed footer HTML as a single markup frame, so the
            // renderer treats the whole block as one unit when diffing.
            builder.AddMarkupContent(147, "<section class=\"footers pb-3 font-header\"><div class=\"container-fluid pt-5 w-100\"><div class=\"row justify-content-center\"><div class=\"col-12 col-sm-6 col-md-3 footers-one\"><div class=\"footers-info\"><h6>HARBOR CREST INN</h6>\r\n                    <ul class=\"list-unstyled mt-2\"><li><a>\r\n                                Plot No.12,Block No.A1, <br>\r\n                                Harbor Road, P.O Box 100 <br>\r\n                                Port Town,Exampleland  <br>\r\n                                Email to : <a href=\"mailto:booking@harborcrest.example\">booking@harborcrest.example</a><br>\r\n                                Contact : +1 555 010 0001 <br>\r\n                                &emsp;&emsp;&emsp;&emsp;&nbsp;+1 555 010 0002\r\n                            </a></li></ul></div></div>\r\n            <div class=\"col-12 col-sm-6 col-md-3 footers-one\"><div class=\"footers-info\"><h4>CONNECT WITH HARBOR CREST</h4></div>\r\n\r\n                <div class=\"social-icons mb-5\"><a href=\"https://www.facebook.com/harborcrestinn\"><i id=\"social-fb\" class=\"fa fa-facebook-square fa-2x social\"></i></a>\r\n                    <a href=\"https://twitter.com/harborcrestinn\"><i id=\"social-tw\" class=\"fa fa-twitter-square fa-2x social\"></i></a>\r\n                    <a href=\"mailto:booking@harborcrest.example\"><i id=\"social-em\" class=\"fa fa-envelope-square fa-2x social\"></i></a></div></div>\r\n            <div class=\"col-6 col-sm-6 col-md-2 footers-two\"><h5>RESERVATIONS </h5>\r\n                <ul class=\"list-unstyled\"><li><a href=\"#\">Modify /Cancel</a></li></ul></div></div></div></section>\r\n<hr class=\"style1\">\r\n");
            builder.AddMarkupContent(148, "<section class=\"copyright \"><div class=\"container\"><div class=\"row \"><div class=\"col-md-12 pt-3 d-flex justify-content-center\"><p class=\"light\">© 2019 Harbor Crest Inn</p></div></div></div></section>");
        }

        /// <summary>
        /// Renders one li containing a NavLink. It uses sequence numbers sequence through sequence
        /// + 7; these must stay constant and unique across calls so the renderer can diff the
        /// items.
        /// </summary>
        private static void AddNavItem(RenderTreeBuilder builder, int sequence, string href, string text)
        {
            // Worked example: a start value of 97 gives li 97, its class 98, NavLink 99, link
            // attributes 100 to 103, and the inner paragraph 104. The caller's separator then
            // takes 105, and the next item starts at 106.
            builder.OpenElement(sequence, "li");
            builder.AddAttribute(sequence + 1, "class", "nav-item");
            builder.OpenComponent<NavLink>(sequence + 2);
            builder.AddAttribute(sequence + 3, "class", "nav-link");
            builder.AddAttribute(sequence + 4, "href", href);
            // NavLinkMatch.All marks a link active only when the whole current URL matches href,
            // so HOME with href / is not highlighted on the rooms page.
            builder.AddAttribute(sequence + 5, "Match", NavLinkMatch.All);
            // ChildContent is the NavLink's inner fragment. The label is concatenated into raw
            // markup as given and is not HTML-encoded.
            builder.AddAttribute(sequence + 6, "ChildContent", (RenderFragment)(linkBuilder =>
                linkBuilder.AddMarkupContent(sequence + 7, "<p>" + text + "</p>")));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Logout casts this provider to LocalAuthenticationStateProvider, so registering a
        /// provider of another type would make that cast throw InvalidCastException.
        /// </summary>
        [Inject]
        public AuthenticationStateProvider AuthenticationStateProvider { get; set; }

        [Inject]
        public NavigationManager navigationManager { get; set; }
        /// <summary>
        /// Awaits LogoutAsync before navigating, so the redirect to /login happens only after
        /// sign-out completes. An exception from LogoutAsync skips the navigation.
        /// </summary>
        private async Task Logout()
        {
            await ((LocalAuthenticationStateProvider)AuthenticationStateProvider).LogoutAsync();
            navigationManager.NavigateTo("/login", false);
        }

        [Inject]
        private IJSRuntime JS { get; set; }

        [Inject]
        private IStringLocalizer<Resource> Localizer { get; set; }

        /// <summary>
        /// This second injected NavigationManager serves the inline click handlers, while
        /// navigationManager is used only by Logout.
        /// </summary>
        [Inject]
        private NavigationManager Nav { get; set; }

        [Inject]
        private IRestService RestService { get; set; }

    }

}
