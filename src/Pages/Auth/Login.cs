/*
 * Runs a two-step sign-in. HandleLogin posts the bound credentials to the auth endpoint. A reply
 * without an access token keeps the user on the page: it sets hasBranch and fills Clients and
 * Branches, which the render tree reads on its next render to show selectors. A reply with a token
 * is handed to the local authentication state provider and the user is sent home. RedirectToLogin
 * only forwards its visitor to another route when it initializes.
 */
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;
using Galvelin.CommonModel;
using Galvelin.Component;
using Galvelin.Component.Services;
using Galvelin.Shared.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace Galvelin.Client.Pages.Auth
{
	[Layout(typeof(Client.Shared.LoginLayout))]
	[Route("/auth/login")]
	public partial class Login : ComponentBase
	{
		[Inject] public AuthenticationStateProvider AuthenticationStateProvider { get; set; }
		[Inject] private IJSRuntime JS { get; set; }
		[Inject] private IStringLocalizer<Resource> Localizer { get; set; }
		[Inject] private NavigationManager Nav { get; set; }
		[Inject] private IRestService RestService { get; set; }

		/// <summary>
		/// The form binds to this model, so username, password and later the client and branch
		/// choices all collect here and are sent together on each submit.
		/// </summary>
		private readonly LoginRequestModel loginModel = new LoginRequestModel();
		protected bool hasBranch;

		public List<IdnValuePair> Clients { get; set; }
		public List<IdnValueParentPair> Branches { get; set; }
		private async Task HandleLogin()
		{
			// The same model is posted on both steps; on the second submit it also carries the
			// chosen ClientID and BranchID.
			var apiResponse = await RestService.PostAsync<LoginResponseModel,LoginRequestModel>("auth/login", loginModel,true);

			if(apiResponse != null)
			{
				// No token: stay on the page and switch the form to the selection step.
				if (string.IsNullOrEmpty(apiResponse.AccessToken))
				{
					hasBranch = true;
					// Clients stays null when the reply lists none, and the render tree then shows
					// only the branch selector.
					if(apiResponse.Clients !=null && apiResponse.Clients.Count>0)
					{
						Clients = apiResponse.Clients;
					}
					Branches = apiResponse.Branches;
				}
				else
				{
					// The cast requires the registered provider to be
					// LocalAuthenticationStateProvider; any other type throws
					// InvalidCastException.
					await ((LocalAuthenticationStateProvider)AuthenticationStateProvider).MarkUserAsAuthenticated(apiResponse);
					Nav.NavigateTo("/home");
				}
            }
		}
	}

    [Route("/auth/redirecttologin")]
    public class RedirectToLogin : ComponentBase
    {
        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IStringLocalizer<Resource> Localizer { get; set; }
        [Inject] private NavigationManager Nav { get; set; }
        [Inject] private IRestService RestService { get; set; }

        protected override void OnInitialized()
        {
            navigationManager.NavigateTo("/login");
        }
    }
}
