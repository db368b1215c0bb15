using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Collections.Generic;

namespace Galvelin.Component
{
    /// <summary>
    /// A table of Items: GridHeader gives the header cells, GridRow the cells of one item and
    /// Footer, when set, the cells of an extra row below. Paging is left to the page.
    /// </summary>
    public class Grid<TItem> : ComponentBase
    {
        /// <summary>
        /// Null renders the table with no rows.
        /// </summary>
        [Parameter]
        public IEnumerable<TItem> Items { get; set; }
        /// <summary>
        /// Class of the outer div.
        /// </summary>
        [Parameter]
        public string Class { get; set; }
        /// <summary>
        /// Added to the table's "table" class.
        /// </summary>
        [Parameter]
        public string TableClass { get; set; }
        [Parameter]
        public RenderFragment GridHeader { get; set; }
        [Parameter]
        public RenderFragment<TItem> GridRow { get; set; }
        [Parameter]
        public RenderFragment Footer { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", Class);
            builder.OpenElement(2, "table");
            builder.AddAttribute(3, "class", $"table {TableClass}".TrimEnd());
            builder.OpenElement(4, "thead");
            builder.OpenElement(5, "tr");
            builder.AddContent(6, GridHeader);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(7, "tbody");
            if (Items != null)
            {
                foreach (var item in Items)
                {
                    builder.OpenElement(8, "tr");
                    builder.AddContent(9, GridRow, item);
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            if (Footer != null)
            {
                builder.OpenElement(10, "tfoot");
                builder.OpenElement(11, "tr");
                builder.AddContent(12, Footer);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
