/*
 * Shows a paged table of cancelled bookings to users in the Bookings role, and builds the whole
 * page in code with RenderTreeBuilder instead of markup. One shared BookingListPostModel holds the
 * search text, the two date filters and the page index. The search box, the date form, the Show
 * button and the pager each change that model and then call LoadData. LoadData posts the model to
 * the receptionist endpoint and keeps the returned page in ViewModel: its Data feeds the grid and
 * its paging numbers feed PaginationLink. Each row's eye cell opens that booking's detail page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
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
using Microsoft.JSInterop;


namespace Galvelin.Client.Pages.Dashboard.Activity
{
    [Authorize(Roles = "Bookings")]
    [Route("/cancelled-bookings")]
    public class CancelledBookingList : ComponentBase
    {
        [Inject]
        IJSRuntime JS { get; set; }

        [Inject]
        private IStringLocalizer<Resource> Localizer { get; set; }

        [Inject]
        private NavigationManager Nav { get; set; }

        /// <summary>
        /// Rows handed to the grid. This stays null until the first LoadData finishes, and the
        /// first render can happen before that because OnInitializedAsync awaits the request.
        /// </summary>
        List<BookingListViewModel> Data;
        /// <summary>
        /// The same request body is sent on every load, so a filter or page index set earlier stays
        /// in place until something changes it.
        /// </summary>
        BookingListPostModel SearchModel = new();
        /// <summary>
        /// Holds the last page returned by the server. It starts as an empty instance so
        /// PaginationLink can read PageSize, PageIndex and TotalPages before any response arrives.
        /// </summary>
        private PagedList<BookingListViewModel> ViewModel = new();

        [Inject]
        IRestService RestService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["Cancelled Bookings"].Value);
            builder.AddAttribute(2, "ShowSearch", true);
            // Passing this as the receiver makes the component re-render after SearchData
            // completes, which is how new results reach the screen. The other callbacks created
            // with this work the same way.
            builder.AddAttribute(3, "OnSearch", EventCallback.Factory.Create<string>(this, SearchData));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderContent);
            builder.CloseComponent();
        }

        private void RenderContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-lg-12 p-0");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-body p-4");
            builder.OpenComponent<EditForm>(6);
            builder.AddAttribute(7, "Model", SearchModel);
            // Submitting the form reloads with the current filters and does not reset PageIndex.
            builder.AddAttribute(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, LoadData));
            builder.AddAttribute(9, "class", "row m-0");
            // The form's EditContext is ignored, and the lambda just returns RenderSearchFields as
            // the fragment.
            builder.AddAttribute(10, "ChildContent", (RenderFragment<EditContext>)(context => RenderSearchFields));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<Grid<BookingListViewModel>>(11);
            builder.AddAttribute(12, "Class", "m-0");
            builder.AddAttribute(13, "TableClass", "table-striped");
            builder.AddAttribute(14, "Items", Data);
            builder.AddAttribute(15, "GridHeader", (RenderFragment)RenderHeader);
            // Fits RenderRow to the grid's per-item fragment shape, so the grid renders one row
            // per item.
            builder.AddAttribute(16, "GridRow", (RenderFragment<BookingListViewModel>)(item => rowBuilder => RenderRow(rowBuilder, item)));
            builder.CloseComponent();

            builder.OpenComponent<PaginationLink>(17);
            builder.AddAttribute(18, "PageSize", ViewModel.PageSize);
            builder.AddAttribute(19, "PageIndex", ViewModel.PageIndex);
            builder.AddAttribute(20, "TotalPages", ViewModel.TotalPages);
            builder.AddAttribute(21, "LoadPageIndex", EventCallback.Factory.Create<int>(this, LoadPageIndex));
            builder.CloseComponent();
        }

        private void RenderSearchFields(RenderTreeBuilder builder)
        {
            // Each filter writes straight into SearchModel through its setter. Nothing is sent
            // until LoadData runs.
            AddDateFilter(builder, "col-md-3 p-0", "Stay Date", SearchModel.Date,
                value => SearchModel.Date = value, () => SearchModel.Date);
            AddDateFilter(builder, "col-md-3 pl-2", "Booking Date", SearchModel.BookingDate,
                value => SearchModel.BookingDate = value, () => SearchModel.BookingDate);

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "col-md-3  clearfix d-flex align-items-center justify-content-start");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "form-group w-100 p-0 ");
            builder.OpenElement(24, "button");
            builder.AddAttribute(25, "class", "btn btn-secondary w-100 pt-3 pb-3 rounded  mx-auto");
            builder.AddAttribute(26, "type", "button");
            // The Show button calls LoadData directly, so it keeps the current SearchString and
            // PageIndex. Only SearchData goes back to page 1.
            builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadData));
            builder.AddContent(28, Localizer["Show"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders one labelled nullable date input. value is the current field, setValue writes a
        /// change back, and valueExpression names the same field so InputDate can tie it to the
        /// enclosing EditForm.
        /// </summary>
        private void AddDateFilter(RenderTreeBuilder builder, string columnClass, string label, DateTime? value,
            Action<DateTime?> setValue, Expression<Func<DateTime?>> valueExpression)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", columnClass);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "form-group p-0 mb-4");
            builder.OpenElement(4, "label");
            builder.AddContent(5, Localizer[label].Value);
            builder.CloseElement();
            builder.OpenComponent<InputDate<DateTime?>>(6);
            builder.AddAttribute(7, "class", "form-control p-3 text-left rounded-cu date-box");
            builder.AddAttribute(8, "Value", value);
            builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, setValue));
            builder.AddAttribute(10, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderHeader(RenderTreeBuilder builder)
        {
            AddHeaderCell(builder, "Booking No");
            AddHeaderCell(builder, "Booking Date");
            AddHeaderCell(builder, "Checkin");
            AddHeaderCell(builder, "Checkout");
            AddHeaderCell(builder, "Email Address");
            AddHeaderCell(builder, "Phone");
            // The View heading is fixed markup, so unlike the six headings above it is not passed
            // through Localizer.
            builder.AddMarkupContent(10, "<th scope=\"col\">View</th>");
        }

        private void AddHeaderCell(RenderTreeBuilder builder, string title)
        {
            builder.OpenElement(0, "th");
            builder.AddAttribute(1, "scope", "col");
            builder.OpenElement(2, "span");
            builder.AddContent(3, Localizer[title].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Writes seven cells in the header's order: booking number, item.Date, check-in,
        /// check-out, email, phone and the view icon.
        /// </summary>
        private void RenderRow(RenderTreeBuilder builder, BookingListViewModel item)
        {
            builder.OpenElement(0, "td");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "card-list pt-0 pb-0 pl-3");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "item-list");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "info-user ml-3");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "username");
            builder.AddContent(9, item.BookingNo);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(10, "td");
            // The custom format puts the day first, then the month, then a four-digit year, and
            // the slash is replaced by the current culture's date separator.
            builder.AddContent(11, item.Date.ToString("dd/MM/yyyy"));
            builder.CloseElement();

            builder.OpenElement(12, "td");
            builder.AddContent(13, item.CheckIn.ToString("dd/MM/yyyy"));
            builder.CloseElement();

            builder.OpenElement(14, "td");
            builder.AddContent(15, item.CheckOut.ToString("dd/MM/yyyy"));
            builder.CloseElement();

            builder.OpenElement(16, "td");
            builder.AddContent(17, item.EmailAddress);
            builder.CloseElement();

            builder.OpenElement(18, "td");
            builder.AddContent(19, item.Phone);
            builder.CloseElement();

            builder.OpenElement(20, "td");
            // The lambda captures item, so clicking a row's eye cell opens that row's own
            // BookingID.
            builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnEdit(item.BookingID)));
            builder.AddMarkupContent(22, "<center><i class=\"fa fa-eye\"></i></center>");
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            await LoadData();
        }
        private async Task LoadPageIndex(int pageIndex)
        {
            SearchModel.PageIndex = pageIndex;
            await LoadData();
        }

        protected async Task LoadData()
        {
            // If the call yields null, the previous ViewModel is kept, so the grid and pager keep
            // showing the last page instead of clearing.
            ViewModel = await RestService.PostAsync<PagedList<BookingListViewModel>, BookingListPostModel>
                (@"receptionist/get-cancelled-booking-list", SearchModel) ?? ViewModel;

            Data = ViewModel.Data;
        }

        private void OnEdit(int id)
        {
            // The path has no leading slash, so NavigationManager resolves it against the app's
            // base URI.
            Nav.NavigateTo($"booking/{id}");
        }

        /// <summary>
        /// Filters are kept, and a new search starts again from the first page.
        /// </summary>
        private async Task SearchData(string content)
        {
            SearchModel.SearchString = content;
            SearchModel.PageIndex = 1;
            await LoadData();
        }
    }
}
