/*
 * Shows the signed-in customer's bookings as a paged, searchable grid, built directly with
 * RenderTreeBuilder calls. OnInitializedAsync, the search callback from PageLayout and the page
 * callback from PaginationLink all end in LoadData. LoadData posts the shared searchModel to the
 * server and refreshes ViewModel and Data from the reply. searchModel carries both the search text
 * and the page index between calls, so paging keeps the current filter. Each row's eye cell opens
 * the matching view-booking page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using Galvelin.Client.Shared;
using Galvelin.Component;
using Galvelin.Shared.Resources;
using Galvelin.Shared.Models;
using Galvelin.Component.Services;
using Galvelin.CommonModel;

namespace Galvelin.Client.Pages.Dashboard.Customer
{
    [Authorize(Roles = "Customer")]
    [Route("/my-bookings")]
    public class MyBookings : ComponentBase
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
        /// Items handed to the grid, reassigned from ViewModel.Data after each load so the grid
        /// gets the latest list.
        /// </summary>
        private List<MyBooking> Data = new List<MyBooking>();
        /// <summary>
        /// Request state shared by search and paging; SearchString and PageIndex are the only
        /// fields this page changes.
        /// </summary>
        private PagedListPostModel searchModel = new PagedListPostModel();
        /// <summary>
        /// Last page returned by the server; its PageSize, PageIndex and TotalPages drive
        /// PaginationLink.
        /// </summary>
        private PagedList<MyBooking> ViewModel = new PagedList<MyBooking>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // PageLayout gets the search hook and the add link; its ChildContent is the grid with
            // the pager below it.
            builder.OpenComponent<PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["My Bookings"]);
            builder.AddAttribute(2, "AddPageURL", "reservation");
            builder.AddAttribute(3, "ShowSearch", true);
            builder.AddAttribute(4, "OnSearch", EventCallback.Factory.Create<string>(this, SearchData));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderBookingList);
            builder.CloseComponent();
        }

        private void RenderBookingList(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Grid<MyBooking>>(0);
            builder.AddAttribute(1, "Class", "m-0");
            builder.AddAttribute(2, "TableClass", "table-striped");
            builder.AddAttribute(3, "Items", Data);
            builder.AddAttribute(4, "GridHeader", (RenderFragment)RenderGridHeader);
            // Grid calls this once per item; the lambda passes that booking on, so RenderGridRow
            // renders that row's data.
            builder.AddAttribute(5, "GridRow", (RenderFragment<MyBooking>)(booking => rowBuilder => RenderGridRow(rowBuilder, booking)));
            builder.CloseComponent();
            builder.AddMarkupContent(6, "\r\n\t");
            builder.OpenComponent<PaginationLink>(7);
            builder.AddAttribute(8, "PageSize", ViewModel.PageSize);
            builder.AddAttribute(9, "PageIndex", ViewModel.PageIndex);
            builder.AddAttribute(10, "TotalPages", ViewModel.TotalPages);
            builder.AddAttribute(11, "LoadPageIndex", EventCallback.Factory.Create<int>(this, LoadPageIndex));
            builder.CloseComponent();
        }

        private void RenderGridHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "th");
            builder.AddAttribute(1, "scope", "col");
            builder.OpenElement(2, "span");
            builder.AddContent(3, Localizer["Invoice No"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(4, "th");
            builder.AddAttribute(5, "scope", "col");
            builder.AddContent(6, Localizer["Date"]);
            builder.CloseElement();
            // Three header cells to match the three td cells RenderGridRow emits; View is literal
            // markup and does not go through Localizer.
            builder.AddMarkupContent(7, "<th scope=\"col\">View</th>");
        }

        private void RenderGridRow(RenderTreeBuilder builder, MyBooking booking)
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
            builder.AddContent(9, booking.BookingNo);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(10, "td");
            // In a custom format "/" becomes the current culture's date separator, so a de-DE
            // culture shows 05.03.2024 rather than 05/03/2024.
            builder.AddContent(11, booking.Date.ToString("dd/MM/yyyy"));
            builder.CloseElement();

            builder.OpenElement(12, "td");
            // Each row's lambda captures its own booking, so clicking the cell opens that row's
            // BookingID.
            builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnEdit(booking.BookingID)));
            builder.AddMarkupContent(14, "<center><i class=\"fa fa-eye\"></i></center>");
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // Loads the first page with the default searchModel.
            await LoadData();
        }

        private async Task LoadPageIndex(int pageIndex)
        {
            // Only the page changes; SearchString stays, so paging moves through the current
            // filtered results.
            searchModel.PageIndex = pageIndex;
            await LoadData();
        }

        protected async Task LoadData()
        {
            // A failed call returns null, which keeps the bookings already shown.
            ViewModel = await RestService.PostAsync<PagedList<MyBooking>, PagedListPostModel>("customer/get-all-bookings", searchModel, true) ?? ViewModel;
            // Reassigned even when the call failed, so Data always matches ViewModel.
            Data = ViewModel.Data;
        }

        private void OnEdit(int id)
        {
            // Relative path resolved against the app base URI, e.g. id 42 gives view-booking/42,
            // which ViewBooking's int route matches.
            Nav.NavigateTo("view-booking/" + id);
        }

        private async Task SearchData(string content)
        {
            searchModel.SearchString = content;
            // Reset to page 1 because the old page index may be past the last page of the new
            // result set.
            searchModel.PageIndex = 1;
            await LoadData();
        }
    }
}
