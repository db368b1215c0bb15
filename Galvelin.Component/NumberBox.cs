using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Globalization;
using System.Linq.Expressions;

namespace Galvelin.Component
{
    /// <summary>
    /// Labelled number input in a form group, for int, decimal, int? and the like. The value is
    /// written and read in the invariant culture, as type="number" expects. Extra attributes go
    /// to the input.
    /// </summary>
    public class NumberBox<TValue> : InputBase<TValue>
    {
        [Parameter]
        public string Label { get; set; }
        [Parameter]
        public string FormGroupClass { get; set; }
        /// <summary>
        /// The field whose validation message is shown under the input.
        /// </summary>
        [Parameter]
        public Expression<Func<TValue>> ValidationFor { get; set; }
        /// <summary>
        /// The html min; it limits the browser input only.
        /// </summary>
        [Parameter]
        public string Min { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            InputHelper.FormGroup(builder, FormGroupClass, Label, BuildInput);
        }

        private void BuildInput(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "step", "any");
            builder.AddAttribute(2, "min", Min);
            builder.AddMultipleAttributes(3, AdditionalAttributes);
            builder.AddAttribute(4, "type", "number");
            builder.AddAttribute(5, "class", $"form-control {CssClass}".TrimEnd());
            builder.AddAttribute(6, "value", CurrentValueAsString);
            builder.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder<string>(this, value => CurrentValueAsString = value, CurrentValueAsString));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            InputHelper.ValidationMessage(builder, 8, ValidationFor);
        }

        protected override string FormatValueAsString(TValue value)
        {
            return BindConverter.FormatValue(value, CultureInfo.InvariantCulture)?.ToString();
        }

        protected override bool TryParseValueFromString(string value, out TValue result, out string validationErrorMessage)
        {
            return InputHelper.TryParse(value, CultureInfo.InvariantCulture, DisplayName ?? FieldIdentifier.FieldName, out result, out validationErrorMessage);
        }
    }
}
