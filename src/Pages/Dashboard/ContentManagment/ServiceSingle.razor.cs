/*
 * Lets a user create or edit a Service record through a form that is built in code instead of
 * markup. When the route carries an Id, OnInitializedAsync fetches that record from "service/get"
 * and puts it in place of the empty default Model. Otherwise the form binds to a new Service. Each
 * input writes straight back into Model through its ValueChanged callback, and the EditForm checks
 * the data annotations before anything is saved. Only a valid submit reaches SaveAsync, which
 * posts Model to "service/save" and, when a reply comes back, shows a message through JS interop
 * and navigates to "service-master".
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
    /// Only users in the "Services" role may open this page. The bare route leaves Id at 0 (add),
    /// while "/service/5" sets Id to 5 (edit).
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Services")]
    [Route("/service")]
    [Route("/service/{Id:int}")]

    public class ServiceSingle : ComponentBase
    {
        [Parameter] public int Id { get; set; }
        [Inject] IJSRuntime JS { get; set; }
        [Inject] IStringLocalizer<Resource> Localizer { get; set; }

        [Inject] NavigationManager Nav { get; set; }
        [Inject] IRestService RestService { get; set; }
        /// <summary>
        /// Starts as an empty Service so the form can render before any fetch finishes, or with no
        /// fetch at all. OnInitializedAsync may swap in a different instance.
        /// </summary>
        Service Model { get; set; } = new Service();

        /// <summary>
        /// The sequence numbers are fixed literals so that diffing can match frames between
        /// renders. Gaps such as 14 or 24 do no harm, but each number must stay the same for its
        /// frame.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["Add New Facility"]);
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
                // OnValidSubmit fires only after the EditContext validates without errors, so
                // SaveAsync never receives a model that fails its annotations.
                content.AddAttribute(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveAsync));
                content.AddAttribute(12, "ChildContent", (RenderFragment<EditContext>)(editContext => form =>
                {
                    // Connects the data-annotation attributes on Service to the EditContext.
                    // Without it, there would be no rules for OnValidSubmit to check.
                    form.OpenComponent<DataAnnotationsValidator>(13);
                    form.CloseComponent();
                    form.OpenElement(15, "div");
                    form.AddAttribute(16, "class", "row pl-3 pr-3");

                    form.OpenComponent<TextBox>(17);
                    form.AddAttribute(18, "Label", Localizer["Facility Name"]);
                    form.AddAttribute(19, "FormGroupClass", "col-12");
                    // Value, ValueChanged and ValueExpression together form the two-way binding.
                    // ValueChanged writes typed text into Model.ServiceName, and the expressions
                    // name that field for validation.
                    form.AddAttribute(20, "ValidationFor", (Expression<Func<string>>)(() => Model.ServiceName));
                    form.AddAttribute(21, "Value", Model.ServiceName);
                    form.AddAttribute(22, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.ServiceName = value));
                    form.AddAttribute(23, "ValueExpression", (Expression<Func<string>>)(() => Model.ServiceName));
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
                    // The error text for Description is rendered here as its own component,
                    // because CKEditor is given no validation target.
                    form.OpenComponent<ValidationMessage<string>>(36);
                    form.AddAttribute(37, "For", (Expression<Func<string>>)(() => Model.Description));
                    form.CloseComponent();
                    form.CloseElement();
                    form.CloseElement();
                    // This third close ends the "row" div opened before the TextBox, so the submit
                    // button sits outside that row.
                    form.CloseElement();

                    form.OpenElement(39, "div");
                    form.AddAttribute(40, "class", "form-group p-0 mt-2 text-center mb-4");
                    form.OpenElement(41, "button");
                    form.AddAttribute(42, "type", "submit");
                    form.AddAttribute(43, "class", "btn btn-secondary  pt-3 pb-3 pl-5 pr-5 rounded  mx-auto");
                    form.AddContent(44, Localizer["Save"]);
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

            // Id is 0 only on the parameterless route, so a fetch happens just for edits.
            if (Id != 0)
            {
                // If GetAsync returns null, "?? Model" keeps the empty Service, and the page shows
                // a blank form instead of binding to null.
                Model = await RestService.GetAsync<Service>("service/get", $"id={Id}") ?? Model;
            }

        }

        private async Task SaveAsync()
        {
            // When the reply is null, the user stays on the page and this method shows no message.
            var resp = await RestService.PostAsync<SuccessResponse,Service>("service/save", Model);
            if (resp != null)
            {
                // ResponseMessage is used as a localization key, while ResponseTitle is shown as
                // returned.
                await JS.SuccessMessage(Localizer[resp.ResponseMessage], resp.ResponseTitle, "");
                Nav.NavigateTo("service-master");
            }
        }
    }
}
