/*
 * Lists rooms in a paged, searchable grid with an add link and per-row edit and delete actions.
 * LoadData is the one place that fetches: it posts searchModel to room/get-all and refreshes
 * ViewModel and Data, which BuildRenderTree passes to the grid and pager. OnInitializedAsync,
 * LoadPageIndex, SearchData and a successful Delete all end by calling it. Each callback targets
 * this component, so a re-render follows each one.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using Galvelin.Client.Shared;
using Galvelin.CommonModel;
using Galvelin.Component;
using Galvelin.Component.Services;
using Galvelin.Shared;
using Galvelin.Shared.Resources;
using Galvelin.Shared.Tables;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Galvelin.Client.Pages.Dashboard.Settings
{
    [Route("/room-master")]
    [Authorize(Roles = "Rooms")]
    public class Rooms : ComponentBase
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
        /// The grid's rows, copied from ViewModel.Data by LoadData after each request.
        /// </summary>
        private List<Room> Data;

        /// <summary>
        /// Persists across requests; LoadPageIndex and SearchData change it in place before
        /// LoadData sends it.
        /// </summary>
        private PagedListPostModel searchModel = new PagedListPostModel();

        /// <summary>
        /// Starts empty so the pager can read PageSize, PageIndex and TotalPages before the first
        /// response, and is kept when a request returns null.
        /// </summary>
        PagedList<Room> ViewModel = new PagedList<Room>();        

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["Rooms"].Value);
            builder.AddAttribute(2, "AddPageURL", "room");
            builder.AddAttribute(3, "ShowSearch", true);
            builder.AddAttribute(4, "OnSearch", EventCallback.Factory.Create<string>(this, SearchData));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<Grid<Room>>(6);
                content.AddAttribute(7, "Class", "m-0");
                content.AddAttribute(8, "TableClass", "table-striped");
                // Null on the first render, which Blazor runs while OnInitializedAsync is still
                // waiting for the server.
                content.AddAttribute(9, "Items", Data);
                content.AddAttribute(10, "GridHeader", (RenderFragment)(header =>
                {
                    header.OpenElement(11, "th");
                    header.AddAttribute(12, "scope", "col");
                    header.AddAttribute(13, "style", "width: 40%;");
                    header.OpenElement(14, "span");
                    header.AddContent(15, Localizer["Room Name"].Value);
                    header.CloseElement();
                    header.CloseElement();
                    header.OpenElement(17, "th");
                    header.AddAttribute(18, "scope", "col");
                    header.AddAttribute(19, "class", "text-right");
                    header.OpenElement(20, "span");
                    header.AddContent(21, Localizer["Action"].Value);
                    header.CloseElement();
                    header.CloseElement();
                }));
                // Each row's lambda gets its own context, so its edit and delete buttons act on
                // that room only.
                content.AddAttribute(22, "GridRow", (RenderFragment<Room>)(context => row =>
                {
                    row.OpenElement(23, "td");
                    row.OpenElement(24, "div");
                    row.AddAttribute(25, "class", "card-list pt-0 pb-0 pl-3");
                    row.OpenElement(26, "div");
                    row.AddAttribute(27, "class", "item-list");
                    row.OpenElement(28, "div");
                    row.AddAttribute(29, "class", "info-user ml-3");
                    row.OpenElement(30, "div");
                    row.AddAttribute(31, "class", "username");
                    row.AddContent(32, context.RoomName);
                    row.CloseElement();
                    row.CloseElement();
                    row.CloseElement();
                    row.CloseElement();
                    row.CloseElement();
                    row.OpenElement(34, "td");
                    row.OpenComponent<GridAction>(35);
                    // RoomID is read when the button is clicked; for RoomID 12, edit navigates to
                    // room/12, relative to the base URI.
                    row.AddAttribute(36, "OnEdit", EventCallback.Factory.Create(this, () => OnEdit(context.RoomID)));
                    row.AddAttribute(37, "OnDelete", EventCallback.Factory.Create(this, () => Delete(context.RoomID)));
                    row.CloseComponent();
                    row.CloseElement();
                }));
                content.CloseComponent();
                content.OpenComponent<PaginationLink>(39);
                content.AddAttribute(40, "PageSize", ViewModel.PageSize);
                content.AddAttribute(41, "PageIndex", ViewModel.PageIndex);
                content.AddAttribute(42, "TotalPages", ViewModel.TotalPages);
                // The pager reports the chosen page through LoadPageIndex.
                content.AddAttribute(43, "LoadPageIndex", EventCallback.Factory.Create<int>(this, LoadPageIndex));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
        
        protected override async Task OnInitializedAsync()
        {
            await LoadData();
        }
        
        private async Task LoadPageIndex(int pageIndex)
        {
            // Only the index changes here; LoadData picks it up from searchModel on the next
            // request.
            searchModel.PageIndex = pageIndex;
            await LoadData();
        }

        protected async Task LoadData()
        {
            // On a null response, ?? keeps the old ViewModel, so Data is reset to the rows already
            // shown rather than cleared.
            ViewModel = await RestService.PostAsync<PagedList<Room>, PagedListPostModel>("room/get-all", searchModel, true) ?? ViewModel;
            Data = ViewModel.Data;
        }

        private void OnEdit(int id)
        {
            Nav.NavigateTo("room/" + id);
        }

        private async Task Delete(int id)
        {
            // Reloads only when the delete reports true, with the same search text and page index
            // as before.
            if (await RestService.DeleteAsync("room/delete", id, true))
            {
                await LoadData();
            }
        }

        /// <summary>
        /// The search text is kept in searchModel, so paging and deletes after a search stay
        /// filtered. A new search starts again from the first page.
        /// </summary>
        private async Task SearchData(string content)
        {
            searchModel.SearchString = content;
            searchModel.PageIndex = 1;
            await LoadData();
        }
    }
}
