/*
 * Lists promotional offers fetched once from cms/get-offers, shown below a static page banner.
 * OnInitializedAsync replaces the empty Offers list with the service result. The framework
 * re-renders after the await, so the cards appear once the data arrives. Each offer becomes a card
 * with a background image, its name, its description rendered as HTML and a fixed call button.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Client.Shared;
using Galvelin.Component.Services;
using Galvelin.Shared.Models;
using Galvelin.Shared.Resources;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galvelin.Client.Pages.Web
{
    [Layout(typeof(WebLayout))]
    [Route("/offers")]
    public class OffersWeb : ComponentBase
    {

        /// <summary>
        /// Starts empty, so the first render, made while the request is pending, shows only the
        /// banner.
        /// </summary>
        public List<OfferModel> Offers = new List<OfferModel>();

        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IStringLocalizer<Resource> Localizer { get; set; }
        [Inject] private NavigationManager Nav { get; set; }
        [Inject] private IRestService RestService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The banner and breadcrumb depend on no data and are emitted as one static block.
            builder.AddMarkupContent(0, "<div class=\"container my-4\"><div class=\"row justify-content-center\"><div class=\"col-lg-12 col-sm-12 header-banner-offers text-center font-header w-100 \"><h1 class=\"white-font background-hotelName\"> OFFERS </h1>\r\n\t\t\t<nav aria-label=\"breadcrumb\"><ol class=\"breadcrumb\"><li class=\"breadcrumb-item\"><a href=\"#\">Home</a></li>\r\n\t\t\t\t\t<li class=\"breadcrumb-item active\" aria-current=\"page\">Offers</li></ol></nav></div></div></div>\r\n\r\n\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "offers-section  container mx-auto");
            // Each card reuses sequence numbers 3 to 20; with no keys set, the renderer matches
            // repeated cards by their order in the list.
            foreach (var offer in Offers)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "ofr-card my-5");
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "rooms-img");
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "photo");
                // The image is shown as a CSS background of the photo div, taken from FileName as
                // given.
                builder.AddAttribute(9, "style", "background-image: url(" + offer.FileName + ")");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(10, "\r\n\t\t\t");
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "description");
                builder.OpenElement(13, "h1");
                builder.AddAttribute(14, "class", "mb-3");
                builder.AddContent(15, offer.OfferName);
                builder.CloseElement();
                builder.AddMarkupContent(16, "\r\n\r\n\t\t\t\t");
                builder.OpenElement(17, "p");
                // The description is inserted as markup, so its HTML tags render rather than
                // appear as text.
                builder.AddContent(18, (MarkupString)offer.Description);
                builder.CloseElement();
                builder.AddMarkupContent(19, "\r\n\r\n\t\t\t\t");
                // The same for every offer; nothing in it comes from the offer's data.
                builder.AddMarkupContent(20, "<p class=\"read-more py-4\"><a href=\"Tel:+15550100000\"><button class=\"btn p-0 btn-offers\"> Call Now</button></a></p>");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {


            // Called once per component instance; the result replaces the initial empty list.
            Offers = await RestService.GetAsync<List<OfferModel>>("cms/get-offers", "", false);



        }
    }
}
