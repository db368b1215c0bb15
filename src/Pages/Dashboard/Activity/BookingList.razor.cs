/*
 * A Blazor page, open only to the Bookings role, that shows a paged and searchable list of
 * bookings with its render tree built by hand. PageLayout wraps a card holding a search form with
 * two date filters and a Show button, then a Grid of booking rows and a PaginationLink.
 * SearchModel is the one shared filter and paging state. The layout's search box, the form submit,
 * the Show button and the page links all change it and then call LoadData, which posts it and
 * replaces ViewModel and Data. Clicking a row's eye cell navigates to that booking's detail route.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Client.Shared;
using Galvelin.CommonModel;
using Galvelin.Component;
using Galvelin.Component.Services;
using Galvelin.Shared.Models;
using Galvelin.Shared.Resources;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Galvelin.Client.Pages.Dashboard.Activity
{
    [Authorize(Roles = "Bookings")]
    [Route("/bookings")]
    public class BookingList : ComponentBase
    {
        #region Injecting
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IStringLocalizer<Resource> Localizer { get; set; }
        [Inject] private NavigationManager Nav { get; set; }
        [Inject] private IRestService RestService { get; set; }
        #endregion

        #region Param
        #endregion

        #region Variable
        /// <summary>
        /// Rows of the current page, handed to Grid as Items; null until the first LoadData
        /// completes, so the first render can pass null.
        /// </summary>
        private List<BookingListViewModel> Data;
        /// <summary>
        /// Filter and paging state kept across loads, so date filters and the search string survive
        /// paging.
        /// </summary>
        BookingListPostModel SearchModel = new BookingListPostModel();
        /// <summary>
        /// Starts as an empty PagedList so the pagination attributes have values before any
        /// response arrives.
        /// </summary>
        PagedList<BookingListViewModel> ViewModel = new PagedList<BookingListViewModel>();

        #endregion

        #region Render
        /// <summary>
        /// Sequence numbers are fixed literals, unique across this method and all helpers, so
        /// render diffing can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["Bookings"]);
            builder.AddAttribute(2, "ShowSearch", true);
            builder.AddAttribute(3, "OnSearch", EventCallback.Factory.Create<string>(this, SearchData));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderPageContent);
            builder.CloseComponent();
        }

        private void RenderPageContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-lg-12 p-0");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "card");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "card-body p-4");

            builder.OpenComponent<EditForm>(11);
            builder.AddAttribute(12, "Model", SearchModel);
            // The EditContext argument is dropped; submitting runs the same LoadData as every
            // other trigger.
            builder.AddAttribute(13, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, LoadData));
            builder.AddAttribute(14, "class", "row m-0");
            // The form context is ignored; each render returns the RenderSearchFields method as
            // the fragment.
            builder.AddAttribute(15, "ChildContent", (RenderFragment<EditContext>)(context => RenderSearchFields));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Grid numbering starts at 52, above the search fields' range of 16 to 50.
            builder.OpenComponent<Grid<BookingListViewModel>>(52);
            builder.AddAttribute(53, "class", "m-0");
            builder.AddAttribute(54, "TableClass", "table-striped");
            builder.AddAttribute(55, "Items", Data);
            builder.AddAttribute(56, "GridHeader", (RenderFragment)RenderGridHeader);
            // Each item is captured in its own fragment, so RenderGridRow gets the matching row.
            builder.AddAttribute(88, "GridRow", (RenderFragment<BookingListViewModel>)(row => rowBuilder => RenderGridRow(rowBuilder, row)));
            builder.CloseComponent();

            builder.OpenComponent<PaginationLink>(119);
            // Paging values come from the last response, or from the empty initial PagedList
            // before one arrives.
            builder.AddAttribute(120, "PageSize", ViewModel.PageSize);
            builder.AddAttribute(121, "PageIndex", ViewModel.PageIndex);
            builder.AddAttribute(122, "TotalPages", ViewModel.TotalPages);
            builder.AddAttribute(123, "LoadPageIndex", EventCallback.Factory.Create<int>(this, LoadPageIndex));
            builder.CloseComponent();
        }

        private void RenderSearchFields(RenderTreeBuilder builder)
        {
            // Changing a date only updates SearchModel; nothing reloads until the form is
            // submitted or Show is clicked.
            AddDateField(builder, 16, "col-md-3 p-0", "Stay Date", SearchModel.Date,
                value => SearchModel.Date = value, () => SearchModel.Date);
            AddDateField(builder, 29, "col-md-3 pl-2", "Booking Date", SearchModel.BookingDate,
                value => SearchModel.BookingDate = value, () => SearchModel.BookingDate);

            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "col-md-3  clearfix d-flex align-items-center justify-content-start");
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "form-group w-100 p-0 ");
            builder.OpenElement(46, "button");
            builder.AddAttribute(47, "class", "btn btn-secondary w-100 pt-3 pb-3 rounded  mx-auto");
            builder.AddAttribute(48, "type", "button");
            // As a type button it does not submit the form, so it calls LoadData directly without
            // going through OnValidSubmit.
            builder.AddAttribute(49, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadData));
            builder.AddContent(50, Localizer["Show"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Uses offsets 0 to 11 from sequence, with 6 unused, so callers space their starts at
        /// least 12 apart: 16 and 29.
        /// </summary>
        private void AddDateField(RenderTreeBuilder builder, int sequence, string columnClass, string label,
            DateTime? value, Action<DateTime?> setValue, Expression<Func<DateTime?>> valueExpression)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", columnClass);
            builder.OpenElement(sequence + 2, "div");
            builder.AddAttribute(sequence + 3, "class", "form-group p-0 mb-4");
            builder.OpenElement(sequence + 4, "label");
            builder.AddContent(sequence + 5, Localizer[label]);
            builder.CloseElement();
            builder.OpenComponent<InputDate<DateTime?>>(sequence + 7);
            builder.AddAttribute(sequence + 8, "class", "form-control p-3 text-left rounded-cu date-box");
            // Value and ValueChanged are wired by hand in place of bind, so the field shows
            // SearchModel's current value on each render.
            builder.AddAttribute(sequence + 9, "Value", value);
            builder.AddAttribute(sequence + 10, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, setValue));
            // InputDate needs ValueExpression to identify its field in the EditForm's EditContext,
            // and throws without it.
            builder.AddAttribute(sequence + 11, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderGridHeader(RenderTreeBuilder builder)
        {
            // Starts step by 5 because AddHeaderCell uses offsets 0 to 3, leaving 87 for the View
            // cell.
            AddHeaderCell(builder, 57, "Booking No");
            AddHeaderCell(builder, 62, "Booking Date");
            AddHeaderCell(builder, 67, "Checkin");
            AddHeaderCell(builder, 72, "Checkout");
            AddHeaderCell(builder, 77, "Email Address");
            AddHeaderCell(builder, 82, "Phone");
            // Raw markup, so this header is not passed through Localizer.
            builder.AddMarkupContent(87, "<th scope=\"col\">View</th>");
        }

        private void AddHeaderCell(RenderTreeBuilder builder, int sequence, string label)
        {
            builder.OpenElement(sequence, "th");
            builder.AddAttribute(sequence + 1, "scope", "col");
            builder.OpenElement(sequence + 2, "span");
            builder.AddContent(sequence + 3, Localizer[label]);
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderGridRow(RenderTreeBuilder builder, BookingListViewModel row)
        {
            builder.OpenElement(89, "td");
            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "card-list pt-0 pb-0 pl-3");
            builder.OpenElement(92, "div");
            builder.AddAttribute(93, "class", "item-list");
            builder.OpenElement(94, "div");
            builder.AddAttribute(95, "class", "info-user ml-3");
            builder.OpenElement(96, "div");
            builder.AddAttribute(97, "class", "username");
            builder.AddContent(98, row.BookingNo);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // In the format string the slash is the current culture's date separator, so the
            // output can differ from dd/MM/yyyy with slashes.
            AddTextCell(builder, 100, row.Date.ToString("dd/MM/yyyy"));
            AddTextCell(builder, 103, row.CheckIn.ToString("dd/MM/yyyy"));
            AddTextCell(builder, 106, row.CheckOut.ToString("dd/MM/yyyy"));
            AddTextCell(builder, 109, row.EmailAddress);
            AddTextCell(builder, 112, row.Phone);

            builder.OpenElement(115, "td");
            // The lambda captures this row, so each eye cell navigates to its own BookingID.
            builder.AddAttribute(116, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnEdit(row.BookingID)));
            builder.AddMarkupContent(117, "<center><i class=\"fa fa-eye\"></i></center>");
            builder.CloseElement();
        }

        private static void AddTextCell(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenElement(sequence, "td");
            builder.AddContent(sequence + 1, text);
            builder.CloseElement();
        }
        #endregion

        #region Method
        protected override async Task OnInitializedAsync()
        {
            // The first load uses the default SearchModel.
            await LoadData();
        }
        private async Task LoadPageIndex(int pageIndex)
        {
            // Only the page changes; the dates and search string from earlier searches still
            // apply.
            SearchModel.PageIndex = pageIndex;
            await LoadData();
        }

        protected async Task LoadData()
        {
            // If the service returns null, the previous ViewModel is kept, so the grid and
            // pagination keep showing the last page.
            ViewModel = await RestService.PostAsync<PagedList<BookingListViewModel>, BookingListPostModel>
                 ("receptionist/get-booking-list", SearchModel, true) ?? ViewModel;
            // Data points at the response's list, which the next render passes to Grid.
            Data = ViewModel.Data;
        }

        private void OnEdit(int id)
        {
            // The relative path resolves against the app's base URI; id 42 goes to booking/42
            // under that base.
            Nav.NavigateTo($"booking/{id}");
        }

        private async Task SearchData(string content)
        {
            SearchModel.SearchString = content;
            // A new search string resets paging to the first page, since the old index may be past
            // the end of the new results.
            SearchModel.PageIndex = 1;

            await LoadData();
        }



        #endregion
    }
}
