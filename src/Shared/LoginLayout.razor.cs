/*
 * Renders the layout for login pages. It emits the shared stylesheet links plus a login
 * stylesheet, wraps the routed page in a wrapper div, and ends with a fixed footer. All markup is
 * static except the page body.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Component.Helpers;
using Galvelin.Component.Services;
using Galvelin.CommonModel;
using Galvelin.Shared.Models;
using Galvelin.Shared.Resources;

namespace Galvelin.Client.Shared
{
	public class LoginLayout : LayoutComponentBase
	{
		[Inject] private IJSRuntime JS { get; set; }
		[Inject] private IStringLocalizer<Resource> Localizer { get; set; }
		[Inject] private NavigationManager Nav { get; set; }
		[Inject] private IRestService RestService { get; set; }

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// The stylesheet links are part of the layout's own output, so they are present only
			// while a page renders inside this layout.
			builder.AddMarkupContent(0, "<link rel=\"stylesheet\" href=\"assets/css/bootstrap.min.css\">\r\n\t<link rel=\"stylesheet\" href=\"assets/css/azzara.min.css\">\r\n\t<link rel=\"stylesheet\" href=\"assets/css/galvelin.css\">\r\n\t<link rel=\"stylesheet\" href=\"https://stackpath.bootstrapcdn.com/font-awesome/4.7.0/css/font-awesome.min.css\">\r\n\r\n\t<link rel=\"stylesheet\" href=\"assets/css/login.css\">\r\n\r\n\t");
			builder.OpenElement(1, "div");
			builder.AddAttribute(2, "class", "wrapper");
			// Body is the routed page's content. It is the only part that changes between renders,
			// so the renderer diffs only this frame.
			builder.AddContent(3, Body);
			builder.CloseElement();
			builder.AddMarkupContent(4, "\r\n\t<div class=\"clearfix\"></div>\r\n\t");
			builder.AddMarkupContent(5, "<footer class=\"footer-login pb-5 mt-5 mt-lg-3 pt-5 pt-lg-0 pl-0 pr-0\"><div class=\"container \"><div class=\"row\"><div class=\"col-md-11 mx-auto clearfix d-flex align-items-center justify-content-center justify-content-lg-end\"><small class=\"m-0 text-white d-block\">© Company Name  2020 <span class=\"text-dim pl-2 pr-2\">|</span> Developed By <a href target=\"_blank\" class=\"text-white\">Company Name</a></small></div></div></div></footer>");
		}
	}
}
