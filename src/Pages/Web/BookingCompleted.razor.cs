/*
 * Shows a booking summary for the booking id taken from the route, loading it through the REST
 * service when the page initializes.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Galvelin.Shared.Resources;
using Microsoft.Extensions.Localization;
using Galvelin.Component.Services;
using Galvelin.Shared.Models;
using Galvelin.Shared;
using Galvelin.Shared.Helpers;
using System.Net.Http;
using Microsoft.JSInterop;
using Galvelin.Client.Shared;

namespace Galvelin.Client.Pages.Web
{
    [Route("/booking-summary/{Id:int}")]
    [Layout(typeof(WebLayout))]
    public partial class BookingCompleted
    {
        [Inject] IJSRuntime JS { get; set; }
        [Inject] IStringLocalizer<Resource> Localizer { get; set; }

        [Inject] NavigationManager Nav { get; set; }
        [Inject] IRestService RestService { get; set; }

        /// <summary>
        /// Bound from the route; the int constraint means a non-numeric segment does not match this
        /// page.
        /// </summary>
        [Parameter] public int Id { get; set; }

        /// <summary>
        /// Starts as an empty model so the markup has an object to read before the request
        /// completes.
        /// </summary>
        private BookingSummaryModel  bookingSummary= new BookingSummaryModel();

        private decimal TotalPrice;

        protected override async Task OnInitializedAsync()
        {
            // The id is sent as a query string, so id 42 is requested with "Id=42".
            bookingSummary = await RestService.GetAsync<BookingSummaryModel>("booking/get-booking-summary", $"Id={Id}", false);
        }

    }
}
