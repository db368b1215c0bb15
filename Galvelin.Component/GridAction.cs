/*
 * Renders the right-floated action area of one grid row: a primary edit icon button that raises
 * OnEdit and a danger delete button that raises OnDelete.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Galvelin.Component
{
    /// <summary>
    /// Edit and delete icon buttons for a grid row. Delete asks no confirmation.
    /// </summary>
    public class GridAction : ComponentBase
    {
        [Parameter]
        public EventCallback OnEdit { get; set; }
        [Parameter]
        public EventCallback OnDelete { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-button-action float-right");
            GridEdit.IconButton(builder, 2, this, "btn-primary", "Edit", "fa-edit", OnEdit);
            // Each button needs its own sequence number, 2 and 3, because IconButton opens a
            // region at the number given.
            GridEdit.IconButton(builder, 3, this, "btn-danger", "Delete", "fa-times", OnDelete);
            builder.CloseElement();
        }
    }
}
