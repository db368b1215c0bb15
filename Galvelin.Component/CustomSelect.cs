using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System.Collections.Generic;
using System.Globalization;

namespace Galvelin.Component
{
    /// <summary>
    /// A select bound to Value like InputSelect; the options come as ChildContent. While Value is
    /// the default, which no option holds, an empty first option is shown, so that what is shown
    /// is what is sent.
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
            if (EqualityComparer<TValue>.Default.Equals(CurrentValue, default))
            {
                builder.OpenElement(6, "option");
                builder.AddAttribute(7, "value", "");
                builder.CloseElement();
            }
            builder.AddContent(8, ChildContent);
            builder.CloseElement();
        }

        protected override bool TryParseValueFromString(string value, out TValue result, out string validationErrorMessage)
        {
            return InputHelper.TryParse(value, CultureInfo.CurrentCulture, DisplayName ?? FieldIdentifier.FieldName, out result, out validationErrorMessage);
        }
    }
}
