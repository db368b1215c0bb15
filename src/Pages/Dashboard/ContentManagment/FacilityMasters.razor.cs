/*
 * Lists facility masters one page at a time with a search box and per-row edit and delete.
 * searchModel holds the filter text and page number sent to facility/get-all. ViewModel keeps the
 * whole PagedList reply for the pager, while Data keeps only its rows for the grid. SearchData,
 * LoadPageIndex and Delete all end by calling LoadData. Their callbacks name this component as
 * receiver, so Blazor re-renders it afterwards and the grid and pager pick up the new values.
 * Editing leaves the page for facility-master/{id}.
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

    [Route("/facility-masters")]
    [Authorize(Roles = "FacilityMaster")]
    public partial class FacilityMasters : ComponentBase
    {
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IStringLocalizer<Resource> Localizer { get; set; }
        [Inject] private NavigationManager Nav { get; set; }
        [Inject] private IRestService RestService { get; set; }

        /// <summary>
        /// Unlike the event list, this page uses PagedListSearchPostModel; the page index and
        /// search text set below are the only fields written here.
        /// </summary>
        PagedListSearchPostModel searchModel = new PagedListSearchPostModel();

        private List<FacilityMaster> Data;
        /// <summary>
        /// An empty PagedList, so that PageSize, PageIndex and TotalPages can be read during the
        /// first render, before any reply.
        /// </summary>
        PagedList<FacilityMaster> ViewModel = new PagedList<FacilityMaster>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["Facility Masters"]);
            builder.AddAttribute(2, "AddPageURL", "facility-master");
            builder.AddAttribute(3, "ShowSearch", true);
            builder.AddAttribute(4, "OnSearch", EventCallback.Factory.Create<string>(this, SearchData));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<Grid<FacilityMaster>>(5);
                content.AddAttribute(6, "Class", "m-0");
                content.AddAttribute(7, "TableClass", "table-striped");
                content.AddAttribute(8, "Items", Data);
                content.AddAttribute(9, "GridHeader", (RenderFragment)(header =>
                {
                    header.OpenElement(10, "th");
                    header.AddAttribute(11, "scope", "col");
                    header.AddAttribute(12, "style", "width: 40%;");
                    header.OpenElement(13, "span");
                    header.AddContent(14, Localizer["Facility Name"]);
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
                // GridRow is a template called once per item. context is that FacilityMaster, and
                // its FacilityID is captured by that row's edit and delete callbacks.
                content.AddAttribute(21, "GridRow", (RenderFragment<FacilityMaster>)(context => row =>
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
                    row.AddContent(31, context.FacilityName);
                    row.CloseElement();
                    row.CloseElement();
                    row.CloseElement();
                    row.CloseElement();
                    row.CloseElement();
                    row.OpenElement(33, "td");
                    row.OpenComponent<GridAction>(34);
                    row.AddAttribute(35, "OnEdit", EventCallback.Factory.Create(this, () => OnEdit(context.FacilityID)));
                    row.AddAttribute(36, "OnDelete", EventCallback.Factory.Create(this, () => Delete(context.FacilityID)));
                    row.CloseComponent();
                    row.CloseElement();
                }));
                content.CloseComponent();
                content.OpenComponent<PaginationLink>(38);
                content.AddAttribute(39, "PageSize", ViewModel.PageSize);
                content.AddAttribute(40, "PageIndex", ViewModel.PageIndex);
                content.AddAttribute(41, "TotalPages", ViewModel.TotalPages);
                // The chosen page flows back through LoadPageIndex, which keeps the current search
                // text.
                content.AddAttribute(42, "LoadPageIndex", EventCallback.Factory.Create<int>(this, LoadPageIndex));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // Loads using searchModel's initial values; the first render happens before this
            // finishes, with Data still null.
            await LoadData();
        }

        async Task LoadPageIndex(int pageIndex)
        {
            searchModel.PageIndex = pageIndex;
            await LoadData();
        }

        protected async Task LoadData()
        {
            // When the service returns null, ?? ViewModel keeps the previous reply, so Data is
            // reassigned the same rows and the list does not go blank.
            ViewModel = await RestService.PostAsync<PagedList<FacilityMaster>, PagedListSearchPostModel>("facility/get-all", searchModel, true) ?? ViewModel;
            Data = ViewModel.Data;
        }
        //Row Edit click event
        void OnEdit(int id)
        {
            // Relative URL: FacilityID 12 goes to facility-master/12.
            Nav.NavigateTo($"facility-master/{id}");
        }
        async Task Delete(int id)
        {
            // Reloads only after a successful delete, asking again for the same page and filter.
            if (await RestService.DeleteAsync("facility/delete", id, true))
                await LoadData();
        }

        private async Task SearchData(string content)
        {
            searchModel.SearchString = content;
            // Resets to page 1 so that a narrower filter is not looked up at a page number taken
            // from the old result set.
            searchModel.PageIndex = 1;
            await LoadData();
        }
    }
}
