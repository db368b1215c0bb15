/*
 * Renders a role-restricted form for adding or editing one Offer and saves it through the REST
 * service. The name, description and image fields bind directly to the Model property.
 * OnInitializedAsync loads an existing offer from "offer/get" when the route carries an id. On a
 * valid submit, SaveAsync uploads the picked image and stores its media id in Model, then posts
 * the offer to "offer/save". If a response comes back, it returns to the offer list.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Client.Shared;
using Galvelin.Component;
using Galvelin.Component.Helpers;
using Galvelin.Component.Services;
using Galvelin.Shared.Models;
using Galvelin.Shared.Resources;
using Galvelin.Shared.Tables;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Galvelin.Client.Pages.Dashboard.ContentManagment
{
    /// <summary>
    /// The bare /offer route leaves Id at 0 and opens an empty form. /offer/{Id:int} is the target
    /// of the list page's edit action.
    /// </summary>
    [Authorize(Roles = "Offers")]
    [Route("/offer")]
    [Route("/offer/{Id:int}")]
    public class OfferSingle : ComponentBase
    {
        [Inject]
        private IJSRuntime JS { get; set; }
        [Inject] private IStringLocalizer<Resource> Localizer { get; set; }
        [Parameter]
        public int Id { get; set; }
        [Inject] private NavigationManager Nav { get; set; }
        [Inject] private IRestService RestService { get; set; }
        /// <summary>
        /// Never null, so the form can bind before any load. If a load replaces it, EditForm
        /// creates a fresh EditContext for the new instance.
        /// </summary>
        private Offer Model { get; set; } = new Offer();
        private Image ImageRef;

        /// <summary>
        /// Sequence numbers passed to each call must stay constant literals that rise in source
        /// order within each builder, because the diff matches frames by them.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["Add New Offer"]);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(layout =>
            {
                layout.OpenElement(3, "div");
                layout.AddAttribute(4, "class", "col-lg-8 p-0");
                layout.OpenElement(5, "div");
                layout.AddAttribute(6, "class", "card");
                layout.OpenElement(7, "div");
                layout.AddAttribute(8, "class", "card-body mt-5");
                layout.OpenComponent<EditForm>(9);
                layout.AddAttribute(10, "Model", Model);
                // Because the DataAnnotationsValidator inside the form runs first, SaveAsync is
                // reached only when the annotations on Offer pass.
                layout.AddAttribute(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveAsync));
                layout.AddAttribute(12, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                {
                    form.OpenComponent<DataAnnotationsValidator>(13);
                    form.CloseComponent();
                    form.AddMarkupContent(14, "\n");
                    form.OpenElement(15, "div");
                    form.AddAttribute(16, "class", "row pl-3 pr-3");

                    form.OpenComponent<TextBox>(17);
                    form.AddAttribute(18, "Label", Localizer["Offer Name"]);
                    form.AddAttribute(19, "FormGroupClass", "col-12");
                    form.AddAttribute(20, "ValidationFor", (Expression<Func<string>>)(() => Model.OfferName));
                    form.AddAttribute(21, "Value", Model.OfferName);
                    form.AddAttribute(22, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.OfferName = value));
                    form.AddAttribute(23, "ValueExpression", (Expression<Func<string>>)(() => Model.OfferName));
                    form.CloseComponent();
                    form.AddMarkupContent(24, "\n");

                    form.OpenElement(25, "div");
                    form.AddAttribute(26, "class", "col-md-12 p-0");
                    form.OpenElement(27, "div");
                    form.AddAttribute(28, "class", "form-group p-0 mb-4");
                    form.AddMarkupContent(29, "<label>Description</label>\n");
                    form.OpenComponent<CKEditor>(30);
                    form.AddAttribute(31, "Id", "Description");
                    form.AddAttribute(32, "Value", Model.OfferDescription);
                    form.AddAttribute(33, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.OfferDescription = value));
                    form.AddAttribute(34, "ValueExpression", (Expression<Func<string>>)(() => Model.OfferDescription));
                    form.CloseComponent();
                    form.AddMarkupContent(35, "\n");
                    // Shows the validation message for OfferDescription under the editor, since
                    // the editor itself is given no validation target.
                    form.OpenComponent<ValidationMessage<string>>(36);
                    form.AddAttribute(37, "For", (Expression<Func<string>>)(() => Model.OfferDescription));
                    form.CloseComponent();
                    form.CloseElement();
                    form.CloseElement();
                    form.AddMarkupContent(38, "\n");

                    form.OpenComponent<Image>(39);
                    form.AddAttribute(40, "MediaID", Model.MediaID);
                    form.AddAttribute(41, "FolderName", "offer");
                    form.AddAttribute(42, "DivClass", "col-12 p-0");
                    form.AddAttribute(43, "Label", "Upload Image");
                    form.AddComponentReferenceCapture(44, reference => ImageRef = (Image)reference);
                    form.CloseComponent();
                    // Closes the row div opened before the name box, so the button section lies
                    // outside it.
                    form.CloseElement();
                    form.AddMarkupContent(45, "\n");

                    form.OpenElement(46, "div");
                    form.AddAttribute(47, "class", "form-group p-0 mt-2 text-center mb-4");
                    form.OpenElement(48, "button");
                    form.AddAttribute(49, "type", "submit");
                    form.AddAttribute(50, "class", "btn btn-secondary  pt-3 pb-3 pl-5 pr-5 rounded  mx-auto");
                    form.AddContent(51, Localizer["Save"]);
                    form.CloseElement();
                    form.CloseElement();
                }));
                layout.CloseComponent();
                layout.CloseElement();
                layout.CloseElement();
                layout.CloseElement();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            if(Id != 0)
            {
                // A null response keeps the empty Offer, so the page falls back to add mode
                // instead of binding a null model.
                Model = await RestService.GetAsync<Offer>("offer/get", "id=" + Id, false) ?? Model;
            }
        }
        private async Task SaveAsync()
        {
            // The upload runs before the post so that the saved offer carries the id the Image
            // component returns. That id overwrites whatever MediaID was loaded.
            Model.MediaID = await ImageRef.UploadImage();
            var result = await RestService.PostAsync<SuccessResponse, Offer>("offer/save", Model, true);
            // A null result leaves the form and its edits as they were. Only a response triggers
            // the message and navigation to offer-master.
            if (result != null)
            {
                await JS.SuccessMessage(Localizer[result.ResponseMessage], result.ResponseTitle);
                Nav.NavigateTo("offer-master");
            }
        }
    }
}
