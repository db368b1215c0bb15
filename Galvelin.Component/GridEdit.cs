using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Galvelin.Component
{
    /// <summary>
    /// Edit icon button for a grid row.
    /// </summary>
    public class GridEdit : ComponentBase
    {
        [Parameter]
        public EventCallback OnEdit { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-button-action float-right");
            IconButton(builder, 2, this, "btn-primary", "Edit", "fa-edit", OnEdit);
            builder.CloseElement();
        }

        /// <summary>
        /// A link-styled button showing a Font Awesome icon, titled for what it does; the row and
        /// card controls share it.
        /// </summary>
        internal static void IconButton(RenderTreeBuilder builder, int sequence, ComponentBase receiver, string buttonClass, string title, string icon, EventCallback onClick)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", "btn btn-link " + buttonClass);
            builder.AddAttribute(3, "title", title);
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(receiver, onClick));
            builder.AddMarkupContent(5, $"<i class=\"fa {icon}\"></i>");
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
