/*
 * Routes /about-us to a page inside WebLayout; this code-behind only injects services and holds no
 * logic of its own.
 */
using Microsoft.AspNetCore.Components;
using Galvelin.Shared.Resources;
using Microsoft.Extensions.Localization;
using Galvelin.Component.Services;
using Microsoft.JSInterop;
using Galvelin.Shared.Models;
using Galvelin.Client.Shared;

namespace Galvelin.Client.Pages.Web
{
    [Route("/about-us")]
    [Layout(typeof(WebLayout))]
    public partial class AboutUsWeb
    {
        [Inject] IJSRuntime JS { get; set; }
        [Inject] IStringLocalizer<Resource> Localizer { get; set; }

        [Inject] NavigationManager Nav { get; set; }
        [Inject] IRestService RestService { get; set; }
    }
}
