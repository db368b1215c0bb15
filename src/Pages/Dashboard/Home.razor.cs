/*
 * Renders the authorized /home route as a PageLayout component whose Title attribute is the
 * localized "Home" string, with no other content.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;
using Microsoft.JSInterop;
using Galvelin.Client.Shared;
using Galvelin.Component.Services;
using Galvelin.Shared.Resources;
using Microsoft.Extensions.Localization;


namespace Galvelin.Client.Pages.Dashboard
{
    [Route("/home")]
    [Authorize]
    public class Home : ComponentBase
    {
        [Inject] IJSRuntime JS { get; set; } = default!;
        [Inject] IStringLocalizer<Resource> Localizer { get; set; } = default!;
        [Inject] NavigationManager Nav { get; set; } = default!;
        [Inject] IRestService RestService { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLayout>(0);
            // The localizer lookup runs on each render, so the title follows the current UI
            // culture; sequence numbers 0 and 1 must stay fixed for Blazor's diffing.
            builder.AddAttribute(1, "Title", Localizer["Home"].Value);
            builder.CloseComponent();
        }

    }
}
