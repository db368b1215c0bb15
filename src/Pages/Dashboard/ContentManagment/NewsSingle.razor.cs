/*
 * Renders a role-restricted form for adding or editing one News item and saves it through the REST
 * service. Each field writes straight into the Model property, so every edit changes that single
 * object in place. OnInitializedAsync may replace Model with a stored item before the form is
 * used. On a valid submit, SaveAsync first has the captured Image component upload and return a
 * media id, then posts the whole Model to "news/save". When a response arrives, it shows a success
 * message and returns to the list page.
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
    /// /news/{Id:int} matches only integer segments, and the bare /news leaves Id at its default of
    /// 0.
    /// </summary>
    [Authorize(Roles = "News")]
    [Route("/news")]
    [Route("/news/{Id:int}")]
    public class NewsSingle : ComponentBase
    {
        [Inject]
        private IJSRuntime JS { get; set; }
        [Inject] private IStringLocalizer<Resource> Localizer { get; set; }
        [Parameter]
        public int Id { get; set; }
        [Inject] private NavigationManager Nav { get; set; }
        [Inject] private IRestService RestService { get; set; }
        /// <summary>
        /// Starts as an empty News so the form always has a non-null model to bind. EditForm builds
        /// a new EditContext whenever this reference changes, such as when OnInitializedAsync swaps
        /// in the loaded item.
        /// </summary>
        private Galvelin.Shared.Tables.News Model { get; set; } = new Galvelin.Shared.Tables.News();
        /// <summary>
        /// Set by the reference capture in the render tree when the Image component is created.
        /// SaveAsync needs it set, and it is, because the submit button is rendered in the same
        /// form.
        /// </summary>
        private Image ImageRef;

        /// <summary>
        /// The integer in each call is a sequence number that Blazor's diff uses to match frames
        /// between renders. Each must stay a constant literal and ascend in source order within its
        /// builder, so give inserted elements new numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["Add New "]);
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
                // EditForm runs the DataAnnotationsValidator below before this callback, so
                // SaveAsync runs only when the model's annotations pass.
                layout.AddAttribute(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveAsync));
                layout.AddAttribute(12, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                {
                    form.OpenComponent<DataAnnotationsValidator>(13);
                    form.CloseComponent();
                    form.AddMarkupContent(14, "\n");
                    form.OpenElement(15, "div");
                    form.AddAttribute(16, "class", "row pl-3 pr-3");

                    form.OpenComponent<TextBox>(17);
                    form.AddAttribute(18, "Label", Localizer["News Title"]);
                    form.AddAttribute(19, "FormGroupClass", "col-12");
                    form.AddAttribute(20, "ValidationFor", (Expression<Func<string>>)(() => Model.Title));
                    form.AddAttribute(21, "Value", Model.Title);
                    // Value, ValueChanged and ValueExpression are the three parameters @bind-Value
                    // would produce. The lambda stores each edit in Model.Title.
                    form.AddAttribute(22, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Title = value));
                    form.AddAttribute(23, "ValueExpression", (Expression<Func<string>>)(() => Model.Title));
                    form.CloseComponent();
                    form.AddMarkupContent(24, "\n");

                    form.OpenElement(25, "div");
                    form.AddAttribute(26, "class", "col-md-12 p-0");
                    form.OpenElement(27, "div");
                    form.AddAttribute(28, "class", "form-group p-0 mb-4");
                    form.AddMarkupContent(29, "<label>Description</label>\n");
                    form.OpenComponent<CKEditor>(30);
                    form.AddAttribute(31, "Id", "Description");
                    form.AddAttribute(32, "Value", Model.Description);
                    form.AddAttribute(33, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Description = value));
                    form.AddAttribute(34, "ValueExpression", (Expression<Func<string>>)(() => Model.Description));
                    form.CloseComponent();
                    form.CloseElement();
                    form.CloseElement();
                    form.AddMarkupContent(35, "\n");

                    form.OpenElement(36, "div");
                    form.AddAttribute(37, "class", "col-md-4 p-0");
                    form.OpenElement(38, "div");
                    form.AddAttribute(39, "class", "form-group p-0 mb-4");
                    form.OpenElement(40, "label");
                    form.AddContent(41, Localizer["Date"]);
                    form.CloseElement();
                    form.AddMarkupContent(42, "\n");
                    // The nullable type lets Date start empty for a new item and be cleared again,
                    // in which case null is posted.
                    form.OpenComponent<InputDate<DateTime?>>(43);
                    form.AddAttribute(44, "class", "form-control p-3 rounded-cu date-box");
                    form.AddAttribute(45, "Value", Model.Date);
                    form.AddAttribute(46, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => Model.Date = value));
                    form.AddAttribute(47, "ValueExpression", (Expression<Func<DateTime?>>)(() => Model.Date));
                    form.CloseComponent();
                    form.CloseElement();
                    form.CloseElement();
                    form.AddMarkupContent(48, "\n");

                    form.OpenElement(49, "div");
                    form.AddAttribute(50, "class", "form-group p-0 mb-4 col-12");
                    form.OpenElement(51, "div");
                    form.AddAttribute(52, "class", "form-check p-0");
                    form.OpenElement(53, "label");
                    form.AddAttribute(54, "class", "form-check-label");
                    form.OpenElement(55, "input");
                    form.AddAttribute(56, "type", "checkbox");
                    form.AddAttribute(57, "class", "form-check-input");
                    // These three calls reproduce what @bind on a checkbox compiles to.
                    // FormatValue turns the bool into the checked value, and CreateBinder parses
                    // the change back into Model.ReadMore. SetUpdatesAttributeName tells the
                    // renderer the browser has already changed checked, so the next diff does not
                    // undo the click.
                    form.AddAttribute(58, "checked", BindConverter.FormatValue(Model.ReadMore));
                    form.AddAttribute(59, "onchange", EventCallback.Factory.CreateBinder<bool>(this, value => Model.ReadMore = value, Model.ReadMore));
                    form.SetUpdatesAttributeName("checked");
                    form.CloseElement();
                    form.AddMarkupContent(60, "\n");
                    form.AddMarkupContent(61, "<span class=\"form-check-sign\">Is ReadMore ?</span>");
                    form.CloseElement();
                    form.CloseElement();
                    form.CloseElement();
                    form.AddMarkupContent(62, "\n");

                    form.OpenComponent<Image>(63);
                    // Read at render time, so once a stored item loads, the next render passes its
                    // media id to the picker.
                    form.AddAttribute(64, "MediaID", Model.MediaID);
                    form.AddAttribute(65, "FolderName", "service");
                    form.AddAttribute(66, "DivClass", "col-12 p-0");
                    form.AddAttribute(67, "Label", "Upload Image");
                    form.AddComponentReferenceCapture(68, reference => ImageRef = (Image)reference);
                    form.CloseComponent();
                    // Closes the row div opened before the Title box, so the submit button sits
                    // outside the row.
                    form.CloseElement();
                    form.AddMarkupContent(69, "\n");

                    form.OpenElement(70, "div");
                    form.AddAttribute(71, "class", "form-group p-0 mt-2 text-center mb-4");
                    form.OpenElement(72, "button");
                    form.AddAttribute(73, "type", "submit");
                    form.AddAttribute(74, "class", "btn btn-secondary  pt-3 pb-3 pl-5 pr-5 rounded  mx-auto");
                    form.AddContent(75, Localizer["Save"]);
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

        /// <summary>
        /// Id is 0 on the bare /news route, so the model stays a fresh News and the form starts
        /// empty; any other Id loads the stored item.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            if(Id != 0)
            {
                // A null result leaves the empty News in place, so the form still renders and
                // behaves like the add form.
                Model = await RestService.GetAsync<Galvelin.Shared.Tables.News>("news/get", "id=" + Id, false) ?? Model;
            }
        }
        private async Task SaveAsync()
        {
            // The upload has to finish before the post because its returned id becomes the MediaID
            // saved with the item. It replaces any id that came with the loaded News.
            Model.MediaID = await ImageRef.UploadImage();
            var result = await RestService.PostAsync<SuccessResponse, Galvelin.Shared.Tables.News>("news/save", Model, true);
            // With a null result the user stays on the form with their edits intact. Only a
            // response shows the message and navigates to news-master.
            if (result != null)
            {
                await JS.SuccessMessage(Localizer[result.ResponseMessage], result.ResponseTitle);
                Nav.NavigateTo("news-master");
            }
        }
    }
}
