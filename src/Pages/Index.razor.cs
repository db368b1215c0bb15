/*
 * Renders the site's home page at the root route inside WebLayout. On initialization it fetches
 * news, events, offers, facilities and testimonials in turn through the REST service, asks for a
 * re-render, then calls the page's testimonial and data slider JavaScript functions. Animation
 * setup runs once, after the first render.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Galvelin.Shared.Resources;
using Microsoft.Extensions.Localization;
using Galvelin.Component.Services;
using Galvelin.Shared.Models;
using Galvelin.Shared;
using Microsoft.JSInterop;

namespace Galvelin.Client.Pages
{
    [Route("/")]
    [Layout(typeof(Shared.WebLayout))]
    public partial class Index
    {
        [Inject] IJSRuntime JS { get; set; }
        [Inject] IStringLocalizer<Resource> Localizer { get; set; }

        [Inject] NavigationManager Nav { get; set; }
        [Inject] IRestService RestService { get; set; }

        /// <summary>
        /// Each list starts empty so the markup has something to enumerate before its request
        /// finishes.
        /// </summary>
        public List<NewsListModel> Newses = new List<NewsListModel>();
        public List<EventListModel> Events = new List<EventListModel>();
        public List<OfferModel> Offers = new List<OfferModel>();
        public List<FacilityListModel> facilities = new List<FacilityListModel>();
        public List<TestimonialListModel> Testimonial = new List<TestimonialListModel>();
        protected override async Task OnInitializedAsync()
        {

            // The requests are awaited one after another, so each starts only after the previous
            // one returns.
            Newses = await RestService.GetAsync<List<NewsListModel>>("cms/get-news", "", false);
            Events = await RestService.GetAsync<List<EventListModel>>("cms/get-event", "", false);
            Offers = await RestService.GetAsync<List<OfferModel>>("cms/get-offers", "", false);
            facilities = await RestService.GetAsync<List<FacilityListModel>>("cms/get-all-facilities", "", false);
            Testimonial = await RestService.GetAsync<List<TestimonialListModel>>("cms/get-testimonials", "", false);

            // Asks for a re-render with the loaded lists before the slider scripts are called.
            StateHasChanged();
            await JS.InvokeVoidAsync("ActiveTestimonial");
            await JS.InvokeVoidAsync("ActiveDataSlider");
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
        
            // Guarded by firstRender so AOS.init runs once, not on every re-render.
            if (firstRender)
            {
                await JS.InvokeVoidAsync("AOS.init");
            }
        }
    }


}
