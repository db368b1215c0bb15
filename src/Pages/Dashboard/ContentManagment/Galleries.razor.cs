/*
 * Shows a paged, searchable list of galleries and lets the user open one for editing or delete it.
 * Each change of page or search text is written into the shared searchModel and then reloaded
 * through LoadData, which posts that model and copies the returned rows into Data.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Component;
using Galvelin.Component.Helpers;
using Galvelin.Component.Services;
using Galvelin.CommonModel;
using Galvelin.Shared.Resources;
using Galvelin.Shared.Tables;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galvelin.Client.Pages.Dashboard.ContentManagment
{
    [Authorize(Roles = "Gallery")]
    [Route("/gallery-master")]
    public partial class Galleries
    {
        private PagedListSearchPostModel searchModel = new PagedListSearchPostModel();
        private PagedList<Gallery> ViewModel = new PagedList<Gallery>();

        [Inject]
        private IJSRuntime JS { get; set; }

        [Inject]
        private IStringLocalizer<Resource> Localizer { get; set; }

        [Inject]
        private NavigationManager Nav { get; set; }

        [Inject]
        private IRestService RestService { get; set; }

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
            // A null response keeps the previous page object, so Data shows the old rows again.
            ViewModel = await RestService.PostAsync<PagedList<Gallery>, PagedListSearchPostModel>("gallery/get-all", searchModel, true) ?? ViewModel;
            Data = ViewModel.Data;
        }


        private void OnEdit(int id)
        {
            Nav.NavigateTo($"my-gallery/{id}");
        }


        private async Task Delete(int id)
        {
            // The list is fetched again only when the delete reports success, keeping the current
            // page index and search text.
            if (await RestService.DeleteAsync("gallery/delete", id, true))
                await LoadData();
        }

        private async Task SearchData(string content)
        {
            searchModel.SearchString = content;
            // A new search goes back to page 1, since the old page index may lie past the end of
            // the filtered results.
            searchModel.PageIndex = 1;
            await LoadData();
        }

        private List<Gallery> Data;
    }
}
