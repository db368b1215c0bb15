/*
 * Renders a form that creates a promocode or edits an existing one, saves it and then returns to
 * the promocode list. On the route without an id, Id stays 0 and the form starts from an empty
 * Promocodes; with an id, OnInitializedAsync fetches that record first. Each input writes straight
 * into Model through its ValueChanged callback or binder. The EditForm calls SaveAsync only after
 * its EditContext validates, and a save that gets a response shows a message through JS interop
 * and navigates to the list route.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using Galvelin.Client.Shared;
using Galvelin.Component;
using Galvelin.Component.Helpers;
using Galvelin.Component.Services;
using Galvelin.Shared;
using Galvelin.Shared.Resources;
using Galvelin.Shared.Models;
using Galvelin.Shared.Tables;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Galvelin.Client.Pages.Dashboard.Settings
{
    [Route("/promocode")]
    [Route("/promocode/{Id:int}")]
    [Authorize(Roles = "Promocodes")]
    public class PromocodeSingle : ComponentBase
    {
        /// <summary>
        /// Bound from /promocode/{Id:int}. On /promocode no value is supplied, so it stays 0, which
        /// OnInitializedAsync treats as a new record.
        /// </summary>
        [Parameter]
        public int Id { get; set; }

        private Image ImageRef;

        [Inject]
        private IJSRuntime JS { get; set; }

        [Inject]
        private IStringLocalizer<Resource> Localizer { get; set; }

        [Inject]
        private NavigationManager Nav { get; set; }
       
        [Inject]
        private IRestService RestService { get; set; }

        /// <summary>
        /// Starts as a new Promocodes so the form can render before any fetch. If a loaded record
        /// replaces it, EditForm builds a new EditContext for the new reference.
        /// </summary>
        private Promocodes Model { get; set; } = new Promocodes();      

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["Add New Promocode"].Value);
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
                // The EditContext argument is ignored; SaveAsync reads Model directly, so whatever
                // the inputs have written is what gets posted.
                content.AddAttribute(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => SaveAsync()));
                content.AddAttribute(12, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                {
                    form.OpenElement(13, "div");
                    form.AddAttribute(14, "class", "row pl-3 pr-3");

                    form.OpenComponent<TextBox>(15);
                    form.AddAttribute(16, "Label", Localizer["Promocode"].Value);
                    form.AddAttribute(17, "FormGroupClass", "col-12");
                    form.AddAttribute(18, "Value", Model.Promocode);
                    // Value together with ValueChanged gives two-way binding: the box shows
                    // Model.Promocode, and each change is written back before the next render.
                    form.AddAttribute(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Promocode = value));
                    // The expression names the bound field, so the EditContext can attach
                    // validation messages to Model.Promocode.
                    form.AddAttribute(20, "ValueExpression", (Expression<Func<string>>)(() => Model.Promocode));
                    form.CloseComponent();

                    form.OpenElement(22, "div");
                    form.AddAttribute(23, "class", "col-md-4 p-0");

                    form.OpenElement(24, "div");
                    form.AddAttribute(25, "class", "form-group p-0 mb-4");
                    form.OpenElement(26, "label");
                    form.AddContent(27, Localizer["Start Date"].Value);
                    form.CloseElement();
                    // With DateTime? an empty box maps to null and a null value renders an empty
                    // box, so a start date is optional here.
                    form.OpenComponent<InputDate<DateTime?>>(29);
                    form.AddAttribute(30, "class", "form-control p-3 rounded-cu date-box");
                    form.AddAttribute(31, "Value", Model.StartDate);
                    form.AddAttribute(32, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => Model.StartDate = value));
                    // InputDate, like every InputBase component, throws if no ValueExpression is
                    // given, so both date inputs need one.
                    form.AddAttribute(33, "ValueExpression", (Expression<Func<DateTime?>>)(() => Model.StartDate));
                    form.CloseComponent();
                    form.CloseElement();

                    form.OpenElement(35, "div");
                    form.AddAttribute(36, "class", "form-group p-0 mb-4");
                    form.OpenElement(37, "label");
                    form.AddContent(38, Localizer["End Date"].Value);
                    form.CloseElement();
                    form.OpenComponent<InputDate<DateTime?>>(40);
                    form.AddAttribute(41, "class", "form-control p-3 rounded-cu date-box");
                    form.AddAttribute(42, "Value", Model.EndDate);
                    form.AddAttribute(43, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => Model.EndDate = value));
                    form.AddAttribute(44, "ValueExpression", (Expression<Func<DateTime?>>)(() => Model.EndDate));
                    form.CloseComponent();
                    form.CloseElement();

                    form.CloseElement();

                    // The generic argument must match the int property, because the ValueChanged
                    // callback and the expression below are typed to it.
                    form.OpenComponent<NumberBox<int>>(46);
                    form.AddAttribute(47, "Label", Localizer["Maximum Allowed"].Value);
                    form.AddAttribute(48, "FormGroupClass", "col-12");
                    form.AddAttribute(49, "Value", Model.MaximumAllowed);
                    form.AddAttribute(50, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Model.MaximumAllowed = value));
                    form.AddAttribute(51, "ValueExpression", (Expression<Func<int>>)(() => Model.MaximumAllowed));
                    form.CloseComponent();

                    form.OpenComponent<NumberBox<decimal>>(53);
                    form.AddAttribute(54, "Label", Localizer["Discount Percentage"].Value);
                    form.AddAttribute(55, "FormGroupClass", "col-12");
                    form.AddAttribute(56, "Value", Model.DiscountPercentage);
                    form.AddAttribute(57, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => Model.DiscountPercentage = value));
                    form.AddAttribute(58, "ValueExpression", (Expression<Func<decimal>>)(() => Model.DiscountPercentage));
                    form.CloseComponent();

                    form.OpenElement(60, "div");
                    form.AddAttribute(61, "class", "form-group p-0 mb-4 col-12");
                    form.OpenElement(62, "div");
                    form.AddAttribute(63, "class", "form-check p-0");
                    form.OpenElement(64, "label");
                    form.AddAttribute(65, "class", "form-check-label");
                    // Unlike the inputs above, this plain checkbox is bound directly and does not
                    // notify the EditContext when it changes.
                    form.OpenElement(66, "input");
                    form.AddAttribute(67, "type", "checkbox");
                    form.AddAttribute(68, "class", "form-check-input");
                    // For a bool, BindConverter gives the bool itself, and a false attribute is left
                    // out, so "checked" is added or left out rather than set to "False".
                    form.AddAttribute(69, "checked", BindConverter.FormatValue(Model.IsActive));
                    // The binder converts the change event's value to bool before the setter
                    // assigns Model.IsActive.
                    form.AddAttribute(70, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.IsActive = value, Model.IsActive));
                    // Tells the renderer that this handler changes "checked", so its stored copy
                    // of the attribute follows the user's click and the next diff does not undo
                    // it.
                    form.SetUpdatesAttributeName("checked");
                    form.CloseElement();
                    form.AddMarkupContent(72, "<span class=\"form-check-sign\">Is Active?</span>");
                    form.CloseElement();
                    form.CloseElement();
                    form.CloseElement();

                    form.CloseElement();

                    form.OpenElement(74, "div");
                    form.AddAttribute(75, "class", "form-group p-0 mt-2 text-center mb-4");
                    form.OpenElement(76, "button");
                    form.AddAttribute(77, "type", "submit");
                    form.AddAttribute(78, "class", "btn btn-secondary  pt-3 pb-3 pl-5 pr-5 rounded  mx-auto");
                    form.AddContent(79, Localizer["Save"].Value);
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
            // Id 0 means a new record; any other value loads that record, and if the fetch returns
            // null, ?? keeps the blank model so the form still renders empty.
            if (Id != 0)
            {
                Model = await RestService.GetAsync<Promocodes>("promocode/get", "id=" + Id, false) ?? Model;
            }            
        }

        private async Task SaveAsync()
        {
            // A null output ends the method here: no message, no navigation, and the entered
            // values stay in the form.
            var output = await RestService.PostAsync<SuccessResponse, Promocodes>("promocode/save", Model, true);
            if (output != null)
            {
                // ResponseMessage is used as a resource key, so it is shown translated when
                // Resource has an entry for it and as the key text otherwise.
                await JS.SuccessMessage(Localizer[output.ResponseMessage], output.ResponseTitle, "");

                // Runs only after the message call completes; promocode-master is the list page's
                // route.
                Nav.NavigateTo("promocode-master");
            }
        }
    }
}
