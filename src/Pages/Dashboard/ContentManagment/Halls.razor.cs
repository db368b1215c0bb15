/*
 * Lists halls in a paged, searchable grid with edit and delete actions on each row. Every load
 * goes through LoadData, which posts the shared searchModel to hall/get-all, keeps the returned
 * page in ViewModel and copies its rows into Data. Initialization, page changes, searches and
 * successful deletes each adjust searchModel, or leave it as is, and then call LoadData. As a
 * result the grid and pager show the last reply that was not null. Editing navigates to hall/{id},
 * the HallSingle page, which loads that record.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Component;
using Galvelin.Component.Services;
using Galvelin.Shared.Models;
using Galvelin.Shared.Resources;
using Galvelin.Shared.Tables;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galvelin.CommonModel;

namespace Galvelin.Client.Pages.Dashboard.ContentManagment
{
    [Route("/hall-master")]
    [Authorize(Roles = "Halls")]
    public class Halls : ComponentBase
    {
        /// <summary>
        /// Stays null until the first LoadData returns, so the grid's first render receives null
        /// Items; after that it holds the current page's rows.
        /// </summary>
        List<Hall> Data;
        [Inject]
        private IJSRuntime JS { get; set; }
        [Inject]
        private IStringLocalizer<Resource> Localizer { get; set; }
        [Inject]
        private NavigationManager Nav { get; set; }
        [Inject]
        private IRestService RestService { get; set; }
        /// <summary>
        /// Kept across calls so the current page index and search string travel together; a new
        /// search starts again at the first page.
        /// </summary>
        PagedListPostModel searchModel = new PagedListPostModel();
        /// <summary>
        /// Starts empty so the pager can read its size, index and page count before any data
        /// arrives; each non-null reply replaces it.
        /// </summary>
        PagedList<Hall> ViewModel = new PagedList<Hall>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Shared.PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["Halls"]);
            // Matches HallSingle's route without an id, so adding opens that form with a blank
            // hall.
            builder.AddAttribute(2, "AddPageURL", "hall");
            builder.AddAttribute(3, "ShowSearch", true);
            builder.AddAttribute(4, "OnSearch", EventCallback.Factory.Create<string>(this, SearchData));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<Grid<Hall>>(6);
                childBuilder.AddAttribute(7, "Class", "m-0");
                childBuilder.AddAttribute(8, "TableClass", "table-striped");
                childBuilder.AddAttribute(9, "Items", Data);
                childBuilder.AddAttribute(10, "GridHeader", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenElement(11, "th");
                    headerBuilder.AddAttribute(12, "scope", "col");
                    headerBuilder.AddAttribute(13, "style", "width: 40%;");
                    headerBuilder.OpenElement(14, "span");
                    headerBuilder.AddContent(15, Localizer["Hall Name"]);
                    headerBuilder.CloseElement();
                    headerBuilder.CloseElement();
                    headerBuilder.OpenElement(17, "th");
                    headerBuilder.AddAttribute(18, "scope", "col");
                    headerBuilder.AddAttribute(19, "class", "text-right");
                    headerBuilder.OpenElement(20, "span");
                    headerBuilder.AddContent(21, Localizer["Action"]);
                    headerBuilder.CloseElement();
                    headerBuilder.CloseElement();
                }));
                // context is the Hall for the row being rendered; its HallID is captured in the
                // edit and delete callbacks, so each row's buttons act on that row only.
                childBuilder.AddAttribute(22, "GridRow", (RenderFragment<Hall>)(context => rowBuilder =>
                {
                    rowBuilder.OpenElement(23, "td");
                    rowBuilder.OpenElement(24, "div");
                    rowBuilder.AddAttribute(25, "class", "card-list pt-0 pb-0 pl-3");
                    rowBuilder.OpenElement(26, "div");
                    rowBuilder.AddAttribute(27, "class", "item-list");
                    rowBuilder.OpenElement(28, "div");
                    rowBuilder.AddAttribute(29, "class", "info-user ml-3");
                    rowBuilder.OpenElement(30, "div");
                    rowBuilder.AddAttribute(31, "class", "username");
                    rowBuilder.AddContent(32, context.HallName);
                    rowBuilder.CloseElement();
                    rowBuilder.CloseElement();
                    rowBuilder.CloseElement();
                    rowBuilder.CloseElement();
                    rowBuilder.CloseElement();
                    rowBuilder.OpenElement(34, "td");
                    rowBuilder.OpenComponent<GridAction>(35);
                    rowBuilder.AddAttribute(36, "OnEdit", EventCallback.Factory.Create(this, () => OnEdit(context.HallID)));
                    rowBuilder.AddAttribute(37, "OnDelete", EventCallback.Factory.Create(this, () => Delete(context.HallID)));
                    rowBuilder.CloseComponent();
                    rowBuilder.CloseElement();
                }));
                childBuilder.CloseComponent();
                // The pager reads ViewModel rather than Data and reports the chosen page back
                // through LoadPageIndex.
                childBuilder.OpenComponent<PaginationLink>(39);
                childBuilder.AddAttribute(40, "PageSize", ViewModel.PageSize);
                childBuilder.AddAttribute(41, "PageIndex", ViewModel.PageIndex);
                childBuilder.AddAttribute(42, "TotalPages", ViewModel.TotalPages);
                childBuilder.AddAttribute(43, "LoadPageIndex", EventCallback.Factory.Create<int>(this, LoadPageIndex));
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await LoadData();
        }
        /// <summary>
        /// Leaves SearchString unchanged, so paging stays within the current filtered results.
        /// </summary>
        private async Task LoadPageIndex(int pageIndex)
        {
            searchModel.PageIndex = pageIndex;
            await LoadData();
        }
        protected async Task LoadData()
        {
            // When the reply is null, the previous ViewModel is kept, so the grid and pager keep
            // showing the last page that loaded instead of clearing.
            ViewModel = await RestService.PostAsync<PagedList<Hall>, PagedListPostModel>("hall/get-all", searchModel, true) ?? ViewModel;
            Data = ViewModel.Data;
        }
        private void OnEdit(int id)
        {
            Nav.NavigateTo($"hall/{id}", false);
        }
        private async Task Delete(int id)
        {
          // Reloads only when the delete reports success, and it requests the same page index
          // again rather than returning to the first page.
          if (await RestService.DeleteAsync("hall/delete", id, true))
            {
                await LoadData();
            }
        }
        /// <summary>
        /// Example: on page 3 of an unfiltered list, entering text sets SearchString and resets
        /// PageIndex to 1, because the filtered results may have fewer than three pages.
        /// </summary>
        private async Task SearchData(string content)
        {
            searchModel.SearchString = content;
            searchModel.PageIndex = 1;
            await LoadData();
        }

    }
}
