/*
 * Shows a paged, searchable grid of promocodes with an add link and per-row edit and delete
 * actions. Every action that changes what is listed (first load, page change, search, successful
 * delete) ends in LoadData, which posts the shared searchModel and replaces ViewModel and Data.
 * BuildRenderTree reads those two fields, and because each callback is created with this component
 * as receiver, Blazor re-renders after each awaited handler.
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
    [Route("/promocode-master")]
    [Authorize(Roles = "Promocodes")]
    public class PromocodeList : ComponentBase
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
        /// Set only by LoadData, from ViewModel.Data. It is null at the first render, which Blazor
        /// runs while OnInitializedAsync is still awaiting the server.
        /// </summary>
        private List<Promocodes> Data;

        /// <summary>
        /// Holds the search text and page index between requests; SearchData and LoadPageIndex
        /// change it in place, and every reload sends it as it stands.
        /// </summary>
        private PagedListPostModel searchModel = new PagedListPostModel();

        /// <summary>
        /// Starts as an empty paged list so the pager can read its properties before any response
        /// arrives, and is kept whenever a request returns null.
        /// </summary>
        PagedList<Promocodes> ViewModel = new PagedList<Promocodes>();        

        /// <summary>
        /// The renderer diffs trees by these sequence numbers, so each number must stay fixed for
        /// its source position when the markup is edited.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["Promocodes"].Value);
            builder.AddAttribute(2, "AddPageURL", "promocode");
            builder.AddAttribute(3, "ShowSearch", true);
            builder.AddAttribute(4, "OnSearch", EventCallback.Factory.Create<string>(this, SearchData));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<Grid<Promocodes>>(5);
                content.AddAttribute(6, "Class", "m-0");
                content.AddAttribute(7, "TableClass", "table-striped");
                content.AddAttribute(8, "Items", Data);
                content.AddAttribute(9, "GridHeader", (RenderFragment)(header =>
                {
                    header.OpenElement(10, "th");
                    header.AddAttribute(11, "scope", "col");
                    header.AddAttribute(12, "style", "width: 40%;");
                    header.OpenElement(13, "span");
                    header.AddContent(14, Localizer["Promocode Name"].Value);
                    header.CloseElement();
                    header.CloseElement();
                    header.OpenElement(16, "th");
                    header.AddAttribute(17, "scope", "col");
                    header.AddAttribute(18, "class", "text-right");
                    header.OpenElement(19, "span");
                    header.AddContent(20, Localizer["Action"].Value);
                    header.CloseElement();
                    header.CloseElement();
                }));
                // Each row gets its own context, so the edit and delete callbacks capture that
                // row's promocode.
                content.AddAttribute(21, "GridRow", (RenderFragment<Promocodes>)(context => row =>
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
                    row.AddContent(31, context.Promocode);
                    row.CloseElement();
                    row.CloseElement();
                    row.CloseElement();
                    row.CloseElement();
                    row.CloseElement();
                    row.OpenElement(33, "td");
                    row.OpenComponent<GridAction>(34);
                    // PromocodeID is nullable, and its Value is read only when the button is
                    // clicked, not while the row renders.
                    row.AddAttribute(35, "OnEdit", EventCallback.Factory.Create(this, () => OnEdit(context.PromocodeID.Value)));
                    row.AddAttribute(36, "OnDelete", EventCallback.Factory.Create(this, () => Delete(context.PromocodeID.Value)));
                    row.CloseComponent();
                    row.CloseElement();
                }));
                content.CloseComponent();
                content.OpenComponent<PaginationLink>(38);
                content.AddAttribute(39, "PageSize", ViewModel.PageSize);
                content.AddAttribute(40, "PageIndex", ViewModel.PageIndex);
                content.AddAttribute(41, "TotalPages", ViewModel.TotalPages);
                content.AddAttribute(42, "LoadPageIndex", EventCallback.Factory.Create<int>(this, LoadPageIndex));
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
            searchModel.PageIndex = pageIndex;
            await LoadData();
        }

        protected async Task LoadData()
        {
            // When the post returns null, ?? keeps the previous ViewModel, so Data gets the same
            // rows again and the grid and pager keep showing the last loaded page.
            ViewModel = await RestService.PostAsync<PagedList<Promocodes>, PagedListPostModel>("promocode/get-all", searchModel, true) ?? ViewModel;
            Data = ViewModel.Data;
        }

        private void OnEdit(int id)
        {
            // For id 7 this goes to promocode/7, relative to the base URI, which is the
            // /promocode/{Id:int} route of the edit page.
            Nav.NavigateTo("promocode/" + id);
        }

        private async Task Delete(int id)
        {
            // The list reloads only when the delete reports true, using the unchanged search text
            // and page index.
            if (await RestService.DeleteAsync("promocode/delete", id, true))
            {
                await LoadData();
            }
        }

        private async Task SearchData(string content)
        {
            searchModel.SearchString = content;
            // Without the reset to 1, a new filter would be requested at whatever page the user
            // had already paged to.
            searchModel.PageIndex = 1;
            await LoadData();
        }
    }
}
