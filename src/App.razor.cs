/*
 * Root component that builds its render tree in code instead of markup. A Router finds routable
 * pages in the assembly containing Program and renders matched routes through an
 * authorization-aware route view with MainLayout as the default layout. When authorization fails,
 * RedirectToLogin is shown in place of the page. When no route matches, a fixed message is shown
 * inside WebLayout.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Client.Pages.Auth;
using Galvelin.Client.Shared;
using Galvelin.Component.Services;
using Galvelin.Shared.Resources;
using System.Reflection;

namespace Galvelin.Client
{
    public class App : ComponentBase
    {
        [Inject] IJSRuntime JS { get; set; }
        [Inject] IStringLocalizer<Resource> Localizer { get; set; }
        [Inject] NavigationManager Nav { get; set; }
        [Inject] IRestService RestService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so the renderer's diff can match frames between
            // renders; keep them constant and distinct.
            builder.OpenComponent<Router>(0);
            builder.AddAttribute(1, "AppAssembly", typeof(Program).Assembly);
            builder.AddAttribute(2, "Found", new RenderFragment<RouteData>(routeData => found =>
            {
                found.OpenComponent<AuthorizeRouteView>(3);
                found.AddAttribute(4, "RouteData", routeData);
                found.AddAttribute(5, "DefaultLayout", typeof(MainLayout));
                // Rendered instead of the page when authorization fails; the authentication state
                // passed in is ignored.
                found.AddAttribute(6, "NotAuthorized", new RenderFragment<AuthenticationState>(context => notAuthorized =>
                {
                    notAuthorized.OpenComponent<RedirectToLogin>(7);
                    notAuthorized.CloseComponent();
                }));
                found.CloseComponent();
            }));
            builder.AddAttribute(8, "NotFound", new RenderFragment(notFound =>
            {
                // Wrapping the not-found content here lets WebLayout and its children receive
                // authentication state as a cascading value.
                notFound.OpenComponent<CascadingAuthenticationState>(9);
                notFound.AddAttribute(10, "ChildContent", new RenderFragment(childContent =>
                {
                    childContent.OpenComponent<LayoutView>(11);
                    childContent.AddAttribute(12, "Layout", typeof(WebLayout));
                    childContent.AddAttribute(13, "ChildContent", new RenderFragment(content =>
                    {
                        content.AddMarkupContent(14, "<p>Sorry, there's nothing at this address.</p>");
                    }));
                    childContent.CloseComponent();
                }));
                notFound.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
