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
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "type", "button");
            builder.AddAttribute(4, "class", "btn btn-link btn-primary");
            builder.AddAttribute(5, "title", "Edit");
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnEdit));
            builder.AddMarkupContent(7, "<i class=\"fa fa-edit\"></i>");
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
