using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Galvelin.CommonModel;
using Galvelin.Component.Services;
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;

namespace Galvelin.Client
{
    /// <summary>
    /// Keeps the signed-in user's LoginResponseModel in local storage, where RestService reads its
    /// token, and builds the user from the access token's payload, so a reload keeps the sign-in.
    /// </summary>
    public class LocalAuthenticationStateProvider : AuthenticationStateProvider
    {
        private readonly ILocalStorageService localStorage;

        public LocalAuthenticationStateProvider(ILocalStorageService localStorage)
        {
            this.localStorage = localStorage;
        }

        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            var login = await localStorage.GetItemAsync<LoginResponseModel>(RestService.UserStorageKey);
            return new AuthenticationState(BuildUser(login?.AccessToken));
        }

        public async Task MarkUserAsAuthenticated(LoginResponseModel response)
        {
            await localStorage.SetItemAsync(RestService.UserStorageKey, response);
            NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(BuildUser(response.AccessToken))));
        }

        public async Task LogoutAsync()
        {
            await localStorage.RemoveItemAsync(RestService.UserStorageKey);
            NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(BuildUser(null))));
        }

        /// <summary>
        /// The token is a JWT; its payload's claims become the user's, with "name" as the name and
        /// each "role" as a role. No token gives an anonymous user.
        /// </summary>
        private static ClaimsPrincipal BuildUser(string token)
        {
            if (string.IsNullOrEmpty(token))
                return new ClaimsPrincipal(new ClaimsIdentity());

            var payload = token.Split('.')[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            using var json = JsonDocument.Parse(Convert.FromBase64String(payload));

            var claims = new List<Claim>();
            foreach (var property in json.RootElement.EnumerateObject())
            {
                if (property.Value.ValueKind == JsonValueKind.Array)
                {
                    foreach (var item in property.Value.EnumerateArray())
                        claims.Add(new Claim(property.Name, item.ToString()));
                }
                else
                {
                    claims.Add(new Claim(property.Name, property.Value.ToString()));
                }
            }
            return new ClaimsPrincipal(new ClaimsIdentity(claims, "jwt", "name", "role"));
        }
    }
}
