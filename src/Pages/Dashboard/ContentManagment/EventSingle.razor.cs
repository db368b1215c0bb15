/*
 * Renders a create-or-edit form for one event and posts it to the server. The Id route value
 * chooses the mode. The parameterless /event route leaves it at 0, which keeps a fresh Event,
 * while any other value loads that event from event/get before the form fills in. The input
 * components write straight into Model through their ValueChanged callbacks. The Image component
 * is reached through ImageRef, so on a valid submit its upload runs first and its result is stored
 * on Model before event/save is called. A successful save shows a message and returns to the event
 * list.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Client.Shared;
using Galvelin.CommonModel;
using Galvelin.Component;
using Galvelin.Component.Helpers;
using Galvelin.Component.Services;
using Galvelin.Shared.Models;
using Galvelin.Shared.Resources;
using Galvelin.Shared.Tables;
using System;
using System.IO;
using System.Linq.Expressions;
using System.Net.Http;

namespace Galvelin.Client.Pages.Dashboard.ContentManagment
{
    [Route("/event")]
    [Route("/event/{Id:int}")]
    [Authorize(Roles = "Events")]
    public partial class EventSingle : ComponentBase
    {
        #region Inject
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IStringLocalizer<Resource> Localizer { get; set; }
        [Inject] private NavigationManager Nav { get; set; }
        [Inject] private IRestService RestService { get; set; }
        #endregion

        #region Parameter
        /// <summary>
        /// Route value from /event/{Id:int}; because of the :int constraint, a non-numeric segment
        /// does not reach this page.
        /// </summary>
        [Parameter] public int Id { get; set; }
        #endregion

        /// <summary>
        /// Set by the reference capture when the form renders. SaveAsync can call it because the
        /// submit button only exists once the form, and with it the Image component, has rendered.
        /// </summary>
        Image ImageRef;

        #region "Page Member"

        /// <summary>
        /// Bound object for the whole form. It is replaced wholesale when an existing event loads,
        /// and the EditForm receives the new instance on the next render.
        /// </summary>
        private Event Model { get; set; } = new Event();

        #endregion


        #region "Methods"
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["Add New Event"]);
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
                // SaveAsync runs only after DataAnnotationsValidator finds no errors on Model; an
                // invalid submit shows the validation messages instead.
                content.AddAttribute(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveAsync));
                content.AddAttribute(12, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                {
                    form.OpenComponent<DataAnnotationsValidator>(13);
                    form.CloseComponent();
                    form.OpenElement(15, "div");
                    form.AddAttribute(16, "class", "row pl-3 pr-3");

                    form.OpenComponent<TextBox>(17);
                    form.AddAttribute(18, "Label", Localizer["Event Name"]);
                    form.AddAttribute(19, "FormGroupClass", "col-12");
                    form.AddAttribute(20, "Value", Model.EventName);
                    form.AddAttribute(21, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.EventName = value));
                    // The expression names Model.EventName as the field for validation and matches
                    // the For expression of the ValidationMessage below, so errors for the name
                    // appear there.
                    form.AddAttribute(22, "ValueExpression", (Expression<Func<string>>)(() => Model.EventName));
                    form.CloseComponent();

                    form.OpenComponent<ValidationMessage<string>>(24);
                    form.AddAttribute(25, "For", (Expression<Func<string>>)(() => Model.EventName));
                    form.CloseComponent();

                    form.OpenElement(27, "div");
                    form.AddAttribute(28, "class", "col-md-12 p-0");
                    form.OpenElement(29, "div");
                    form.AddAttribute(30, "class", "form-group p-0 mb-4");
                    form.AddMarkupContent(31, "<label>Description</label>");
                    form.OpenComponent<CKEditor>(32);
                    form.AddAttribute(33, "Id", "Description");
                    form.AddAttribute(34, "Value", Model.Description);
                    form.AddAttribute(35, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Description = value));
                    form.AddAttribute(36, "ValueExpression", (Expression<Func<string>>)(() => Model.Description));
                    form.CloseComponent();
                    form.CloseElement();
                    form.CloseElement();

                    form.OpenElement(38, "div");
                    form.AddAttribute(39, "class", "col-md-4 p-0");
                    form.OpenElement(40, "div");
                    form.AddAttribute(41, "class", "form-group p-0 mb-4");
                    form.OpenElement(42, "label");
                    form.AddContent(43, Localizer["Event Date"]);
                    form.CloseElement();
                    // The nullable DateTime lets the date stay empty; InputDate needs the
                    // ValueExpression to know which field it edits.
                    form.OpenComponent<InputDate<DateTime?>>(45);
                    form.AddAttribute(46, "class", "form-control p-3 rounded-cu date-box");
                    form.AddAttribute(47, "Value", Model.EventDate);
                    form.AddAttribute(48, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => Model.EventDate = value));
                    form.AddAttribute(49, "ValueExpression", (Expression<Func<DateTime?>>)(() => Model.EventDate));
                    form.CloseComponent();
                    form.CloseElement();
                    form.CloseElement();

                    form.OpenComponent<Image>(51);
                    // Passes the current MediaID in, so an edited event hands its stored image id
                    // to the Image component.
                    form.AddAttribute(52, "MediaID", Model.MediaID);
                    form.AddAttribute(53, "FolderName", "hall");
                    form.AddAttribute(54, "DivClass", "col-12 p-0");
                    form.AddAttribute(55, "Label", "Upload Image");
                    // Keeps a handle to this Image instance so SaveAsync can trigger its upload.
                    form.AddComponentReferenceCapture(56, value => ImageRef = (Image)value);
                    form.CloseComponent();
                    form.CloseElement();

                    form.OpenElement(58, "div");
                    form.AddAttribute(59, "class", "form-group p-0 mt-2 text-center mb-4");
                    form.OpenElement(60, "button");
                    form.AddAttribute(61, "type", "submit");
                    form.AddAttribute(62, "class", "btn btn-secondary  pt-3 pb-3 pl-5 pr-5 rounded  mx-auto");
                    form.AddContent(63, Localizer["Save"]);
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
            // Id 0 means a new event, so nothing is fetched; a null result from the fetch also
            // leaves the empty Model in place.
            if (Id != 0)
            {
                Model = await RestService.GetAsync<Event>("event/get", "id=" + Id) ?? Model;
            }
        }

        async Task SaveAsync()
        {
            // The upload comes before the save so that the posted Event carries the media id
            // returned by the Image component; whatever it returns overwrites the old MediaID.
            Model.MediaID = await ImageRef.UploadImage();

            var response = await RestService.PostAsync<SuccessResponse, Event>("event/save", Model, true);
            // On a null response nothing happens here, and the user stays on the form with their
            // input intact.
            if (response != null)
            {
                // The server's message text is used as a resource key. The localizer shows its
                // translation when the resource has one and the key itself otherwise.
                await JS.SuccessMessage(Localizer[response.ResponseMessage], response.ResponseTitle, "");
                Nav.NavigateTo("event-master");
            }
        }

        #endregion

    }
}
