/*
 * Serves the public /services page inside WebLayout as two blocks of raw HTML: a breadcrumb header
 * and a grid of facility cards. The card HTML is built once per type from the static Facilities
 * table and reused on every render, so nothing in it varies per user or per request. On
 * initialization the component also requests a list of ServiceModel from "cms/get-services"
 * through the injected REST service and stores it in Services.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Galvelin.Component.Services;
using Galvelin.Shared.Resources;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using Galvelin.Shared.Models;

namespace Galvelin.Client.Pages.Web
{

    [Layout(typeof(Shared.WebLayout))]
    [Route("/services")]
    public class ServicesWeb : ComponentBase
    {
        [Inject] IJSRuntime JS { get; set; } = default!;
        [Inject] IStringLocalizer<Resource> Localizer { get; set; } = default!;
        [Inject] NavigationManager Nav { get; set; } = default!;
        [Inject] IRestService RestService { get; set; } = default!;

        /// <summary>
        ///  List of Hotel Services List
        /// </summary>
        public List<ServiceModel> Services = new List<ServiceModel>();

        /// <summary>
        /// Passed verbatim to AddMarkupContent, so this text is inserted as HTML without encoding.
        /// </summary>
        private const string HeaderMarkup =
            "<div class=\"container my-4\"><div class=\"row justify-content-center\">" +
            "<div class=\"col-lg-12 col-sm-12 header-section-services  text-center font-header w-100 \">" +
            "<h1 class=\"white-font background-hotelName\"> FACILITIES</h1>\r\n" +
            "<nav aria-label=\"breadcrumb\"><ol class=\"breadcrumb\">" +
            "<li class=\"breadcrumb-item\"><a href=\"#\">Home</a></li>\r\n" +
            "<li class=\"breadcrumb-item active\" aria-current=\"page\">Facilities</li>" +
            "</ol></nav></div></div></div>\r\n\r\n";

        /// <summary>
        /// Each tuple becomes one card, in table order; Image is a file name under
        /// /assets-web/images/services-list/. CenterTitle adds text-center to the title row, and a
        /// non-empty Description adds a paragraph under the title.
        /// </summary>
        private static readonly (string Image, string Title, bool CenterTitle, string Description)[] Facilities =
        {
            ("bedroom.png", "32 Standard Rooms", false, ""),
            ("bed.png", "15 Superior Rooms", false, ""),
            ("bedroom.png", "10 Twin Rooms", false, ""),
            ("si-bed.png", "10 Deluxe Rooms", false, ""),
            ("bed-single-d.png", "04 Suite Rooms", false, ""),
            ("bed-single-photo.png", "02 Executive Suite Rooms", false, ""),
            ("housekeeping.png", "Round the dock room service", false, ""),
            ("wifi-router.png", "All rooms have complimentary internet connectivity", true, ""),
            ("laundry.png", "Laundry", false, ""),
            ("parking (1).png", "Parking", false, ""),
            ("currency-symbol.png", "Currency Exchange", false, ""),
            ("receptionist.png", "Concierge Services", false, ""),
            ("restaurant.png", "Meeting and Conference facilities", true, "Board Room, Banquet halls catering from 4 to 50 guests"),
            ("noodles.png", "Flavours cafe", false, "Classic dishes from local, rest of Africa and from all over the world & well laid out buffet for breakfast"),
            ("bar.png", "Lava Lounge ", false, "- The Egad. offering exotic cocktails, mock tails and premium drinks."),
            ("safety-box.png", "Safe Deposit Locker in all rooms", true, ""),
            ("menu.png", "Refrigerator in all rooms-Minibar on request", true, ""),
            ("gym.png", "State of the art Gymnasium perfect to keep you fit", true, ""),
            ("travel-luggage.png", "Complementory left luggage facility available for short term storage", true, ""),
            ("ironing-service.png", "Ironing Board & Iorn available on request", true, ""),
            ("hair-dryer.png", "Hair Drier on request", true, ""),
            ("hand-sanitizer.png", "Hand sanitize", true, ""),
            ("toiletries.png", "Free Toiletries", true, "")
        };

        /// <summary>
        /// Static field initializers run in textual order, so Facilities must stay declared above
        /// this field; otherwise it would still be null when BuildFacilitiesMarkup loops over it.
        /// </summary>
        private static readonly string FacilitiesMarkup = BuildFacilitiesMarkup();

        private static string BuildFacilitiesMarkup()
        {
            var markup = new StringBuilder();
            markup.Append("<section class=\"details-card  \"><div class=\"container mt-5\"><div class=\"row\">");
            // Each card sits in a col-md-4 column, so the Bootstrap grid shows three cards per row
            // at medium widths and up.
            foreach (var facility in Facilities)
            {
                markup.Append("<div class=\"col-md-4 mb-4\"><div class=\"card p-3\">");
                markup.Append("<div class=\"d-flex justify-content-center install mt-3\">");
                // Table strings are appended as-is, not HTML-encoded, so each entry must already
                // be the exact HTML text it should render.
                markup.Append("<img src=\"/assets-web/images/services-list/").Append(facility.Image).Append("\" alt></div>\r\n");
                markup.Append(facility.CenterTitle
                    ? "<div class=\"d-flex justify-content-center install mt-3 text-center\">"
                    : "<div class=\"d-flex justify-content-center install mt-3\">");
                markup.Append("<h6>").Append(facility.Title).Append("</h6></div>");
                // An empty Description yields a card with only image and title. For example,
                // "Laundry" has no paragraph, while the meeting entry gets one. A null Description
                // would throw here.
                if (facility.Description.Length > 0)
                {
                    markup.Append("\r\n<p class=\"text-center small\">").Append(facility.Description).Append("</p>");
                }
                // Closes the card and column divs opened at the start of this iteration.
                markup.Append("</div></div>\r\n");
            }
            markup.Append("</div></div></section>");
            return markup.ToString();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Both blocks are constant strings with fixed sequence numbers, so re-renders produce
            // no diff.
            builder.AddMarkupContent(0, HeaderMarkup);
            builder.AddMarkupContent(1, FacilitiesMarkup);
        }

        /// <summary>
        /// Called when [initialized asynchronous].
        /// </summary>

        protected override async Task OnInitializedAsync()
        {
            // Blazor renders once while this await is pending and again after it completes. The
            // result replaces the empty list Services starts with.
            Services = await RestService.GetAsync<List<ServiceModel>>("cms/get-services", "", false);
        }
         

    }
}
