using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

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
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "type", "button");
            builder.AddAttribute(4, "class", "btn btn-link btn-primary");
            builder.AddAttribute(5, "title", "Edit");
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnEdit));
            builder.AddMarkupContent(7, "<i class=\"fa fa-edit\"></i>");
            builder.CloseElement();
            builder.OpenElement(8, "button");
            builder.AddAttribute(9, "type", "button");
            builder.AddAttribute(10, "class", "btn btn-link btn-danger");
            builder.AddAttribute(11, "title", "Delete");
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnDelete));
            builder.AddMarkupContent(13, "<i class=\"fa fa-times\"></i>");
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
