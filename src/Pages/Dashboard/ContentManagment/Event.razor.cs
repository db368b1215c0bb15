/*
 * Renders a paged, searchable list of events inside PageLayout and keeps it in step with the
 * server. The shared state is in two places: searchModel carries the search text and page index,
 * and ViewModel/Data hold the last page returned by event/get-all. Searching, paging and deleting
 * each change or reuse searchModel and then call LoadData, which replaces ViewModel and Data. The
 * callbacks are created with this component as receiver, so it re-renders afterwards and the grid
 * and pager read the new fields. Edit leaves this page for the single-event page instead of
 * editing in place.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Client.Shared;
using Galvelin.CommonModel;
using Galvelin.Component;
using Galvelin.Component.Services;
using Galvelin.Shared.Resources;
using Galvelin.Shared.Tables;


namespace Galvelin.Client.Pages.Dashboard.ContentManagment
{

    [Route("/event-master")]
    [Authorize(Roles = "Events")]
    public partial class Events : ComponentBase
    {
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IStringLocalizer<Resource> Localizer { get; set; }
        [Inject] private NavigationManager Nav { get; set; }
        [Inject] private IRestService RestService { get; set; }

        /// <summary>
        /// Shared query state: SearchData sets the text and resets the page, and LoadPageIndex
        /// changes only the page, so paging keeps the current filter.
        /// </summary>
        PagedListPostModel searchModel = new PagedListPostModel();

        /// <summary>
        /// Row source for the grid, copied from ViewModel.Data after each load; it stays null until
        /// the first response arrives.
        /// </summary>
        private List<Event> Data;
        /// <summary>
        /// Starts as an empty page so the pager has values before the first load, and is also the
        /// fallback kept when a load returns null.
        /// </summary>
        PagedList<Event> ViewModel = new PagedList<Event>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["Events"]);
            builder.AddAttribute(2, "AddPageURL", "event");
            builder.AddAttribute(3, "ShowSearch", true);
            builder.AddAttribute(4, "OnSearch", EventCallback.Factory.Create<string>(this, SearchData));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<Grid<Event>>(5);
                content.AddAttribute(6, "Class", "m-0");
                content.AddAttribute(7, "TableClass", "table-striped");
                content.AddAttribute(8, "Items", Data);
                content.AddAttribute(9, "GridHeader", (RenderFragment)(header =>
                {
                    header.OpenElement(10, "th");
                    header.AddAttribute(11, "scope", "col");
                    header.AddAttribute(12, "style", "width: 40%;");
                    header.OpenElement(13, "span");
                    header.AddContent(14, Localizer["Event Name"]);
                    header.CloseElement();
                    header.CloseElement();
                    header.OpenElement(16, "th");
                    header.AddAttribute(17, "scope", "col");
                    header.AddAttribute(18, "class", "text-right");
                    header.OpenElement(19, "span");
                    header.AddContent(20, Localizer["Action"]);
                    header.CloseElement();
                    header.CloseElement();
                }));
                // Each row's context is captured by that row's own edit and delete callbacks, so a
                // click acts on that row's EventID.
                content.AddAttribute(21, "GridRow", (RenderFragment<Event>)(context => row =>
                {
                    row.OpenElement(22, "td");
                    row.OpenElement(23, "div");
                    row.AddAttribute(24, "class", "card-list pt-0 pb-0 pl-3");
                    row.OpenElement(25, "div");
                    row.AddAttribute(26, "class", "item-list");
                    row.OpenElement(27, "div");
                    row.AddAttribute(28, "class", "info-user ml-3");
                    row.OpenElement(29, "div");
                    row.AddAttribute(30, "class", "username");
                    row.AddContent(31, context.EventName);
                    row.CloseElement();
                    row.CloseElement();
                    row.CloseElement();
                    row.CloseElement();
                    row.CloseElement();
                    row.OpenElement(33, "td");
                    row.OpenComponent<GridAction>(34);
                    row.AddAttribute(35, "OnEdit", EventCallback.Factory.Create(this, () => OnEdit(context.EventID)));
                    row.AddAttribute(36, "OnDelete", EventCallback.Factory.Create(this, () => Delete(context.EventID)));
                    row.CloseComponent();
                    row.CloseElement();
                }));
                content.CloseComponent();
                content.OpenComponent<PaginationLink>(38);
                // The pager shows the size, index and total from the last kept response and
                // reports the chosen page back to LoadPageIndex.
                content.AddAttribute(39, "PageSize", ViewModel.PageSize);
                content.AddAttribute(40, "PageIndex", ViewModel.PageIndex);
                content.AddAttribute(41, "TotalPages", ViewModel.TotalPages);
                content.AddAttribute(42, "LoadPageIndex", EventCallback.Factory.Create<int>(this, LoadPageIndex));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Blazor renders once before this load finishes, with Data still null, and again after it
        /// completes.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await LoadData();
        }

        async Task LoadPageIndex(int pageIndex)
        {
            searchModel.PageIndex = pageIndex;
            await LoadData();
        }

        protected async Task LoadData()
        {
            // If the call yields null the old page is kept, so a failed request leaves the
            // previous rows on screen instead of clearing them.
            ViewModel = await RestService.PostAsync<PagedList<Event>, PagedListPostModel>("event/get-all", searchModel, true) ?? ViewModel;
            Data = ViewModel.Data;
        }
        //Row Edit click event
        void OnEdit(int id)
        {
            // Relative URL: EventID 7 goes to event/7, which EventSingle matches through its
            // /event/{Id:int} route.
            Nav.NavigateTo($"event/{id}");
        }
        async Task Delete(int id)
        {
            // The list is reloaded only when the delete reports success; otherwise the current
            // rows stay as they are.
            if (await RestService.DeleteAsync("event/delete", id, true))
                await LoadData();
        }

        private async Task SearchData(string content)
        {
            searchModel.SearchString = content;
            // A new filter always starts from page 1. Without this, searching while on page 4
            // would ask for page 4 of the filtered results.
            searchModel.PageIndex = 1;
            await LoadData();
        }
    }
}
