using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Galvelin.Component
{
    /// <summary>
    /// Links to pages 1 to TotalPages with PageIndex marked active; picking one raises
    /// LoadPageIndex with its number. Nothing is rendered for a single page.
    /// </summary>
    public class PaginationLink : ComponentBase
    {
        /// <summary>
        /// Taken from the same PagedList as the others; the links do not depend on it.
        /// </summary>
        [Parameter]
        public int PageSize { get; set; }
        /// <summary>
        /// The current page, 1-based.
        /// </summary>
        [Parameter]
        public int PageIndex { get; set; }
        [Parameter]
        public int TotalPages { get; set; }
        [Parameter]
        public EventCallback<int> LoadPageIndex { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (TotalPages <= 1)
            {
                return;
            }
            builder.OpenElement(0, "nav");
            builder.OpenElement(1, "ul");
            builder.AddAttribute(2, "class", "pagination");
            for (int i = 1; i <= TotalPages; i++)
            {
                // Each link captures its own page number.
                int page = i;
                builder.OpenElement(3, "li");
                builder.AddAttribute(4, "class", page == PageIndex ? "page-item active" : "page-item");
                builder.OpenElement(5, "button");
                builder.AddAttribute(6, "type", "button");
                builder.AddAttribute(7, "class", "page-link");
                builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => LoadPageIndex.InvokeAsync(page)));
                builder.AddContent(9, page);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
