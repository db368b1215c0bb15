/*
 * Lists testimonials page by page, with search, edit and delete. Every change in what is shown
 * goes through LoadData, which posts searchModel to "testimonial/get-all" and refreshes ViewModel
 * and Data. SearchData and LoadPageIndex change searchModel first, and Delete changes server state
 * first. The grid renders Data, and PaginationLink renders the paging values that ViewModel
 * returned. Edit navigates to "testimonials/{id}" and the add link points to "testimonials", the
 * routes of the single-testimonial form.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Client.Shared;
using Galvelin.CommonModel;
using Galvelin.Component;
using Galvelin.Component.Helpers;
using Galvelin.Component.Services;
using Galvelin.Shared.Models;
using Galvelin.Shared.Resources;
using Galvelin.Shared.Tables;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galvelin.Client.Pages.Dashboard.ContentManagment
{
    /// <summary>
    /// Requires the same role as the single-testimonial form it links to.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Testimonial")]
    [Route("/testimonial-master")]
    public class Testimonials : ComponentBase
    {
        [Inject] IJSRuntime JS { get; set; }
        [Inject] IStringLocalizer<Resource> Localizer { get; set; }
        [Inject] NavigationManager Nav { get; set; }

        [Inject] IRestService RestService { get; set; }

        /// <summary>
        /// Holds the paging and search state sent to the server; PageIndex and SearchString are
        /// changed here, so PageSize keeps its default.
        /// </summary>
        PagedListPostModel searchModel = new PagedListPostModel();
        /// <summary>
        /// Begins as an empty PagedList so that PaginationLink has values to read on the first
        /// render, before any response arrives.
        /// </summary>
        private PagedList<Testimonial> ViewModel = new PagedList<Testimonial>();
        /// <summary>
        /// Stays null until the first LoadData finishes, so the grid receives null on the first
        /// render.
        /// </summary>
        private List<Testimonial> Data;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["Testimonial"]);
            builder.AddAttribute(2, "AddPageURL", "testimonials");
            builder.AddAttribute(3, "ShowSearch", true);
            // The search text reaches SearchData, which restarts paging at page 1.
            builder.AddAttribute(4, "OnSearch", EventCallback.Factory.Create<string>(this, SearchData));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<Grid<Testimonial>>(5);
                content.AddAttribute(6, "Class", "m-0");
                content.AddAttribute(7, "TableClass", "table-striped");
                content.AddAttribute(8, "Items", Data);
                content.AddAttribute(9, "GridHeader", (RenderFragment)(header =>
                {
                    header.OpenElement(10, "th");
                    header.AddAttribute(11, "scope", "col");
                    header.AddAttribute(12, "style", "width: 40%;");
                    header.OpenElement(13, "span");
                    header.AddContent(14, Localizer["Title"]);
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
                content.AddAttribute(21, "GridRow", (RenderFragment<Testimonial>)(item => row =>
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
                    row.AddContent(31, item.Title);
                    row.CloseElement();
                    row.CloseElement();
                    row.CloseElement();
                    row.CloseElement();
                    row.CloseElement();
                    row.OpenElement(33, "td");
                    row.OpenComponent<GridAction>(34);
                    // Each lambda captures its own item, so every row's edit and delete act on
                    // that row's ID.
                    row.AddAttribute(35, "OnEdit", EventCallback.Factory.Create(this, () => OnEdit(item.ID)));
                    row.AddAttribute(36, "OnDelete", EventCallback.Factory.Create(this, () => Delete(item.ID)));
                    row.CloseComponent();
                    row.CloseElement();
                }));
                content.CloseComponent();
                content.OpenComponent<PaginationLink>(38);
                // These come from the server's reply, not from searchModel, so the links show what
                // was actually returned.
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


        /// <summary>
        /// Changes only PageIndex and keeps SearchString, so paging stays within the filtered
        /// results.
        /// </summary>
        private async Task LoadPageIndex(int pageIndex)
        {
            searchModel.PageIndex = pageIndex;
            await LoadData();
        }

        protected async Task LoadData()
        {
            // Replaces both ViewModel and Data together; a failed request (null) keeps the rows
            // shown.
            ViewModel = await RestService.PostAsync<PagedList<Testimonial>, PagedListPostModel>("testimonial/get-all", searchModel) ?? ViewModel;
            Data = ViewModel.Data;
        }


        private void OnEdit(int id)
        {
            // For id 7 this builds "testimonials/7", which matches the form's
            // "/testimonials/{Id:int}" route. The relative path is resolved against the app's base
            // URI.
            Nav.NavigateTo("testimonials/" + id);
        }

        private async Task Delete(int id)
        {
            // The list is refetched only when DeleteAsync reports true. The reload reuses the
            // current searchModel, so the search text and page index stay the same.
            if (await RestService.DeleteAsync("testimonial/delete", id))
            {
                await LoadData();
            }
        }

        private async Task SearchData(string content)
        {
            searchModel.SearchString = content;
            // The page resets to 1 because the old index may be past the end of the new results.
            // For example, while on page 4, a search that matches one page of rows would otherwise
            // request an empty page 4.
            searchModel.PageIndex = 1;
            await LoadData();
        }
    }
}
