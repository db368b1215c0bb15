using Blazored.LocalStorage;
using Galvelin.Component.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace Galvelin.Component
{
    /// <summary>
    /// Shows the image of MediaID and offers a file picker. The picked file is only kept;
    /// UploadImage sends it when the page saves.
    /// </summary>
    public class Image : ComponentBase
    {
        private const long MaxFileSize = 10 * 1024 * 1024;

        [Inject]
        private HttpClient Http { get; set; }
        [Inject]
        private ILocalStorageService LocalStorage { get; set; }

        /// <summary>
        /// The stored media; null or 0 shows no image.
        /// </summary>
        [Parameter]
        public int? MediaID { get; set; }
        /// <summary>
        /// The server folder the upload goes to.
        /// </summary>
        [Parameter]
        public string FolderName { get; set; }
        [Parameter]
        public string DivClass { get; set; }
        [Parameter]
        public string Label { get; set; }

        private IBrowserFile file;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", DivClass);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "form-group");
            builder.OpenElement(4, "label");
            builder.AddContent(5, Label);
            builder.CloseElement();
            if (MediaID > 0)
            {
                builder.OpenElement(6, "img");
                builder.AddAttribute(7, "src", $"{Http.BaseAddress}media/{MediaID}");
                builder.AddAttribute(8, "alt", Label);
                builder.AddAttribute(9, "class", "img-fluid d-block mb-2");
                builder.CloseElement();
            }
            builder.OpenComponent<InputFile>(10);
            builder.AddAttribute(11, "accept", "image/*");
            builder.AddAttribute(12, "class", "form-control");
            builder.AddAttribute(13, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, e => file = e.File));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Posts the picked file with FolderName to media/upload and returns the new MediaID.
        /// Without a picked file, or when the upload fails, the current MediaID comes back.
        /// </summary>
        public async Task<int?> UploadImage()
        {
            if (file == null)
            {
                return MediaID;
            }
            try
            {
                using var content = new MultipartFormDataContent();
                var fileContent = new StreamContent(file.OpenReadStream(MaxFileSize));
                if (!string.IsNullOrEmpty(file.ContentType))
                {
                    fileContent.Headers.ContentType = new MediaTypeHeaderValue(file.ContentType);
                }
                content.Add(fileContent, "file", file.Name);
                content.Add(new StringContent(FolderName ?? ""), "FolderName");
                using var request = new HttpRequestMessage(HttpMethod.Post, "media/upload") { Content = content };
                await BearerToken.AddToAsync(request, LocalStorage);
                using var response = await Http.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadFromJsonAsync<int>();
                }
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is JsonException || ex is IOException)
            {
            }
            return MediaID;
        }
    }
}
