/*
 * Serves the /gallery page: it loads the gallery entries from "cms/get-gallery" once during
 * initialization, then calls the JavaScript function GalleryFilter after every render so the
 * script works on the markup that is currently rendered.
 */
using Microsoft.AspNetCore.Components;
using Galvelin.Client.Shared;
using Galvelin.Component.Services;
using Galvelin.Shared.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using System;
using Galvelin.Shared.Resources;

namespace Galvelin.Client.Pages.Web
{
    [Route("/gallery")]
    [Layout(typeof(WebLayout))]
    public partial class GalleryWeb : ComponentBase
    {
        [Inject] IJSRuntime JS { get; set; }
        [Inject] IStringLocalizer<Resource> Localizer { get; set; }
        [Inject] NavigationManager Nav { get; set; }
        [Inject] IRestService RestService { get; set; }
        public List<GalleryListModel> Gallery = new List<GalleryListModel>();
        protected override async Task OnInitializedAsync()
        {
            Gallery = await RestService.GetAsync<List<GalleryListModel>>("cms/get-gallery", "", false);
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Because firstRender is not checked, this runs again after Gallery arrives and the
            // list re-renders, not just on the first, possibly empty, render.
            await JS.InvokeVoidAsync("GalleryFilter");
        }

    }
}
