/*
 * Serves the /contact-us page: it collects an enquiry in Model, checks only that a subject is set,
 * and posts it to the "cms/save-contact-us" endpoint. On a non-null reply it shows a success
 * message, swaps Model for a blank instance and navigates back to the same route. A null reply
 * leaves the entered data in place with no message.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using Galvelin.Client.Shared;
using Galvelin.Component.Services;
using Galvelin.Shared.Models;
using Galvelin.Shared.Resources;
using Galvelin.Shared.Tables;
using System;
using Blazored.LocalStorage;
using System.Threading.Tasks;
using Galvelin.Component.Helpers;
namespace Galvelin.Client.Pages.Web
{
    [Route("/contact-us")]
    [Layout(typeof(WebLayout))]
    public partial class ContactUsWeb : ComponentBase
    {
        [Inject] IJSRuntime JS { get; set; }
        [Inject] IStringLocalizer<Resource> Localizer { get; set; }
        [Inject] NavigationManager Nav { get; set; }
        [Inject] IRestService RestService { get; set; }
        private ContactUs Model { get; set; } = new ContactUs();

       

        private async Task SaveAsync()
        {

            // Only null counts as missing, so an empty subject string still passes.
            if(Model.Subject==null)
            {
                await JS.ErrorMessage("Please enter enquiry subject", "");
                return;
            }

            var result = await RestService.PostAsync<SuccessResponse,ContactUs>("cms/save-contact-us", Model, true);
            if (result != null)
            {
                await JS.SuccessMessage("Your enquiry has been submitted.We will contact you shortly!!", "Thank you for contacting us", "");
                // A new instance clears every input bound to Model.
                Model = new ContactUs();
                Nav.NavigateTo("contact-us");
            }
        }

    }
}
