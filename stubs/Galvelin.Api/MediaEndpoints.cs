// Stand-in for the hotel's back-end API: uploaded media, kept in memory.
namespace Galvelin.Api
{
    public class Media
    {
        public int ID { get; set; }
        public string FolderName { get; set; }
        public string FileName { get; set; }
        public string ContentType { get; set; }
        public byte[] Content { get; set; }
    }

    public partial class Store
    {
        public List<Media> Media { get; } = new();
    }

    public static class MediaEndpoints
    {
        public static void Map(RouteGroupBuilder api)
        {
            api.MapPost("/media/upload", async (HttpRequest request, Store store) =>
            {
                var form = await request.ReadFormAsync();
                var file = form.Files.FirstOrDefault();
                if (file == null)
                    return Reply.Fail("Upload", "No file was sent");

                using var content = new MemoryStream();
                await file.CopyToAsync(content);
                lock (store)
                {
                    var media = new Media
                    {
                        ID = Store.NextId(store.Media, m => m.ID),
                        FolderName = form["FolderName"],
                        FileName = file.FileName,
                        ContentType = string.IsNullOrEmpty(file.ContentType) ? "application/octet-stream" : file.ContentType,
                        Content = content.ToArray(),
                    };
                    store.Media.Add(media);
                    return Results.Json(media.ID);
                }
            }).RequireAuthorization().DisableAntiforgery();

            api.MapGet("/media/{id:int}", (int id, Store store) =>
            {
                lock (store)
                {
                    var media = store.Media.FirstOrDefault(m => m.ID == id);
                    return media == null ? Results.NotFound() : Results.File(media.Content, media.ContentType);
                }
            });
        }

        /// <summary>
        /// The absolute address of a media, as every model's FileName carries it; empty when there
        /// is none.
        /// </summary>
        public static string Url(HttpRequest request, int? mediaId) =>
            mediaId > 0 ? $"{request.Scheme}://{request.Host}{request.PathBase}/api/media/{mediaId}" : "";
    }
}
