/*
 * Lists contact-us enquiries one page at a time to users in the ContactUs role, and writes the
 * layout directly with RenderTreeBuilder. A PagedListPostModel carries the requested page index.
 * The pager sets that index and LoadData posts the model to the contact-us endpoint, keeping the
 * returned PagedList in ViewModel for both the grid rows and the paging numbers. Each row's edit
 * control opens that enquiry's page. Delete removes an enquiry by id and reloads the list when the
 * server reports success.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Galvelin.Client.Shared;
using Galvelin.CommonModel;
using Galvelin.Component;
using Galvelin.Component.Services;
using Galvelin.Shared.Enum;
using Galvelin.Shared.Resources;
using Galvelin.Shared.Tables;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace Galvelin.Client.Pages.Dashboard.Activity
{
    [Authorize(Roles = "ContactUs")]
    [Route("/enquiries")]
    public class ContactUsList : ComponentBase
    {
        [Inject]
        IJSRuntime JS { get; set; }

        [Inject]
        private IStringLocalizer<Resource> Localizer { get; set; }

        [Inject]
        private NavigationManager Nav { get; set; }

        List<ContactUs> Data;
        /// <summary>
        /// In the shown code only LoadPageIndex changes this model, and it is reused for every
        /// request.
        /// </summary>
        PagedListPostModel searchModel = new PagedListPostModel();
        /// <summary>
        /// Starts as an empty instance so the pager has values before the first response. Data
        /// stays null until that response is stored.
        /// </summary>
        private PagedList<ContactUs> ViewModel = new PagedList<ContactUs>();

        [Inject]
        IRestService RestService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["Enquiries"].Value);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderContent);
            builder.CloseComponent();
        }

        private void RenderContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Grid<ContactUs>>(0);
            builder.AddAttribute(1, "Class", "m-0");
            builder.AddAttribute(2, "TableClass", "table-striped");
            builder.AddAttribute(3, "Items", Data);
            builder.AddAttribute(4, "GridHeader", (RenderFragment)RenderHeader);
            // Wraps RenderRow as the grid's per-item fragment, so every enquiry gets one row.
            builder.AddAttribute(5, "GridRow", (RenderFragment<ContactUs>)(item => rowBuilder => RenderRow(rowBuilder, item)));
            builder.CloseComponent();

            builder.OpenComponent<PaginationLink>(6);
            builder.AddAttribute(7, "PageSize", ViewModel.PageSize);
            builder.AddAttribute(8, "PageIndex", ViewModel.PageIndex);
            builder.AddAttribute(9, "TotalPages", ViewModel.TotalPages);
            builder.AddAttribute(10, "LoadPageIndex", EventCallback.Factory.Create<int>(this, LoadPageIndex));
            builder.CloseComponent();
        }

        private void RenderHeader(RenderTreeBuilder builder)
        {
            // Only the Date column gets a fixed width. The other headings get the text-right class
            // and no style.
            AddHeaderCell(builder, "Date", null, "width: 10%;");
            AddHeaderCell(builder, "Name", "text-right", null);
            AddHeaderCell(builder, "Email Address", "text-right", null);
            AddHeaderCell(builder, "Mobile", "text-right", null);
            AddHeaderCell(builder, "Status", "text-right", null);
            AddHeaderCell(builder, "Message", "text-right", null);
            AddHeaderCell(builder, "Action", "text-right", null);
        }

        /// <summary>
        /// Emits a th element that carries the given style and class and holds a localized title.
        /// </summary>
        private void AddHeaderCell(RenderTreeBuilder builder, string title, string cssClass, string style)
        {
            builder.OpenElement(0, "th");
            builder.AddAttribute(1, "scope", "col");
            builder.AddAttribute(2, "style", style);
            builder.AddAttribute(3, "class", cssClass);
            builder.OpenElement(4, "span");
            builder.AddContent(5, Localizer[title].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderRow(RenderTreeBuilder builder, ContactUs item)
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
            // item.Date must hold a value here, because reading Value of an empty nullable throws
            // InvalidOperationException during rendering.
            builder.AddContent(9, item.Date.Value.ToString("dd/MM/yyyy"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(10, "td");
            builder.AddContent(11, item.FirstName);
            builder.CloseElement();

            builder.OpenElement(12, "td");
            builder.AddContent(13, item.Email);
            builder.CloseElement();

            builder.OpenElement(14, "td");
            builder.AddContent(15, item.Mobile);
            builder.CloseElement();

            builder.OpenElement(16, "td");
            // The stored number is cast to ContactUsStatus. A value matching a member shows that
            // member's name, and any other number shows as plain digits.
            builder.AddContent(17, ((ContactUsStatus)item.Status).ToString());
            builder.CloseElement();

            builder.OpenElement(18, "td");
            builder.AddContent(19, item.Message);
            builder.CloseElement();

            builder.OpenElement(20, "td");
            builder.OpenComponent<GridEdit>(21);
            // Passing this makes the page re-render after the handler runs. The lambda captures
            // item, so each row opens its own ID.
            builder.AddAttribute(22, "OnEdit", EventCallback.Factory.Create(this, () => OnEdit(item.ID)));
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

        private void OnEdit(int id)
        {
            // The path has no leading slash, so NavigationManager resolves it against the base
            // URI.
            Nav.NavigateTo($"enquiry/{id}");
        }
        protected async Task LoadData()
        {
            // A null response keeps the current ViewModel, so the grid keeps the last page rather
            // than clearing.
            ViewModel = await RestService.PostAsync<PagedList<ContactUs>, PagedListPostModel>("contact-us/get-all", searchModel) ?? ViewModel;
            Data = ViewModel.Data;
        }

        private async Task Delete(int id)
        {
            // The list is fetched again only when DeleteAsync returns true. On false, the rows
            // already on screen stay as they were.
            if (await RestService.DeleteAsync("contact-us/delete", id))
            {
                await LoadData();
            }
        }
    }
}
