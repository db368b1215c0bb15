using Blazored.LocalStorage;
using Galvelin.CommonModel;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Galvelin.Component.Services
{
    /// <summary>
    /// The signed-in user's access token, shared by RestService and the Image upload.
    /// </summary>
    internal static class BearerToken
    {
        /// <summary>
        /// Adds "Authorization: Bearer {AccessToken}" from the user kept under
        /// RestService.UserStorageKey. Without a stored token the request goes out as it is.
        /// </summary>
        internal static async Task AddToAsync(HttpRequestMessage request, ILocalStorageService localStorage)
        {
            var user = await localStorage.GetItemAsync<LoginResponseModel>(RestService.UserStorageKey);
            if (!string.IsNullOrEmpty(user?.AccessToken))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", user.AccessToken);
            }
        }
    }
}
