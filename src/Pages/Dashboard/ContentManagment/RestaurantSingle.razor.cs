/*
 * Edit page for a single restaurant, which also serves as its create page. With no Id in the
 * route, Id stays 0 and an empty Restaurant is edited; otherwise OnInitializedAsync replaces Model
 * with the record fetched from the server. The render tree is built by hand: a PageLayout wraps an
 * EditForm whose fields bind two-way to Model through Value, ValueChanged and ValueExpression. On
 * a valid submit, SaveAsync first has the captured Image component upload and writes the result
 * into Model.MediaID, then posts Model and, on a non-null reply, shows a message and returns to
 * the restaurant list.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Galvelin.Shared.Models;
using Galvelin.Shared.Resources;
using Galvelin.Shared.Tables;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Authorization;
using Galvelin.Client.Shared;
using Galvelin.Component.Services;
using Galvelin.Component;
using Galvelin.Component.Helpers;

namespace Galvelin.Client.Pages.Dashboard.ContentManagment
{

    [Authorize(Roles = "Restaurants")]
    [Route("/restaurant")]
    [Route("/restaurant/{Id:int}")]
    public class RestaurantSingle : ComponentBase
    {
        [Inject] IJSRuntime JS { get; set; }
        [Inject] IStringLocalizer<Resource> Localizer { get; set; }
        [Inject] NavigationManager Nav { get; set; }
        [Inject] IRestService RestService { get; set; }
        /// <summary>
        /// Assigned by the reference capture in RenderForm. SaveAsync calls through it, so the
        /// Image component must have rendered before a submit can happen.
        /// </summary>
        Image ImageRef;
        [Parameter]
        public int Id { get; set; }
        /// <summary>
        /// Starts as an empty Restaurant so the EditForm has a non-null model on the first render,
        /// before OnInitializedAsync finishes. A loaded record replaces this instance rather than
        /// being copied into it.
        /// </summary>
        private Restaurant Model { get; set; } = new Restaurant();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["Add New Restaurant"].Value);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderPageContent);
            builder.CloseComponent();
        }

        private void RenderPageContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "col-lg-8 p-0");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "card");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "card-body mt-5");

            builder.OpenComponent<EditForm>(9);
            builder.AddAttribute(10, "Model", Model);
            builder.AddAttribute(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveAsync));
            // The fragment receives the form's EditContext but does not use it. Fields locate
            // themselves through the expressions on Model passed as ValueExpression and For.
            builder.AddAttribute(12, "ChildContent", (RenderFragment<EditContext>)(editContext => RenderForm));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(13);
            builder.CloseComponent();

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "row pl-3 pr-3");

            // Each text box uses seven sequence numbers, from sequence to sequence + 6, so the
            // start values are spaced by 8. Here 17 covers 17 to 23, 25 covers 25 to 31 and 33
            // covers 33 to 39, with no overlap with each other or with 41 onward.
            AddTextBox(builder, 17, "Restaurant Name", () => Model.RestaurantName, Model.RestaurantName, value => Model.RestaurantName = value);
            AddTextBox(builder, 25, "Working Hour", () => Model.WorkingHour, Model.WorkingHour, value => Model.WorkingHour = value);
            AddTextBox(builder, 33, "Tel:", () => Model.ContactNo, Model.ContactNo, value => Model.ContactNo = value);

            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "col-md-12 p-0");
            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "form-group p-0 mb-4");
            builder.AddMarkupContent(45, "<label>Description</label>");
            // The rich text editor is bound with the same three attributes as the text boxes.
            // Edits are written back to Model.Description, and the ValidationMessage below finds
            // the field through the same expression.
            builder.OpenComponent<CKEditor>(46);
            builder.AddAttribute(47, "Id", "Description");
            builder.AddAttribute(48, "Value", Model.Description);
            builder.AddAttribute(49, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Description = value));
            builder.AddAttribute(50, "ValueExpression", (Expression<Func<string>>)(() => Model.Description));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(52);
            builder.AddAttribute(53, "For", (Expression<Func<string>>)(() => Model.Description));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<Image>(55);
            builder.AddAttribute(56, "MediaID", Model.MediaID);
            builder.AddAttribute(57, "FolderName", "restaurant");
            builder.AddAttribute(58, "DivClass", "col-12 p-0");
            builder.AddAttribute(59, "Label", "Upload Image");
            // Keeps a handle to this Image instance so SaveAsync can ask it to upload. The handle
            // is reassigned on each render.
            builder.AddComponentReferenceCapture(60, component => ImageRef = (Image)component);
            builder.CloseComponent();

            builder.CloseElement();

            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "form-group p-0 mt-2 text-center mb-4");
            builder.OpenElement(64, "button");
            builder.AddAttribute(65, "type", "submit");
            builder.AddAttribute(66, "class", "btn btn-secondary  pt-3 pb-3 pl-5 pr-5 rounded  mx-auto");
            builder.AddContent(67, Localizer["Save"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders one bound TextBox. The field expression is passed both as ValidationFor and as
        /// ValueExpression, so validation and change tracking refer to the same Model property. The
        /// value argument supplies the current text, setValue writes edits back, and the label goes
        /// through the localizer before display.
        /// </summary>
        private void AddTextBox(RenderTreeBuilder builder, int sequence, string label, Expression<Func<string>> field, string value, Action<string> setValue)
        {
            builder.OpenComponent<TextBox>(sequence);
            builder.AddAttribute(sequence + 1, "Label", Localizer[label].Value);
            builder.AddAttribute(sequence + 2, "FormGroupClass", "col-12");
            builder.AddAttribute(sequence + 3, "ValidationFor", field);
            builder.AddAttribute(sequence + 4, "Value", value);
            builder.AddAttribute(sequence + 5, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(sequence + 6, "ValueExpression", field);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // An Id of 0 means the route carried no Id, so nothing is fetched. If the fetch
            // returns null, the existing empty Model is kept instead of being set to null.
            if (Id != 0)
                Model = await RestService.GetAsync<Restaurant>("restaurant/get", $"id={Id}") ?? Model;
        }
        /// <summary>
        /// Reached only through OnValidSubmit, so data annotations have already passed. The upload
        /// must run first because its result becomes Model.MediaID, which is sent in the post. If
        /// the post returns null, the page stays where it is and no message is shown.
        /// </summary>
        private async Task SaveAsync()
        {
            Model.MediaID = await ImageRef.UploadImage();

            var response = await RestService.PostAsync<SuccessResponse, Restaurant>("restaurant/save", Model, true);
            if (response != null)
            {
                await JS.SuccessMessage(Localizer[response.ResponseMessage],response.ResponseTitle);
                Nav.NavigateTo("restaurant-master");
            }
        }

    }
}
