using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System.Globalization;

namespace Galvelin.Component
{
    /// <summary>
    /// A select bound to Value like InputSelect; the options come as ChildContent.
    /// </summary>
    public class CustomSelect<TValue> : InputBase<TValue>
    {
        [Parameter]
        public string Id { get; set; }
        [Parameter]
        public string Class { get; set; }
        /// <summary>
        /// The option elements.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "select");
            builder.AddMultipleAttributes(1, AdditionalAttributes);
            builder.AddAttribute(2, "id", Id);
            builder.AddAttribute(3, "class", $"{Class} {CssClass}".Trim());
            builder.AddAttribute(4, "value", CurrentValueAsString);
            builder.AddAttribute(5, "onchange", EventCallback.Factory.CreateBinder<string>(this, value => CurrentValueAsString = value, CurrentValueAsString));
            builder.SetUpdatesAttributeName("value");
            builder.AddContent(6, ChildContent);
            builder.CloseElement();
        }

        protected override bool TryParseValueFromString(string value, out TValue result, out string validationErrorMessage)
        {
            return InputHelper.TryParse(value, CultureInfo.CurrentCulture, DisplayName ?? FieldIdentifier.FieldName, out result, out validationErrorMessage);
        }
    }
}
