/*
 * Lets a user create or edit a Testimonial with a title, a rich-text description and an image. It
 * follows the same load, bind and validate flow as the service form: an Id on the route makes
 * OnInitializedAsync fetch the record from "testimonial/get", and a valid submit calls SaveAsync.
 * SaveAsync first asks the Image component to upload and writes the returned ID into
 * Model.MediaID. Only then does it post Model to "testimonial/save" and navigate to
 * "testimonial-master". This order depends on ImageRef, which is captured during rendering, so
 * saving works only after the form has rendered.
 */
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
    /// Only users in the "Testimonial" role may open this page. "/testimonials" adds a record, and
    /// "/testimonials/7" edits record 7.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Testimonial")]
    [Route("/testimonials")]
    [Route("/testimonials/{Id:int}")]

    public class TestimonialSingle : ComponentBase
    {
        [Parameter] public int Id { get; set; }
        [Inject] IJSRuntime JS { get; set; }
        [Inject] IStringLocalizer<Resource> Localizer { get; set; }

        [Inject] NavigationManager Nav { get; set; }
        [Inject] IRestService RestService { get; set; }
        Testimonial Model { get; set; } = new Testimonial();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLayout>(0);
            // The localizer looks up this exact key, trailing space included.
            builder.AddAttribute(1, "Title", Localizer["Add New "]);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(3, "div");
                content.AddAttribute(4, "class", "col-lg-8 p-0");
                content.OpenElement(5, "div");
                content.AddAttribute(6, "class", "card");
                content.OpenElement(7, "div");
                content.AddAttribute(8, "class", "card-body mt-5");
                content.OpenComponent<EditForm>(9);
                content.AddAttribute(10, "Model", Model);
                // SaveAsync runs only after data-annotation validation passes, so the image upload
                // is never attempted for an invalid form.
                content.AddAttribute(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveAsync));
                content.AddAttribute(12, "ChildContent", (RenderFragment<EditContext>)(editContext => form =>
                {
                    form.OpenComponent<DataAnnotationsValidator>(13);
                    form.CloseComponent();
                    form.OpenElement(15, "div");
                    form.AddAttribute(16, "class", "row pl-3 pr-3");

                    form.OpenComponent<TextBox>(17);
                    form.AddAttribute(18, "Label", Localizer["Title"]);
                    form.AddAttribute(19, "FormGroupClass", "col-12");
                    form.AddAttribute(20, "ValidationFor", (Expression<Func<string>>)(() => Model.Title));
                    form.AddAttribute(21, "Value", Model.Title);
                    // Typed text is written straight into Model.Title. The expressions tie the
                    // field to validation messages.
                    form.AddAttribute(22, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Title = value));
                    form.AddAttribute(23, "ValueExpression", (Expression<Func<string>>)(() => Model.Title));
                    form.CloseComponent();

                    form.OpenElement(25, "div");
                    form.AddAttribute(26, "class", "col-md-12 p-0");
                    form.OpenElement(27, "div");
                    form.AddAttribute(28, "class", "form-group p-0 mb-4");
                    form.AddMarkupContent(29, "<label>Description</label>");
                    form.OpenComponent<CKEditor>(30);
                    form.AddAttribute(31, "Id", "Description");
                    form.AddAttribute(32, "Value", Model.Description);
                    form.AddAttribute(33, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Description = value));
                    form.AddAttribute(34, "ValueExpression", (Expression<Func<string>>)(() => Model.Description));
                    form.CloseComponent();
                    form.OpenComponent<ValidationMessage<string>>(36);
                    form.AddAttribute(37, "For", (Expression<Func<string>>)(() => Model.Description));
                    form.CloseComponent();
                    form.CloseElement();
                    // Only two closes are made here, so the "row" div stays open and the Image
                    // component below is placed inside it.
                    form.CloseElement();

                    form.OpenComponent<Image>(39);
                    // Hands the Image component the record's current MediaID, which is 0 or the
                    // default for a new record. "service" is passed through as the folder name.
                    form.AddAttribute(40, "MediaID", Model.MediaID);
                    form.AddAttribute(41, "FolderName", "service");
                    form.AddAttribute(42, "DivClass", "col-12 p-0");
                    form.AddAttribute(43, "Label", "Upload Image");
                    // Stores the rendered Image instance in ImageRef. SaveAsync cannot upload
                    // without it.
                    form.AddComponentReferenceCapture(44, value => ImageRef = (Image)value);
                    form.CloseComponent();
                    // Closes the "row" div, so the submit button sits outside it.
                    form.CloseElement();

                    form.OpenElement(46, "div");
                    form.AddAttribute(47, "class", "form-group p-0 mt-2 text-center mb-4");
                    form.OpenElement(48, "button");
                    form.AddAttribute(49, "type", "submit");
                    form.AddAttribute(50, "class", "btn btn-secondary  pt-3 pb-3 pl-5 pr-5 rounded  mx-auto");
                    form.AddContent(51, Localizer["Save"]);
                    form.CloseElement();
                    form.CloseElement();
                }));
                content.CloseComponent();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {

            if (Id != 0)
            {
                // If GetAsync returns null, the empty Testimonial is kept and the form behaves as
                // an add form.
                Model = await RestService.GetAsync<Testimonial>("testimonial/get", $"id={Id}") ?? Model;
            }

        }
        /// <summary>
        /// Stays null until the form's first render captures the component. A submit can only come
        /// from the rendered form, so it is set by the time SaveAsync runs.
        /// </summary>
        Image ImageRef;
        private async Task SaveAsync()
        {
            // The upload runs before the post so that the saved record carries the upload's
            // result. The returned value always overwrites the MediaID that was loaded for an
            // edit.
            Model.MediaID = await ImageRef.UploadImage();
            var resp = await RestService.PostAsync<SuccessResponse,Testimonial>("testimonial/save", Model);
            // A null reply leaves the user on the form with no message shown here.
            if (resp != null)
            {
                await JS.SuccessMessage(Localizer[resp.ResponseMessage], resp.ResponseTitle, "");
                Nav.NavigateTo("testimonial-master");
            }
        }
    }
}
