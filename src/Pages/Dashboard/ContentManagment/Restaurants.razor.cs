/*
 * Paged, searchable list of restaurants. searchModel holds the current page index and search
 * string and is the only input to LoadData, which posts it, keeps the returned page in ViewModel
 * and its rows in Data. Paging, searching and deleting each adjust or reuse searchModel and then
 * call LoadData. Edit navigates to the restaurant/{id} route of the single restaurant page, and
 * the layout's add link points to the same page without an Id.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Galvelin.CommonModel;
using Galvelin.Component.Services;
using Galvelin.Shared.Resources;
using Galvelin.Shared.Tables;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Authorization;
using Galvelin.Client.Shared;
using Galvelin.Component;

namespace Galvelin.Client.Pages.Dashboard.ContentManagment
{

    [Authorize(Roles = "Restaurants")]
    [Route("/restaurant-master")]
    public class Restaurants : ComponentBase
    {
        [Inject] IJSRuntime JS { get; set; }
        [Inject] IStringLocalizer<Resource> Localizer { get; set; }
        [Inject] NavigationManager Nav { get; set; }
        [Inject] IRestService RestService { get; set; }

        /// <summary>
        /// Request state shared across calls. LoadPageIndex changes only PageIndex, while
        /// SearchData sets SearchString and resets PageIndex, so a search filter persists while
        /// paging.
        /// </summary>
        PagedListSearchPostModel searchModel = new PagedListSearchPostModel();
        /// <summary>
        /// Null until the first LoadData completes. The grid is given whatever this holds at render
        /// time.
        /// </summary>
        List<Restaurant> Data;
        /// <summary>
        /// Starts as an empty page so the pager has values to render before the first response
        /// arrives.
        /// </summary>
        PagedList<Restaurant> ViewModel = new PagedList<Restaurant>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["Restaurants"].Value);
            builder.AddAttribute(2, "AddPageURL", "restaurant");
            builder.AddAttribute(3, "ShowSearch", true);
            builder.AddAttribute(4, "OnSearch", EventCallback.Factory.Create<string>(this, SearchData));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderPageContent);
            builder.CloseComponent();
        }

        private void RenderPageContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Grid<Restaurant>>(5);
            builder.AddAttribute(6, "Class", "m-0");
            builder.AddAttribute(7, "TableClass", "table-striped");
            builder.AddAttribute(8, "Items", Data);
            builder.AddAttribute(9, "GridHeader", (RenderFragment)RenderGridHeader);
            // Each row gets its own fragment closing over item, so the edit and delete callbacks
            // built in RenderGridRow carry that row's RestaurantID.
            builder.AddAttribute(21, "GridRow", (RenderFragment<Restaurant>)(item => rowBuilder => RenderGridRow(rowBuilder, item)));
            builder.CloseComponent();

            builder.OpenComponent<PaginationLink>(38);
            builder.AddAttribute(39, "PageSize", ViewModel.PageSize);
            builder.AddAttribute(40, "PageIndex", ViewModel.PageIndex);
            builder.AddAttribute(41, "TotalPages", ViewModel.TotalPages);
            builder.AddAttribute(42, "LoadPageIndex", EventCallback.Factory.Create<int>(this, LoadPageIndex));
            builder.CloseComponent();
        }

        private void RenderGridHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(10, "th");
            builder.AddAttribute(11, "scope", "col");
            builder.AddAttribute(12, "style", "width: 40%;");
            builder.OpenElement(13, "span");
            builder.AddContent(14, Localizer["Restaurant Name"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(16, "th");
            builder.AddAttribute(17, "scope", "col");
            builder.AddAttribute(18, "class", "text-right");
            builder.OpenElement(19, "span");
            builder.AddContent(20, Localizer["Action"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderGridRow(RenderTreeBuilder builder, Restaurant item)
        {
            builder.OpenElement(22, "td");
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "card-list pt-0 pb-0 pl-3");
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "item-list");
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "info-user ml-3");
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "username");
            builder.AddContent(31, item.RestaurantName);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(33, "td");
            builder.OpenComponent<GridAction>(34);
            // The lambdas capture the row's item, so clicking Edit on a row opens that row's
            // restaurant and not the last one rendered.
            builder.AddAttribute(35, "OnEdit", EventCallback.Factory.Create(this, () => OnEdit(item.RestaurantID)));
            builder.AddAttribute(36, "OnDelete", EventCallback.Factory.Create(this, () => Delete(item.RestaurantID)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            await LoadData();
        }

        private async Task LoadPageIndex(int pageIndex)
        {
            searchModel.PageIndex = pageIndex;
            await LoadData();
        }
        protected async Task LoadData()
        {
            // The ?? keeps the last page when the post returns null, so the grid and pager go on
            // showing the previous results instead of reading from a null ViewModel.
            ViewModel = await RestService.PostAsync<PagedList<Restaurant>, PagedListSearchPostModel>("restaurant/get-all", searchModel, true) ?? ViewModel;
            Data = ViewModel.Data;
        }
        private void OnEdit(int id)
        {
            Nav.NavigateTo($"restaurant/{id}");
        }
        private async Task Delete(int id)
        {
            // The list is reloaded only when the delete reports true. The reload uses the
            // unchanged searchModel, so the same page and filter stay in view.
            if (await RestService.DeleteAsync("restaurant/delete", id, true))
                await LoadData();
        }

        private async Task SearchData(string content)
        {
            searchModel.SearchString = content;
            // A new term restarts at page 1, because the old index can exceed the filtered page
            // count. For example, page 5 of the full list would point past the end if only 2 pages
            // match.
            searchModel.PageIndex = 1;
            await LoadData();
        }
    }
}
