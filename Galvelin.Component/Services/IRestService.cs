using System.Threading.Tasks;

namespace Galvelin.Component.Services
{
    /// <summary>
    /// Calls to the back-end API. URLs are relative to the HttpClient's base address. A failed
    /// call gives back default (null, 0, false) instead of throwing; showError first shows the
    /// server's message in the JS error popup.
    /// </summary>
    public interface IRestService
    {
        /// <summary>
        /// GET {url}?{query}; the query is appended as given, unescaped.
        /// </summary>
        Task<T> GetAsync<T>(string url, string query, bool showError = false);

        /// <summary>
        /// POST of the model as JSON; the answer is read as TResult.
        /// </summary>
        Task<TResult> PostAsync<TResult, TModel>(string url, TModel model, bool showError = true);

        /// <summary>
        /// DELETE {url}?id={id}; returns the bool the server answers.
        /// </summary>
        Task<bool> DeleteAsync(string url, int id, bool showError = true);
    }
}
