using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Galvelin.Component
{
    /// <summary>
    /// Editor of an HTML string. For now a plain textarea with the given id, bound to Value; the
    /// rich editor is to be attached to that id through JS. Validation messages are left to the
    /// page.
    /// </summary>
    public class CKEditor : InputBase<string>
    {
        [Parameter]
        public string Id { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "textarea");
            builder.AddMultipleAttributes(1, AdditionalAttributes);
            builder.AddAttribute(2, "id", Id);
            builder.AddAttribute(3, "class", $"form-control {CssClass}".TrimEnd());
            builder.AddAttribute(4, "value", CurrentValueAsString);
            builder.AddAttribute(5, "onchange", EventCallback.Factory.CreateBinder<string>(this, value => CurrentValueAsString = value, CurrentValueAsString));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
        }

        protected override bool TryParseValueFromString(string value, out string result, out string validationErrorMessage)
        {
            result = value;
            validationErrorMessage = null;
            return true;
        }
    }
}
