/*
 * A Blazor page for creating or editing a room, with its markup built by hand in BuildRenderTree
 * rather than from a template. OnInitializedAsync loads the room when the route supplies a
 * non-zero Id, then the bed, tax and meal lookups and the facility list, all through RestService.
 * The form's inputs write straight into Model.Room. The price grid edits the RoomPrice objects in
 * Model.Prices in place, while its footer row fills NewPrice, which AddPrice validates and
 * appends. A valid submit runs SaveAsync, which uploads the picture through the captured Image
 * component, posts the whole model, shows the server's message and leaves for the room list.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using Galvelin.Shared.Models;
using Galvelin.Shared.Resources;
using Galvelin.Shared.Tables;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text.Json;
using System.Threading.Tasks;
using Galvelin.Component.Services;
using Galvelin.Component.Helpers;
using Galvelin.CommonModel;
using Galvelin.Client.Shared;
using Microsoft.AspNetCore.Components.Forms;
using Galvelin.Component;
using System.ComponentModel.DataAnnotations;

namespace Galvelin.Client.Pages.Dashboard.Settings
{
    /// <summary>
    /// Only users in the "Rooms" role reach this page. The bare /room route leaves Id at 0, which
    /// means a new room, and /room/{Id} loads an existing one.
    /// </summary>
    [Authorize(Roles = "Rooms")]
    [Route("/room")]
    [Route("/room/{Id:int}")]
    public class RoomSingle : ComponentBase
    {
        [Inject]
        private IJSRuntime JS { get; set; }

        [Inject]
        private IStringLocalizer<Resource> Localizer { get; set; }

        [Inject]
        private NavigationManager Nav { get; set; }

        [Inject]
        private IRestService RestService { get; set; }


        /// <summary>
        /// The initializer gives the first render something to bind to, since that render can
        /// happen while OnInitializedAsync is still awaiting. It is also what remains when room/get
        /// returns null.
        /// </summary>
        private RoomModel Model { get; set; } = new RoomModel();

        /// <summary>
        /// Filled from the {Id:int} route segment; 0 when the page is opened at /room.
        /// </summary>
        [Parameter]
        public int Id { get; set; }

        /// <summary>
        /// Set by the component reference capture during rendering, so it is only available after
        /// the form has rendered once. SaveAsync depends on it to upload the picture.
        /// </summary>
        private Image ImageRef;

        /// <summary>
        /// Each literal sequence number marks a fixed position in this code for the renderer's
        /// diffing. When inserting calls, keep the numbers literal and increasing in source order
        /// within each fragment, and never compute them.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["Add New Room"]);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(page =>
            {
                page.OpenElement(3, "div");
                page.AddAttribute(4, "class", "col-lg-12 p-0");
                page.OpenElement(5, "div");
                page.AddAttribute(6, "class", "card");
                page.OpenElement(7, "div");
                page.AddAttribute(8, "class", "card-body mt-5");
                page.OpenComponent<EditForm>(9);
                page.AddAttribute(10, "Model", Model);
                // OnValidSubmit fires only after the EditContext validation passes. The factory
                // accepts SaveAsync as a parameterless Task-returning method, so the EditContext
                // argument is dropped.
                page.AddAttribute(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveAsync));
                // The EditContext parameter is not used inside this fragment; the inputs reach the
                // same context through the cascading value EditForm provides.
                page.AddAttribute(12, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                {
                    // Attaches data-annotation validation to the EditForm's context, so the
                    // attributes on Model decide whether OnValidSubmit runs.
                    form.OpenComponent<DataAnnotationsValidator>(13);
                    form.CloseComponent();

                    form.OpenElement(15, "div");
                    form.AddAttribute(16, "class", "row pl-3 pr-3");

                    form.OpenElement(17, "div");
                    form.AddAttribute(18, "class", "col-3");
                    form.OpenComponent<Image>(19);
                    // The stored MediaID is handed to Image when rendering. SaveAsync later
                    // overwrites Model.Room.MediaID with whatever UploadImage returns.
                    form.AddAttribute(20, "MediaID", Model.Room.MediaID);
                    form.AddAttribute(21, "FolderName", "room");
                    form.AddAttribute(22, "DivClass", "col-12 p-0");
                    // Captures the rendered Image instance into ImageRef so SaveAsync can call
                    // UploadImage on it.
                    form.AddComponentReferenceCapture(23, value => ImageRef = (Image)value);
                    form.CloseComponent();
                    form.CloseElement();

                    form.OpenElement(25, "div");
                    form.AddAttribute(26, "class", "col-9");
                    form.OpenElement(27, "div");
                    form.AddAttribute(28, "class", "row");

                    form.OpenComponent<TextBox>(29);
                    form.AddAttribute(30, "Label", Localizer["Room Type Name"]);
                    form.AddAttribute(31, "FormGroupClass", "col-12");
                    // ValidationFor and ValueExpression both point at Model.Room.RoomName.
                    // ValueExpression is how the input identifies its field to the EditContext for
                    // validation state, and ValueChanged writes the typed text back into the
                    // model.
                    form.AddAttribute(32, "ValidationFor", (Expression<Func<string>>)(() => Model.Room.RoomName));
                    form.AddAttribute(33, "Value", Model.Room.RoomName);
                    form.AddAttribute(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Room.RoomName = value));
                    form.AddAttribute(35, "ValueExpression", (Expression<Func<string>>)(() => Model.Room.RoomName));
                    form.CloseComponent();

                    form.OpenComponent<NumberBox<int>>(37);
                    form.AddAttribute(38, "Label", Localizer["Total Rooms"]);
                    form.AddAttribute(39, "FormGroupClass", "col-3");
                    form.AddAttribute(40, "ValidationFor", (Expression<Func<int>>)(() => Model.Room.Availability));
                    // Min is passed as a string rather than an int; the same "0" is repeated for
                    // Adults and Children below.
                    form.AddAttribute(41, "Min", "0");
                    form.AddAttribute(42, "Value", Model.Room.Availability);
                    form.AddAttribute(43, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Model.Room.Availability = value));
                    form.AddAttribute(44, "ValueExpression", (Expression<Func<int>>)(() => Model.Room.Availability));
                    form.CloseComponent();

                    form.OpenComponent<IDnValuePairSelectBox<int>>(46);
                    form.AddAttribute(47, "Label", Localizer["Bed Type"]);
                    form.AddAttribute(48, "FormGroupClass", "col-3 pl-2");
                    form.AddAttribute(49, "ValidationFor", (Expression<Func<int>>)(() => Model.Room.BedTypeID));
                    // BedTypes is read on every render. Once OnInitializedAsync assigns the loaded
                    // list, the next render passes the new list to the select box.
                    form.AddAttribute(50, "Source", BedTypes);
                    form.AddAttribute(51, "Value", Model.Room.BedTypeID);
                    form.AddAttribute(52, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Model.Room.BedTypeID = value));
                    form.AddAttribute(53, "ValueExpression", (Expression<Func<int>>)(() => Model.Room.BedTypeID));
                    form.CloseComponent();

                    form.OpenComponent<NumberBox<int>>(55);
                    form.AddAttribute(56, "Label", Localizer["Adults"]);
                    form.AddAttribute(57, "FormGroupClass", "col-3 pl-2");
                    form.AddAttribute(58, "ValidationFor", (Expression<Func<int>>)(() => Model.Room.Adults));
                    form.AddAttribute(59, "Min", "0");
                    form.AddAttribute(60, "Value", Model.Room.Adults);
                    form.AddAttribute(61, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Model.Room.Adults = value));
                    form.AddAttribute(62, "ValueExpression", (Expression<Func<int>>)(() => Model.Room.Adults));
                    form.CloseComponent();

                    form.OpenComponent<NumberBox<int>>(64);
                    form.AddAttribute(65, "Label", Localizer["Childs"]);
                    form.AddAttribute(66, "FormGroupClass", "col-3 pl-2");
                    form.AddAttribute(67, "ValidationFor", (Expression<Func<int>>)(() => Model.Room.Children));
                    form.AddAttribute(68, "Min", "0");
                    form.AddAttribute(69, "Value", Model.Room.Children);
                    form.AddAttribute(70, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Model.Room.Children = value));
                    form.AddAttribute(71, "ValueExpression", (Expression<Func<int>>)(() => Model.Room.Children));
                    form.CloseComponent();

                    form.CloseElement();
                    form.CloseElement();

                    form.OpenElement(73, "div");
                    form.AddAttribute(74, "class", "col-12 mt-3");
                    form.OpenComponent<RoomFacility>(75);
                    // Model.Factilities is assigned last in OnInitializedAsync, so the facility
                    // list that room/get returned for an existing room is replaced by the
                    // room/get-room-facility result.
                    form.AddAttribute(76, "RoomFacilities", Model.Factilities);
                    form.CloseComponent();
                    form.CloseElement();

                    form.OpenElement(78, "div");
                    form.AddAttribute(79, "class", "col-md-12");
                    form.OpenElement(80, "div");
                    form.AddAttribute(81, "class", "form-group p-0 mb-4");
                    form.AddMarkupContent(82, "<label>Description</label>");
                    form.OpenComponent<CKEditor>(83);
                    form.AddAttribute(84, "Id", "Description");
                    form.AddAttribute(85, "Value", Model.Room.Description);
                    form.AddAttribute(86, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Room.Description = value));
                    form.AddAttribute(87, "ValueExpression", (Expression<Func<string>>)(() => Model.Room.Description));
                    form.CloseComponent();
                    form.CloseElement();
                    form.CloseElement();

                    form.OpenElement(89, "div");
                    form.AddAttribute(90, "class", "col-12 mt-3");
                    // Items is Model.Prices itself. GridRow renders one editable row per existing
                    // price, and Footer renders an entry row bound to NewPrice.
                    form.OpenComponent<Grid<RoomPrice>>(91);
                    form.AddAttribute(92, "Class", "m-0");
                    form.AddAttribute(93, "TableClass", "table-striped");
                    form.AddAttribute(94, "Items", Model.Prices);
                    form.AddAttribute(95, "GridHeader", (RenderFragment)(header =>
                    {
                        header.OpenElement(96, "th");
                        header.AddAttribute(97, "scope", "col");
                        header.AddContent(98, Localizer["Meal Type"]);
                        header.CloseElement();
                        header.OpenElement(100, "th");
                        header.AddAttribute(101, "scope", "col");
                        header.AddContent(102, Localizer["Price"]);
                        header.CloseElement();
                        header.OpenElement(104, "th");
                        header.AddAttribute(105, "scope", "col");
                        header.AddContent(106, Localizer["Tax category"]);
                        header.CloseElement();
                        header.OpenElement(108, "th");
                        header.AddAttribute(109, "scope", "col");
                        header.AddContent(110, Localizer["Inc Tax"]);
                        header.CloseElement();
                        header.AddMarkupContent(111, "<th style=\"width: 50px\"></th>");
                    }));
                    // Each control in a row writes into that row's own RoomPrice object, so edits
                    // change the entries of Model.Prices directly and are posted on save without
                    // any copying step.
                    form.AddAttribute(112, "GridRow", (RenderFragment<RoomPrice>)(row => cells =>
                    {
                        cells.OpenElement(113, "td");
                        cells.OpenComponent<GridIDnValuePairSelectBox<int?>>(114);
                        cells.AddAttribute(115, "Source", MealTypes);
                        cells.AddAttribute(116, "Value", row.MealTypeID);
                        cells.AddAttribute(117, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => row.MealTypeID = value));
                        cells.AddAttribute(118, "ValueExpression", (Expression<Func<int?>>)(() => row.MealTypeID));
                        cells.CloseComponent();
                        cells.CloseElement();

                        cells.OpenElement(120, "td");
                        cells.OpenComponent<InputNumber<decimal?>>(121);
                        cells.AddAttribute(122, "class", "form-control");
                        cells.AddAttribute(123, "placeholder", Localizer["Price"]);
                        cells.AddAttribute(124, "Value", row.Price);
                        cells.AddAttribute(125, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => row.Price = value));
                        cells.AddAttribute(126, "ValueExpression", (Expression<Func<decimal?>>)(() => row.Price));
                        cells.CloseComponent();
                        cells.CloseElement();

                        cells.OpenElement(128, "td");
                        cells.OpenComponent<GridIDnValuePairSelectBox<int?>>(129);
                        cells.AddAttribute(130, "Source", TaxCategories);
                        cells.AddAttribute(131, "Value", row.TaxCategoryID);
                        cells.AddAttribute(132, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => row.TaxCategoryID = value));
                        cells.AddAttribute(133, "ValueExpression", (Expression<Func<int?>>)(() => row.TaxCategoryID));
                        cells.CloseComponent();
                        cells.CloseElement();

                        cells.OpenElement(135, "td");
                        cells.OpenElement(136, "input");
                        cells.AddAttribute(137, "type", "checkbox");
                        // Binds a plain checkbox by hand. FormatValue turns the bool into the
                        // checked attribute, and CreateBinder parses the onchange value back into
                        // row.IncTax. SetUpdatesAttributeName tells the renderer that the browser
                        // itself changes "checked", so diffing compares against the live state.
                        cells.AddAttribute(138, "checked", BindConverter.FormatValue(row.IncTax));
                        cells.AddAttribute(139, "onchange", EventCallback.Factory.CreateBinder(this, value => row.IncTax = value, row.IncTax));
                        cells.SetUpdatesAttributeName("checked");
                        cells.CloseElement();
                        cells.CloseElement();

                        cells.OpenElement(141, "td");
                        cells.OpenElement(142, "i");
                        cells.AddAttribute(143, "class", "fas fa-times remove-item");
                        // The lambda captures this row's RoomPrice, so each remove icon passes its
                        // own item to RemovePrice.
                        cells.AddAttribute(144, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemovePrice(row)));
                        cells.CloseElement();
                        cells.CloseElement();
                    }));
                    form.AddAttribute(145, "Footer", (RenderFragment)(footer =>
                    {
                        footer.OpenElement(146, "td");
                        footer.OpenComponent<GridIDnValuePairSelectBox<int?>>(147);
                        footer.AddAttribute(148, "Source", MealTypes);
                        footer.AddAttribute(149, "ValidationFor", (Expression<Func<int?>>)(() => NewPrice.MealTypeID));
                        footer.AddAttribute(150, "Value", NewPrice.MealTypeID);
                        footer.AddAttribute(151, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => NewPrice.MealTypeID = value));
                        footer.AddAttribute(152, "ValueExpression", (Expression<Func<int?>>)(() => NewPrice.MealTypeID));
                        footer.CloseComponent();
                        footer.CloseElement();

                        footer.OpenElement(154, "td");
                        footer.OpenComponent<InputNumber<decimal?>>(155);
                        footer.AddAttribute(156, "class", "form-control");
                        footer.AddAttribute(157, "placeholder", Localizer["Price"]);
                        footer.AddAttribute(158, "ValidationFor", "()=>NewPrice.Price");
                        footer.AddAttribute(159, "Value", NewPrice.Price);
                        footer.AddAttribute(160, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => NewPrice.Price = value));
                        footer.AddAttribute(161, "ValueExpression", (Expression<Func<decimal?>>)(() => NewPrice.Price));
                        footer.CloseComponent();
                        footer.CloseElement();

                        footer.OpenElement(163, "td");
                        footer.OpenComponent<GridIDnValuePairSelectBox<int?>>(164);
                        footer.AddAttribute(165, "Source", TaxCategories);
                        footer.AddAttribute(166, "Value", NewPrice.TaxCategoryID);
                        footer.AddAttribute(167, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => NewPrice.TaxCategoryID = value));
                        footer.AddAttribute(168, "ValueExpression", (Expression<Func<int?>>)(() => NewPrice.TaxCategoryID));
                        footer.CloseComponent();
                        footer.CloseElement();

                        footer.OpenElement(170, "td");
                        footer.OpenElement(171, "input");
                        footer.AddAttribute(172, "type", "checkbox");
                        footer.AddAttribute(173, "checked", BindConverter.FormatValue(NewPrice.IncTax));
                        footer.AddAttribute(174, "onchange", EventCallback.Factory.CreateBinder(this, value => NewPrice.IncTax = value, NewPrice.IncTax));
                        footer.SetUpdatesAttributeName("checked");
                        footer.CloseElement();
                        footer.CloseElement();

                        footer.OpenElement(176, "td");
                        footer.AddAttribute(177, "style", "width:50px");
                        footer.OpenElement(178, "i");
                        footer.AddAttribute(179, "class", "fas fa-plus");
                        // AddPrice takes no arguments; the MouseEventArgs from the click is
                        // discarded.
                        footer.AddAttribute(180, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddPrice));
                        footer.CloseElement();
                        footer.CloseElement();
                    }));
                    form.CloseComponent();
                    form.CloseElement();

                    form.OpenElement(182, "div");
                    form.AddAttribute(183, "class", "form-group p-0 mt-2 text-center mb-4  pl-3");
                    form.OpenElement(184, "button");
                    form.AddAttribute(185, "type", "submit");
                    form.AddAttribute(186, "class", "btn btn-secondary  pt-3 pb-3 pl-5 pr-5 rounded  mx-auto");
                    form.AddContent(187, Localizer["Save"]);
                    form.CloseElement();
                    form.CloseElement();

                    form.CloseElement();
                }));
                page.CloseComponent();
                page.CloseElement();
                page.CloseElement();
                page.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The room is fetched first, then the three lookups and the facilities are awaited one
        /// after another. For example, /room/5 requests room/get with "id=5" and facilities with
        /// "roomid=5", while /room skips room/get and requests facilities with "roomid=0".
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            if (Id != 0)
            {
                // When the service returns null, the `?? Model` fallback keeps the blank RoomModel
                // instead of leaving Model null for the render.
                Model = await RestService.GetAsync<RoomModel>("room/get", $"id={Id}") ?? Model;
            }
            BedTypes = await RestService.GetAsync<List<IdnValuePair>>("room/get-bed-types", "");
            TaxCategories = await RestService.GetAsync<List<IdnValuePair>>("room/get-tax-categories", "");
            MealTypes = await RestService.GetAsync<List<IdnValuePair>>("room/get-meal-types", "");
            Model.Factilities = await RestService.GetAsync<List<RoomFacilityModel>>("room/get-room-facility", $"roomid={Id}");
        }

        /// <summary>
        /// The image is uploaded before the post so that the MediaID sent with the model is the
        /// upload result. ImageRef is only set once the form has rendered, which is always the case
        /// when a submit arrives. A null output leaves the user on the page with nothing shown from
        /// this method.
        /// </summary>
        private async Task SaveAsync()
        {
            Model.Room.MediaID = await ImageRef.UploadImage();
            var output = await RestService.PostAsync<SuccessResponse, RoomModel>("room/save", Model);

            if (output != null)
            {
                // The server's ResponseMessage is used as the resource key. IStringLocalizer
                // returns the key text itself when no resource matches, so an untranslated message
                // still appears.
                await JS.SuccessMessage(Localizer[output.ResponseMessage], output.ResponseTitle);
                // "room-master" is a relative URI, so NavigationManager resolves it against the
                // app's base URI.
                Nav.NavigateTo("room-master");
            }
        }

        /// <summary>
        /// The three lookup lists start empty so the select boxes get a non-null Source on the
        /// render that happens before loading finishes.
        /// </summary>
        private List<IdnValuePair> BedTypes = new List<IdnValuePair>();

        private List<IdnValuePair> MealTypes = new List<IdnValuePair>();

        private List<IdnValuePair> TaxCategories = new List<IdnValuePair>();

        /// <summary>
        /// Holds the values typed into the footer row. After a successful add, this instance moves
        /// into Model.Prices and a fresh RoomPrice takes its place, so the footer and the new grid
        /// row never share one object.
        /// </summary>
        private RoomPrice NewPrice = new RoomPrice();


        /// <summary>
        /// Asks for confirmation through JS interop before removing anything; if the user cancels,
        /// the list stays unchanged.
        /// </summary>
        private async Task RemovePrice(RoomPrice item)
        {
            bool confirmBox = await JS.Confirm("Confirm", "Are you sure do you want to delete?");

            if (confirmBox)
            {
                // List.Remove deletes the first element equal to item and does nothing if no
                // element matches.
                Model.Prices.Remove(item);
            }
        }


        private async Task AddPrice()
        {
            // Validation here runs directly against NewPrice, separate from the EditForm's
            // context, so a bad footer row neither blocks nor triggers form submission.
            if (await ValidateRow(NewPrice))
            {
                Model.Prices.Add(NewPrice);

                NewPrice = new RoomPrice();
            }
        }

        /// <summary>
        /// Builds a ValidationContext for the object and runs the static Validator on it. With the
        /// three-argument overload, validateAllProperties is false, so among property attributes
        /// only [Required] is evaluated; range or length attributes are not checked here.
        /// </summary>
        public async Task<bool> ValidateRow<T>(T model)
        {
            var context = new ValidationContext(model);

            var results = new List<ValidationResult>();

            if (!Validator.TryValidateObject(model, context, results))
            {
                // handle error
                string errMessage = "";
                // The messages are joined with no separator. For example, "Meal type is required."
                // followed by "Price is required." become "Meal type is required.Price is
                // required."
                foreach (var item in results)
                {
                    errMessage += item.ErrorMessage;
                }
                // The joined text is shown through JS before false is returned. AddPrice then
                // leaves NewPrice untouched, so the entered values stay in the footer for
                // correction.
                await JS.ErrorMessage(errMessage);

                return false;
            }

            return true;
        }

    }
}
