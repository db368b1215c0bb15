using Microsoft.JSInterop;
using System.Threading.Tasks;

namespace Galvelin.Component.Helpers
{
    /// <summary>
    /// Calls of the site's browser functions of the same names. Messages may contain HTML.
    /// </summary>
    public static class JSRuntimeExtensions
    {
        /// <summary>
        /// JS SuccessMessage(message, title). The icon is accepted for the callers that pass
        /// one (always "") and is not sent.
        /// </summary>
        public static Task SuccessMessage(this IJSRuntime js, string message, string title, string icon = "")
        {
            return js.InvokeVoidAsync("SuccessMessage", message, title).AsTask();
        }

        /// <summary>
        /// JS ErrorMessage(message, title).
        /// </summary>
        public static Task ErrorMessage(this IJSRuntime js, string message, string title = "")
        {
            return js.InvokeVoidAsync("ErrorMessage", message, title).AsTask();
        }

        /// <summary>
        /// JS ShowMessage(message, title).
        /// </summary>
        public static Task ShowMessage(this IJSRuntime js, string message, string title)
        {
            return js.InvokeVoidAsync("ShowMessage", message, title).AsTask();
        }

        /// <summary>
        /// JS AutoFocus(elementId); the element must already be rendered.
        /// </summary>
        public static Task AutoFocus(this IJSRuntime js, string elementId)
        {
            return js.InvokeVoidAsync("AutoFocus", elementId).AsTask();
        }

        /// <summary>
        /// JS Confirm(title, message); true when the user confirms.
        /// </summary>
        public static Task<bool> Confirm(this IJSRuntime js, string title, string message)
        {
            return js.InvokeAsync<bool>("Confirm", title, message).AsTask();
        }
    }
}
