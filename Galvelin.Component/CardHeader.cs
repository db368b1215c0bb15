/*
 * Renders a card's header row with the Title text on one side and, in the tools area, the shared
 * edit icon button, which raises OnEdit when clicked.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Galvelin.Component
{
    /// <summary>
    /// Card header with the title and an edit icon button.
    /// </summary>
    public class CardHeader : ComponentBase
    {
        [Parameter]
        public string Title { get; set; }
        [Parameter]
        public EventCallback OnEdit { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card-header");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-head-row");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-title");
            builder.AddContent(6, Title);
            builder.CloseElement();
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "card-tools");
            // IconButton wraps its markup in a region opened at sequence 9, so its own sequence
            // numbers restart at 0 there and cannot collide with those of this tree.
            GridEdit.IconButton(builder, 9, this, "btn-primary", "Edit", "fa-edit", OnEdit);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
