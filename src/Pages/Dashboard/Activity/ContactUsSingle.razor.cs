/*
 * Renders a single contact-us enquiry as an editable form at /enquiry/{Id}, and only users in the
 * ContactUs role can open it. On initialization it loads the record through RestService when Id is
 * non-zero, or else keeps a blank model. The render tree is built by hand: PageLayout wraps a card
 * holding an EditForm whose fields are bound to Model. A valid submit posts Model back and returns
 * to the enquiries list, while Cancel returns there without posting.
 */
#nullable disable
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Client.Shared;
using Galvelin.Component;
using Galvelin.Component.Helpers;
using Galvelin.Component.Services;
using Galvelin.Shared.Enum;
using Galvelin.Shared.Models;
using Galvelin.Shared.Resources;
using Galvelin.Shared.Tables;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Galvelin.Client.Pages.Dashboard.Activity
{
    /// <summary>
    /// The int route constraint means the route matches only when the segment parses as an integer,
    /// so /enquiry/abc does not reach this component.
    /// </summary>
    [Authorize(Roles = "ContactUs")]
    [Route("/enquiry/{Id:int}")]
    public class ContactUsSingle : ComponentBase
    {
        #region Injects
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IStringLocalizer<Resource> Localizer { get; set; }
        [Inject] private NavigationManager Nav { get; set; }
        [Inject] private IRestService RestService { get; set; }
        #endregion Injects

        /// <summary>
        /// Filled from the route segment; a value of 0 is treated as having no record to load.
        /// </summary>
        [Parameter] public int Id { set; get; }

        /// <summary>
        /// Starts as an empty instance so that the first render, which runs before the awaited load
        /// finishes, has a non-null model to bind; OnInitializedAsync replaces it once the record
        /// arrives.
        /// </summary>
        private ContactUs Model { set; get; } = new ContactUs();

        private Image ImageRef;

        #region Render
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["Enquiries"].Value);
            // The method group is converted to a RenderFragment, so PageLayout calls
            // BuildPageContent each time it renders its child content.
            builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildPageContent);
            builder.CloseComponent();
        }

        private void BuildPageContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "col-lg-8 p-0");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "card");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "card-body mt-5");

            builder.OpenComponent<EditForm>(9);
            builder.AddAttribute(10, "Model", Model);
            // SaveAsync runs only when validation of the EditContext reports no errors; an invalid
            // submit shows messages instead.
            builder.AddAttribute(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveAsync));
            // The EditContext argument is ignored because the fields bind directly to Model.
            builder.AddAttribute(12, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // Registers data-annotation validation on the form's EditContext; without it,
            // OnValidSubmit would fire without checking the model's attributes.
            builder.OpenComponent<DataAnnotationsValidator>(13);
            builder.CloseComponent();

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "row pl-3 pr-3");

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "col-md-4 p-0");
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "form-group p-0 mb-4");
            builder.OpenElement(21, "label");
            builder.AddContent(22, Localizer["Enquiry Date"].Value);
            builder.CloseElement();

            builder.OpenComponent<InputDate<DateTime?>>(24);
            builder.AddAttribute(25, "class", "form-control p-3 rounded-cu date-box");
            builder.AddAttribute(26, "Value", Model.Date);
            builder.AddAttribute(27, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => Model.Date = value));
            // The expression lets InputDate find this field in the EditContext, and
            // ValidationMessage below uses the same expression to look up its messages.
            builder.AddAttribute(28, "ValueExpression", (Expression<Func<DateTime?>>)(() => Model.Date));
            builder.CloseComponent();

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "form-control-validation");
            builder.OpenComponent<ValidationMessage<DateTime?>>(32);
            builder.AddAttribute(33, "For", (Expression<Func<DateTime?>>)(() => Model.Date));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Each call uses six sequence numbers, from sequence to sequence+5, and the starts are
            // spaced by 7 so the blocks never overlap: for example 35–40, then 42–47, up to 70–75,
            // with the summary at 77.
            AddTextField<TextBox>(builder, 35, "First Name", Model.FirstName, value => Model.FirstName = value, () => Model.FirstName);
            AddTextField<TextBox>(builder, 42, "Last Name", Model.LastName, value => Model.LastName = value, () => Model.LastName);
            AddTextField<TextBox>(builder, 49, "Email", Model.Email, value => Model.Email = value, () => Model.Email);
            AddTextField<TextBox>(builder, 56, "Mobile Number", Model.Mobile, value => Model.Mobile = value, () => Model.Mobile);
            AddTextField<TextBox>(builder, 63, "Subject", Model.Subject, value => Model.Subject = value, () => Model.Subject);
            AddTextField<TextArea>(builder, 70, "Message", Model.Message, value => Model.Message = value, () => Model.Message);

            builder.CloseElement();

            builder.OpenComponent<ValidationSummary>(77);
            builder.CloseComponent();

            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "form-group p-0 mt-2 text-center mb-4");
            // The submit button is rendered only while the enquiry is Pending. Any other status
            // leaves no way to submit, so the form can only be cancelled.
            if (Model.Status == (int)ContactUsStatus.Pending)
            {
                builder.OpenElement(81, "button");
                builder.AddAttribute(82, "type", "submit");
                builder.AddAttribute(83, "class", "btn btn-secondary  pt-3 pb-3 pl-5 pr-5 rounded  mx-auto");
                builder.AddContent(84, Localizer["Replied"].Value);
                builder.CloseElement();
            }
            builder.OpenElement(85, "button");
            builder.AddAttribute(86, "type", "button");
            builder.AddAttribute(87, "class", "btn btn-secondary  pt-3 pb-3 pl-5 pr-5 rounded  mx-auto");
            builder.AddAttribute(88, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            builder.AddContent(89, Localizer["Cancel"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders one bound text input of type TComponent, which must accept the Label,
        /// FormGroupClass, Value, ValueChanged and ValueExpression parameters. The label is passed
        /// through the localizer as a key. Sequence numbers must stay constant at each call site so
        /// that diffing matches frames between renders.
        /// </summary>
        private void AddTextField<TComponent>(RenderTreeBuilder builder, int sequence, string label, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
            where TComponent : IComponent
        {
            builder.OpenComponent<TComponent>(sequence);
            builder.AddAttribute(sequence + 1, "Label", Localizer[label].Value);
            builder.AddAttribute(sequence + 2, "FormGroupClass", "col-12");
            builder.AddAttribute(sequence + 3, "Value", value);
            builder.AddAttribute(sequence + 4, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(sequence + 5, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }
        #endregion Render

        #region On Initialized
        protected override async Task OnInitializedAsync()
        {
            if (Id != 0)
            {
                // If the service returns null, the blank instance is kept, so the form still
                // renders with empty fields.
                Model = await RestService.GetAsync<ContactUs>("contact-us/get", $"id={Id}", false) ?? Model;
            }
        }
        #endregion On Initialized

        #region Component Events

        private async Task SaveAsync()
        {
            // Sends the whole model with any edits made in the form. On a null result nothing else
            // happens, so the user stays on the form.
            var res = await RestService.PostAsync<SuccessResponse, ContactUs>("contact-us/save", Model, true);
            if (res != null)
            {
                // ResponseMessage is used as a localizer key, but ResponseTitle is shown as it is.
                await JS.SuccessMessage(Localizer[res.ResponseMessage], res.ResponseTitle, "");
                // The relative URI is resolved against the app's base URI rather than the current
                // /enquiry/ path.
                Nav.NavigateTo("enquiries");
            }
        }

        /// <summary>
        /// Leaves without posting, so any edits held in Model are discarded.
        /// </summary>
        private void Cancel() => Nav.NavigateTo("enquiries");

        #endregion Component Events
    }
}
