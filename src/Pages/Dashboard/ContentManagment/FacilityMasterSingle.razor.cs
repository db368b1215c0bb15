/*
 * Loads one facility record for editing when the route carries an id, or starts from an empty
 * record when it does not, and saves it through the REST service. Saving first uploads the image
 * through ImageRef and puts the returned media id on the model, then posts the model. Only a
 * non-null response shows the localized success message and moves to the facility list.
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
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Galvelin.Client.Pages.Dashboard.ContentManagment
{
    [Authorize(Roles = "FacilityMaster")]
    [Route("/facility-master")]
    [Route("/facility-master/{Id:int}")]
    public partial class FacilityMasterSingle
    {
        [Parameter] public int Id { get; set; }


        private FacilityMaster Model { get; set; } = new FacilityMaster();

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
            // Id stays 0 on the route without an id, so a blank record is edited; for
            // /facility-master/7 the query sent is id=7, and a null result keeps the blank model.
            if (Id != 0)
                Model = await RestService.GetAsync<FacilityMaster>("facility/get", $"id={Id}", false) ?? Model;
        }

        private async Task SaveAsync()
        {
            Model.MediaID = await ImageRef.UploadImage();

            var response = await RestService.PostAsync<SuccessResponse, FacilityMaster>("facility/save", Model, true);

            if (response != null)
            {
                await JS.SuccessMessage(Localizer[response.ResponseMessage], response.ResponseTitle);

                Nav.NavigateTo("facility-masters");
            }
        }

        private Image ImageRef;
    }
}
