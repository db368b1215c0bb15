/*
 * Lists offers one page at a time in a grid, with search, paging, edit and delete. Every action
 * funnels into LoadData, which posts the shared searchModel to "offer/get-all" and refreshes
 * ViewModel and Data. SearchData and LoadPageIndex change searchModel before reloading, and Delete
 * reloads after a successful delete. Edit and the layout's add link hand over to the single-offer
 * page.
 */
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
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galvelin.Client.Pages.Dashboard.ContentManagment
{
    [Authorize(Roles = "Offers")]
    [Route("/offer-master")]
    public class Offers : ComponentBase
    {
        [Inject]
        private IJSRuntime JS { get; set; }
        [Inject] private IStringLocalizer<Resource> Localizer { get; set; }
        [Inject] private NavigationManager Nav { get; set; }
        [Inject] private IRestService RestService { get; set; }

        /// <summary>
        /// The only request state: LoadData sends it as is, so its SearchString and PageIndex must
        /// be set before each reload.
        /// </summary>
        private PagedListSearchPostModel searchModel =new PagedListSearchPostModel();
        /// <summary>
        /// Starts non-null so the pager has values to render before the first response arrives.
        /// </summary>
        private PagedList<Offer> ViewModel = new PagedList<Offer>();
        /// <summary>
        /// Stays null until the first load completes, so the grid's first render gets null Items.
        /// </summary>
        private List<Offer> Data;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["Offers"]);
            // Points the add link at the route that opens an empty offer form.
            builder.AddAttribute(2, "AddPageURL", "offer");
            builder.AddAttribute(3, "ShowSearch", true);
            builder.AddAttribute(4, "OnSearch", EventCallback.Factory.Create<string>(this, SearchData));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(layout =>
            {
                layout.OpenComponent<Grid<Offer>>(5);
                layout.AddAttribute(6, "Class", "m-0");
                layout.AddAttribute(7, "TableClass", "table-striped");
                layout.AddAttribute(8, "Items", Data);
                layout.AddAttribute(9, "GridHeader", (RenderFragment)(header =>
                {
                    header.OpenElement(10, "th");
                    header.AddAttribute(11, "scope", "col");
                    header.AddAttribute(12, "style", "width: 40%;");
                    header.OpenElement(13, "span");
                    header.AddContent(14, Localizer["Offer Name"]);
                    header.CloseElement();
                    header.CloseElement();
                    header.AddMarkupContent(15, "\n");
                    header.OpenElement(16, "th");
                    header.AddAttribute(17, "scope", "col");
                    header.AddAttribute(18, "class", "text-right");
                    header.OpenElement(19, "span");
                    header.AddContent(20, Localizer["Action"]);
                    header.CloseElement();
                    header.CloseElement();
                }));
                layout.AddAttribute(21, "GridRow", (RenderFragment<Offer>)(context => row =>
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
                    row.AddContent(31, context.OfferName);
                    row.CloseElement();
                    row.CloseElement();
                    row.CloseElement();
                    row.CloseElement();
                    row.CloseElement();
                    row.AddMarkupContent(32, "\n");
                    row.OpenElement(33, "td");
                    row.OpenComponent<GridAction>(34);
                    // Each lambda captures its own row's context, so the edit and delete buttons
                    // act on that row's OfferID.
                    row.AddAttribute(35, "OnEdit", EventCallback.Factory.Create(this, () => OnEdit(context.OfferID)));
                    row.AddAttribute(36, "OnDelete", EventCallback.Factory.Create(this, () => Delete(context.OfferID)));
                    row.CloseComponent();
                    row.CloseElement();
                }));
                layout.CloseComponent();
                layout.AddMarkupContent(37, "\n");
                layout.OpenComponent<PaginationLink>(38);
                // Taken from the last page result, so the pager reflects what the server reported,
                // not what was requested.
                layout.AddAttribute(39, "PageSize", ViewModel.PageSize);
                layout.AddAttribute(40, "PageIndex", ViewModel.PageIndex);
                layout.AddAttribute(41, "TotalPages", ViewModel.TotalPages);
                layout.AddAttribute(42, "LoadPageIndex", EventCallback.Factory.Create<int>(this, LoadPageIndex));
                layout.CloseComponent();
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
            // On a null response the previous page result is kept, and Data is reread from it, so
            // the grid does not go blank.
            ViewModel = await RestService.PostAsync<PagedList<Offer>, PagedListSearchPostModel>("offer/get-all", searchModel, true) ?? ViewModel;
            Data = ViewModel.Data;
        }
        private void OnEdit(int id)
        {
            Nav.NavigateTo("offer/" + id);
        }
        private async Task Delete(int id)
        {
            // The list is refetched rather than the row removed locally, keeping page counts in
            // step with the server. A false result leaves the grid untouched.
            var result = await RestService.DeleteAsync("offer/delete", id, true);
            if (result)
                await LoadData();
        }

        private async Task SearchData(string content)
        {
            searchModel.SearchString = content;
            // Resets to the first page so a new filter is not requested at a page past its
            // results. For example, if the user is on page 4 and the search matches only 2 pages,
            // the request would otherwise ask for page 4.
            searchModel.PageIndex = 1;
            await LoadData();
        }
    }
}
