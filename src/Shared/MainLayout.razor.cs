/*
 * Renders the general layout: the same shared stylesheet links as the login layout, without the
 * login stylesheet, followed directly by the routed page, with no wrapper element or footer.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Component.Helpers;
using Galvelin.Component.Services;
using Galvelin.CommonModel;
using Galvelin.Shared.Resources;

namespace Galvelin.Client.Shared
{
	public class MainLayout : LayoutComponentBase
	{
		[Inject] private IJSRuntime JSRuntime { get; set; }
		[Inject] private IJSRuntime JS { get; set; }
		[Inject] private IStringLocalizer<Resource> Localizer { get; set; }
		[Inject] private NavigationManager Nav { get; set; }
		[Inject] private IRestService RestService { get; set; }

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.AddMarkupContent(0, "<link rel=\"stylesheet\" href=\"assets/css/bootstrap.min.css\">\r\n\t<link rel=\"stylesheet\" href=\"assets/css/azzara.min.css\">\r\n\t<link rel=\"stylesheet\" href=\"assets/css/galvelin.css\">\r\n\t<link rel=\"stylesheet\" href=\"https://stackpath.bootstrapcdn.com/font-awesome/4.7.0/css/font-awesome.min.css\">\r\n\r\n\t");
			// Body is placed straight after the links, so the page itself supplies all visible
			// structure. Fixed sequence numbers 0 and 1 let the renderer diff across renders.
			builder.AddContent(1, Body);
		}
	}
}
