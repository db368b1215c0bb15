/*
 * Renders a fixed information page at /learn-more inside WebLayout: a floating share button group,
 * a banner, and a section of health and safety protocol cards with text and images. All of it is
 * emitted as constant markup strings, with no data loading, binding or event handlers. As a result
 * the page looks the same on every render, and changes to its wording or images are made directly
 * in the strings below.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Client.Shared;
using Galvelin.Component.Services;
using Galvelin.Shared.Resources;

namespace Galvelin.Client.Pages.Web
{
    /// <summary>
    /// Route and layout only; the page holds no fields or state of its own.
    /// </summary>
    [Layout(typeof(WebLayout))]
    [Route("/learn-more")]
    public class LearnMore : ComponentBase
    {
        #region Dependency injections
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IStringLocalizer<Galvelin.Shared.Resources.Resource> Localizer { get; set; }
        [Inject] private NavigationManager Nav { get; set; }
        [Inject] private IRestService RestService { get; set; }



        #endregion

        /// <summary>
        /// Three markup frames with sequence numbers 0, 1 and 2. Each is a constant string, so
        /// after the first render the diff finds nothing to change. New blocks need their own fixed
        /// numbers in source order.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Floating share button. Its onclick is a plain HTML attribute calling the page
            // script's toggleBtn, not a Blazor event handler, so clicking it runs only
            // browser-side script. The add icon shows at first and the remove icon starts hidden.
            // The four social links are plain anchors with inline background colors.
            builder.AddMarkupContent(0, "<div class=\"fabs\" onclick=\"toggleBtn()\"><div class=\"action\"><i class=\"fa fa-paper-plane\" id=\"add\"></i>\r\n            <i class=\"fas fa-times\" id=\"remove\" style=\"display: none\"></i></div>\r\n\r\n        <div class=\"btns\"><a href=\"#\" class=\"social-btn\" style=\"background: #3b5999\"><i class=\"fa fa-facebook-f\"></i></a>\r\n            <a href=\"#\" class=\"social-btn\" style=\"background: #55acee\"><i class=\"fa fa-twitter\"></i></a>\r\n            <a href=\"#\" class=\"social-btn\" style=\"background: #25D366\"><i class=\"fa fa-whatsapp\"></i></a>\r\n            <a href=\"#\" class=\"social-btn\" style=\"background:#db0037\"><i class=\"fa fa-instagram\" aria-hidden=\"true\"></i></a></div></div>\r\n\r\n    ");

            // Banner with the page heading and an empty breadcrumb nav.
            builder.AddMarkupContent(1, "<div class=\"container my-4\"><div class=\"row justify-content-center\"><div class=\"col-lg-12 col-sm-12 header-section-health text-center font-header w-100 \"><h1 class=\"white-font background-hotelName\"> Book without hesitation</h1>\r\n                <nav aria-label=\"breadcrumb\"></nav></div></div></div>\r\n    ");

            // Protocol section: an intro heading and paragraphs, then rows of two col-md-6 cards.
            // Each card has a title, one sentence and an image loaded by a path from the site
            // root. On medium and wider screens each pair sits side by side; below that breakpoint
            // the cards stack.
            builder.AddMarkupContent(2, "<section class=\"health-protocol\"><div class=\"container\"><div class=\"row\"><h1>COMMITTED TO DELIVERING A CLEAN AND SAFE ENVIRONMENT THROUGH HEALTH AND SAFETY PROTOCOLS</h1>\r\n                <p>One of our highest priorities is the health, safety, and security of our guests, team members, and business partners. COVID-19 has fundamentally changed the way we live, and we are adjusting our daily operations to fit within the new normal. In response to this, we and a team of experts have reviewed our existing health and safety processes and developed a new safety protocol. This in-depth cleanliness and disinfection protocol was created and designed to ensure your safety and peace of mind from check-in to check-out. </p>\r\n                <h4>OUR HOTEL FOLLOW BELOW CLEANING AND SAFETY PROTOCOL</h4>\r\n                <p>During this challenging time, Harbor Crest hotel seeks to make each guest feel safe and secure. So created cleaning and safety protocol to address the health issues that are important to you while you travel. Harbor Crest are employing disinfection and cleaning procedures to keep guest rooms and public spaces to the highest standard of cleanliness.</p></div>\r\n            <div class=\"row\"><div class=\"col-md-6 my-4  h-card\"><h4>Physical distancing</h4>\r\n                    <p>Implemented physical distancing measures throughout the hotel.</p>\r\n                    <img src=\"/assets/img/physical distance.jpg\" alt class=\"mt-4\"></div>\r\n                <div class=\"col-md-6 my-4 h-card\"><h4>Increase cleaning and disinfecting</h4>\r\n                    <p>Increase cleaning and disinfecting frequency throughout the hotel, paying attention to high-touch items.</p>\r\n                    <img src=\"/assets/img/cleaning.jpg\" alt class=\"mt-4\"></div></div>\r\n\r\n\r\n            <div class=\"row\"><div class=\"col-md-6 my-4 h-card\"><h4>Air circulation</h4>\r\n                    <p>Improve air circulation processes to increase air quality.</p>\r\n                    <img src=\"/assets/img/air-circ.jpg\" alt class=\"mt-4\"></div>\r\n                <div class=\"col-md-6 my-4 h-card\"><h4>Sanitizing stations</h4>\r\n                    <p>Install alcohol-based hand sanitizing and glove stations near the front entrance and public areas.</p>\r\n                    <img src=\"/assets/img/sanitization.jpg\" alt class=\"mt-4\"></div></div>\r\n\r\n            <div class=\"row\"><div class=\"col-md-6 my-4 h-card\"><h4>Disinfect key cards</h4>\r\n                    <p>Provide clean and disinfected key cards upon check-in.</p>\r\n                    <img src=\"/assets/img/keycard.jpg\" alt class=\"mt-4\"></div>\r\n                <div class=\"col-md-6 my-4 h-card\"><h4>TV remote</h4>\r\n                    <p>Provide a clean and disinfected TV remote.</p>\r\n                    <img src=\"/assets/img/tvremote.jpg\" alt class=\"mt-4\"></div></div>\r\n\r\n            <div class=\"row\"><div class=\"col-md-6 my-4 h-card\"><h4>Door hangers</h4>\r\n                    <p>Display door hanger with cleaning and disinfecting information</p>\r\n                    <img src=\"/assets/img/doorhangers.jpg\" alt class=\"mt-4\"></div>\r\n                <div class=\"col-md-6 my-4 h-card\"><h4>Linens</h4>\r\n                    <p>Wash all linens at a high temperature for optimal disinfection.</p>\r\n                    <img src=\"/assets/img/linen.jpg\" alt class=\"mt-4\"></div></div>\r\n\r\n            <div class=\"row\"><div class=\"col-md-6 my-4 h-card\"><h4>Bars and restaurants</h4>\r\n                    <p>Space tables apart in restaurants and bars to provide physical distancing.</p>\r\n                    <img src=\"/assets/img/baar.jpg\" alt class=\"mt-4\"></div>\r\n                <div class=\"col-md-6 my-4 h-card\"><h4>Food safety</h4>\r\n                    <p>Adhere to the strict safety procedures while serving all food and beverages.</p>\r\n                    <img src=\"/assets/img/foodnsafty.jpg\" alt class=\"mt-4\"></div></div></div></section>");
        }
    }
}
