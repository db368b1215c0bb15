/*
 * Renders a form that creates or edits one hall and saves it through the REST service. The route
 * decides the mode: with no id the Id property stays 0 and the form binds to a blank Hall,
 * otherwise OnInitializedAsync fetches the record from hall/get and replaces Model. Model is the
 * shared state: the render tree binds the name and description editors to it and hands its MediaID
 * to the Image component. On a valid submit, SaveAsync first gets a media id from the captured
 * Image component, then posts the whole model to hall/save and, on a non-null reply, shows a
 * message and returns to the hall list.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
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
    /// The int constraint means only numeric segments reach the edit route; the bare path leaves Id
    /// at its default of 0.
    /// </summary>
    [Route("/hall")]
    [Route("/hall/{Id:int}")]
    [Authorize(Roles = "Halls")]
    public class HallSingle : ComponentBase
    {
        [Parameter] public int Id { get; set; }
        [Inject]
        private IJSRuntime JS { get; set; }
        [Inject]
        private IStringLocalizer<Resource> Localizer { get; set; }
        /// <summary>
        /// Starts as an empty Hall because the first render can run before the awaited fetch
        /// completes, and the form needs a non-null object to bind to.
        /// </summary>
        Hall Model { get; set; } = new Hall();
        [Inject]
        private NavigationManager Nav { get; set; }
        [Inject]
        private IRestService RestService { get; set; }
        /// <summary>
        /// Filled by the reference capture in the render tree when the Image component renders;
        /// SaveAsync depends on it, so it cannot be used before the first render.
        /// </summary>
        Image ImageRef;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Shared.PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["Add New Hall"]);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenElement(3, "div");
                childBuilder.AddAttribute(4, "class", "col-lg-8 p-0");
                childBuilder.OpenElement(5, "div");
                childBuilder.AddAttribute(6, "class", "card");
                childBuilder.OpenElement(7, "div");
                childBuilder.AddAttribute(8, "class", "card-body mt-5");
                childBuilder.OpenComponent<EditForm>(9);
                childBuilder.AddAttribute(10, "Model", Model);
                // OnValidSubmit means SaveAsync runs only once the DataAnnotationsValidator finds
                // no errors on Model; invalid input never reaches the upload or the post.
                childBuilder.AddAttribute(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveAsync));
                childBuilder.AddAttribute(12, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                {
                    formBuilder.OpenComponent<DataAnnotationsValidator>(13);
                    formBuilder.CloseComponent();
                    formBuilder.OpenElement(15, "div");
                    formBuilder.AddAttribute(16, "class", "row pl-3 pr-3");
                    formBuilder.OpenComponent<TextBox>(17);
                    formBuilder.AddAttribute(18, "Label", Localizer["Hall Name"]);
                    formBuilder.AddAttribute(19, "FormGroupClass", "col-12");
                    formBuilder.AddAttribute(20, "ValidationFor", (Expression<Func<string>>)(() => Model.HallName));
                    formBuilder.AddAttribute(21, "Value", Model.HallName);
                    // Value, ValueChanged and ValueExpression together form an expanded two-way
                    // bind: the lambda writes each edit back into Model.HallName, and the
                    // expression lets the EditContext identify the field for validation.
                    formBuilder.AddAttribute(22, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.HallName = value));
                    formBuilder.AddAttribute(23, "ValueExpression", (Expression<Func<string>>)(() => Model.HallName));
                    formBuilder.CloseComponent();
                    formBuilder.OpenElement(25, "div");
                    formBuilder.AddAttribute(26, "class", "col-md-12 p-0");
                    formBuilder.OpenElement(27, "div");
                    formBuilder.AddAttribute(28, "class", "form-group p-0 mb-4");
                    formBuilder.AddMarkupContent(29, "<label>Description</label>");
                    formBuilder.OpenComponent<CKEditor>(30);
                    formBuilder.AddAttribute(31, "Id", "Description");
                    formBuilder.AddAttribute(32, "Value", Model.HallDescription);
                    // Same bind pattern for the rich-text description, whose validation message is
                    // a separate component tied to the same expression.
                    formBuilder.AddAttribute(33, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.HallDescription = value));
                    formBuilder.AddAttribute(34, "ValueExpression", (Expression<Func<string>>)(() => Model.HallDescription));
                    formBuilder.CloseComponent();
                    formBuilder.OpenComponent<ValidationMessage<string>>(36);
                    formBuilder.AddAttribute(37, "For", (Expression<Func<string>>)(() => Model.HallDescription));
                    formBuilder.CloseComponent();
                    formBuilder.CloseElement();
                    formBuilder.CloseElement();
                    formBuilder.OpenComponent<Image>(39);
                    // Passes the stored media id so an existing image is shown when editing; it is
                    // null for a new hall.
                    formBuilder.AddAttribute(40, "MediaID", Model.MediaID);
                    formBuilder.AddAttribute(41, "FolderName", "hall");
                    formBuilder.AddAttribute(42, "DivClass", "col-12 p-0");
                    formBuilder.AddAttribute(43, "Label", "Upload Image");
                    // Stores the rendered Image instance so SaveAsync can call its upload method.
                    formBuilder.AddComponentReferenceCapture(44, value => ImageRef = (Image)value);
                    formBuilder.CloseComponent();
                    formBuilder.CloseElement();
                    formBuilder.OpenElement(46, "div");
                    formBuilder.AddAttribute(47, "class", "form-group p-0 mt-2 text-center mb-4");
                    formBuilder.OpenElement(48, "button");
                    formBuilder.AddAttribute(49, "type", "submit");
                    formBuilder.AddAttribute(50, "class", "btn btn-secondary  pt-3 pb-3 pl-5 pr-5 rounded  mx-auto");
                    formBuilder.AddContent(51, Localizer["Save"]);
                    formBuilder.CloseElement();
                    formBuilder.CloseElement();
                }));
                childBuilder.CloseComponent();
                childBuilder.CloseElement();
                childBuilder.CloseElement();
                childBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            if (Id != 0)
            {
                // The form binds to what this returns; a failed fetch (null) keeps the blank model.
                Model = await RestService.GetAsync<Hall>("hall/get", $"id={Id}", false) ?? Model;
            }
        }
        private async Task SaveAsync()
        {
            // Must run before the post, because the model is sent with the MediaID this call
            // returns, which replaces any value loaded for an existing hall.
            Model.MediaID = await ImageRef.UploadImage();
            SuccessResponse response = await RestService.PostAsync<SuccessResponse, Hall>("hall/save", Model, true);
            // A null reply leaves the user on the form with their input kept; only a non-null
            // reply shows the message and leaves the page.
            if (response != null)
            {
                // ResponseMessage is used as a localization key, while ResponseTitle is shown as
                // received.
                await JS.SuccessMessage(Localizer[response.ResponseMessage], response.ResponseTitle, "");
                // Returns to the Halls list, which loads fresh data when it initializes.
                Nav.NavigateTo("hall-master", false);
            }
        }
    }
}
