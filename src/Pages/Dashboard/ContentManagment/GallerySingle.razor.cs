/*
 * Edits one gallery: with an id in the route it loads that gallery, otherwise it starts a new one,
 * and in both cases it fetches the category choices as id and value pairs. Saving uploads the
 * image through ImageRef, puts the returned media id on the model and posts it. On a non-null
 * response it shows the localized message and returns to the gallery list.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Client.Shared;
using Galvelin.Component;
using Galvelin.Component.Helpers;
using Galvelin.Component.Services;
using Galvelin.CommonModel;
using Galvelin.Shared.Models;
using Galvelin.Shared.Resources;
using Galvelin.Shared.Tables;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Galvelin.Client.Pages.Dashboard.ContentManagment
{
    [Authorize(Roles = "Gallery")]
    [Route("/my-gallery")]
    [Route("/my-gallery/{Id:int}")]
    public partial class GallerySingle
    {
        [Parameter] public int Id { get; set; }

        private Gallery Model { get; set; } = new Gallery();
        private List<IdnValuePair> Categories = new List<IdnValuePair>();

        [Inject]
        private IJSRuntime JS { get; set; }

        [Inject]
        private IStringLocalizer<Resource> Localizer { get; set; }

        [Inject]
        private NavigationManager Nav { get; set; }

        [Inject]
        private IRestService RestService { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // For /my-gallery/12 Id is 12 and the query sent is id=12; if that fetch returns null,
            // the empty Gallery stays.
            if (Id != 0)
                Model = await RestService.GetAsync<Gallery>("gallery/get", $"id={Id}", false) ?? Model;

            Categories = await RestService.GetAsync<List<IdnValuePair>>("gallery/get-gallery-categories", "", false);
        }

        private async Task SaveAsync()
        {
            // The upload runs before the post so that the saved gallery carries the new media id.
            Model.MediaID = await ImageRef.UploadImage();
            var response = await RestService.PostAsync<SuccessResponse, Gallery>("gallery/save", Model, true);

            if (response != null)
            {
                await JS.SuccessMessage(Localizer[response.ResponseMessage], response.ResponseTitle);
                Nav.NavigateTo("gallery-master");
            }
        }

        private Image ImageRef;
    }
}
