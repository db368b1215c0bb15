using Blazored.LocalStorage;
using Galvelin.Component.Helpers;
using Galvelin.Shared.Models;
using Galvelin.Shared.Resources;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace Galvelin.Component.Services
{
    /// <summary>
    /// IRestService over the registered HttpClient. Every call carries the signed-in user's
    /// token; bodies are JSON with the System.Text.Json web defaults.
    /// </summary>
    public class RestService : IRestService
    {
        /// <summary>
        /// Local storage key of the signed-in user's LoginResponseModel, written by the client's
        /// auth state provider.
        /// </summary>
        public const string UserStorageKey = "authUser";

        private readonly HttpClient http;
        private readonly IJSRuntime js;
        private readonly ILocalStorageService localStorage;
        private readonly IStringLocalizer<Resource> localizer;

        public RestService(HttpClient http, IJSRuntime js, ILocalStorageService localStorage, IStringLocalizer<Resource> localizer)
        {
            this.http = http;
            this.js = js;
            this.localStorage = localStorage;
            this.localizer = localizer;
        }

        public Task<T> GetAsync<T>(string url, string query, bool showError = false)
        {
            return SendAsync<T>(new HttpRequestMessage(HttpMethod.Get, $"{url}?{query}"), showError);
        }

        public Task<TResult> PostAsync<TResult, TModel>(string url, TModel model, bool showError = true)
        {
            return SendAsync<TResult>(new HttpRequestMessage(HttpMethod.Post, url) { Content = JsonContent.Create(model) }, showError);
        }

        public Task<bool> DeleteAsync(string url, int id, bool showError = true)
        {
            return SendAsync<bool>(new HttpRequestMessage(HttpMethod.Delete, $"{url}?id={id}"), showError);
        }

        /// <summary>
        /// A non-success status or an unreachable server gives default.
        /// </summary>
        private async Task<T> SendAsync<T>(HttpRequestMessage request, bool showError)
        {
            using (request)
            {
                try
                {
                    await BearerToken.AddToAsync(request, localStorage);
                    using var response = await http.SendAsync(request);
                    if (response.IsSuccessStatusCode)
                    {
                        return await response.Content.ReadFromJsonAsync<T>();
                    }
                    if (showError)
                    {
                        await ShowErrorAsync(response);
                    }
                }
                catch (HttpRequestException)
                {
                    if (showError)
                    {
                        await js.ErrorMessage(localizer["The server could not be reached."]);
                    }
                }
            }
            return default;
        }

        /// <summary>
        /// The error body is a SuccessResponse whose message is a resource key. A body without
        /// one shows the status code instead.
        /// </summary>
        private async Task ShowErrorAsync(HttpResponseMessage response)
        {
            SuccessResponse error = null;
            try
            {
                error = await response.Content.ReadFromJsonAsync<SuccessResponse>();
            }
            catch (JsonException)
            {
            }

            if (string.IsNullOrEmpty(error?.ResponseMessage))
            {
                await js.ErrorMessage($"{(int)response.StatusCode} {response.StatusCode}");
            }
            else
            {
                await js.ErrorMessage(localizer[error.ResponseMessage], error.ResponseTitle);
            }
        }
    }
}
