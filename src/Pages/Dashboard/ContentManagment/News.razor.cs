/*
 * Shows news items in a paged, searchable grid under the News role and offers edit and delete on
 * each row. The shared searchModel carries the page index and search text; LoadData posts it to
 * news/get-all, keeps the reply in ViewModel and exposes its rows as Data for the grid.
 * Initialization, the pager, the search box and a successful delete each update searchModel as
 * needed and then reload through LoadData. Edit navigates to news/{id} using the row's ID.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Component;
using Galvelin.Component.Services;
using Galvelin.CommonModel;
using Galvelin.Shared.Resources;
using Galvelin.Shared.Tables;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galvelin.Client.Pages.Dashboard.ContentManagment
{
    [Route("/news-master")]
    [Authorize(Roles = "News")]

    public class News : ComponentBase
    {
        /// <summary>
        /// Null until the first load returns; it then holds the rows of the page currently shown.
        /// </summary>
        List<Galvelin.Shared.Tables.News> Data;
        [Inject]
        private IJSRuntime JS { get; set; }
        [Inject]
        private IStringLocalizer<Resource> Localizer { get; set; }
        [Inject]
        private NavigationManager Nav { get; set; }
        [Inject]
        private IRestService RestService { get; set; }
        /// <summary>
        /// Kept across loads so a page change keeps the search text and a new search starts again
        /// from page 1.
        /// </summary>
        PagedListPostModel searchModel = new PagedListPostModel();
        /// <summary>
        /// An empty initial value lets the pager render before the first reply; a null reply later
        /// keeps the previous value.
        /// </summary>
        PagedList<Galvelin.Shared.Tables.News> ViewModel = new PagedList<Galvelin.Shared.Tables.News>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Shared.PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["News"]);
            builder.AddAttribute(2, "AddPageURL", "news");
            // The search box sends its text to SearchData, which sets searchModel.SearchString and
            // reloads.
            builder.AddAttribute(3, "ShowSearch", true);
            builder.AddAttribute(4, "OnSearch", EventCallback.Factory.Create<string>(this, SearchData));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(childBuilder =>
            {
                // The table type is fully qualified because inside this class the bare name News
                // refers to the page component itself.
                childBuilder.OpenComponent<Grid<Galvelin.Shared.Tables.News>>(5);
                childBuilder.AddAttribute(6, "Class", "m-0");
                childBuilder.AddAttribute(7, "TableClass", "table-striped");
                childBuilder.AddAttribute(8, "Items", Data);
                childBuilder.AddAttribute(9, "GridHeader", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenElement(10, "th");
                    headerBuilder.AddAttribute(11, "scope", "col");
                    headerBuilder.AddAttribute(12, "style", "width: 40%;");
                    headerBuilder.OpenElement(13, "span");
                    headerBuilder.AddContent(14, Localizer["NewsTitle"]);
                    headerBuilder.CloseElement();
                    headerBuilder.CloseElement();
                    headerBuilder.OpenElement(16, "th");
                    headerBuilder.AddAttribute(17, "scope", "col");
                    headerBuilder.AddAttribute(18, "class", "text-right");
                    headerBuilder.OpenElement(19, "span");
                    headerBuilder.AddContent(20, Localizer["Action"]);
                    headerBuilder.CloseElement();
                    headerBuilder.CloseElement();
                }));
                // Each row's ID is captured in its own edit and delete callbacks, so the buttons
                // act on that row.
                childBuilder.AddAttribute(21, "GridRow", (RenderFragment<Galvelin.Shared.Tables.News>)(context => rowBuilder =>
                {
                    rowBuilder.OpenElement(22, "td");
                    rowBuilder.OpenElement(23, "div");
                    rowBuilder.AddAttribute(24, "class", "card-list pt-0 pb-0 pl-3");
                    rowBuilder.OpenElement(25, "div");
                    rowBuilder.AddAttribute(26, "class", "item-list");
                    rowBuilder.OpenElement(27, "div");
                    rowBuilder.AddAttribute(28, "class", "info-user ml-3");
                    rowBuilder.OpenElement(29, "div");
                    rowBuilder.AddAttribute(30, "class", "username");
                    rowBuilder.AddContent(31, context.Title);
                    rowBuilder.CloseElement();
                    rowBuilder.CloseElement();
                    rowBuilder.CloseElement();
                    rowBuilder.CloseElement();
                    rowBuilder.CloseElement();
                    rowBuilder.OpenElement(33, "td");
                    rowBuilder.OpenComponent<GridAction>(34);
                    rowBuilder.AddAttribute(35, "OnEdit", EventCallback.Factory.Create(this, () => OnEdit(context.ID)));
                    rowBuilder.AddAttribute(36, "OnDelete", EventCallback.Factory.Create(this, () => Delete(context.ID)));
                    rowBuilder.CloseComponent();
                    rowBuilder.CloseElement();
                }));
                childBuilder.CloseComponent();
                // Page size, index and count come from the last reply, and the selected index is
                // returned through LoadPageIndex.
                childBuilder.OpenComponent<PaginationLink>(38);
                childBuilder.AddAttribute(39, "PageSize", ViewModel.PageSize);
                childBuilder.AddAttribute(40, "PageIndex", ViewModel.PageIndex);
                childBuilder.AddAttribute(41, "TotalPages", ViewModel.TotalPages);
                childBuilder.AddAttribute(42, "LoadPageIndex", EventCallback.Factory.Create<int>(this, LoadPageIndex));
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await LoadData();
        }
        private async Task LoadPageIndex(int pageIndex)
        {
            // Only the page index changes, so the current search filter still applies to the new
            // page.
            searchModel.PageIndex = pageIndex;
            await LoadData();
        }
        protected async Task LoadData()
        {
            // Falls back to the existing ViewModel when the reply is null, so a failed load leaves
            // the last shown page on screen.
            ViewModel = await RestService.PostAsync<PagedList<Galvelin.Shared.Tables.News>, PagedListPostModel>("news/get-all", searchModel, true) ?? ViewModel;
            Data = ViewModel.Data;
        }
        private void OnEdit(int id)
        {
            Nav.NavigateTo($"news/{id}", false);
        }
        private async Task Delete(int id)
        {
          // Reloads only on a true result, asking for the same page index; a failed delete leaves
          // the grid untouched.
          if (await RestService.DeleteAsync("news/delete", id, true))
            {
                await LoadData();
            }
        }

        /// <summary>
        /// Resetting to page 1 keeps a new filter from requesting a page index past the end of its
        /// results, for example page 4 when the filtered list has one page.
        /// </summary>
        private async Task SearchData(string content)
        {
            searchModel.SearchString = content;
            searchModel.PageIndex = 1;
            await LoadData();
        }
    }
}
