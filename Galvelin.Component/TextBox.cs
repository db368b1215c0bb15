using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Linq.Expressions;

namespace Galvelin.Component
{
    /// <summary>
    /// Labelled text input in a form group. Extra attributes (readonly, placeholder…) go to the
    /// input.
    /// </summary>
    public class TextBox : InputBase<string>
    {
        [Parameter]
        public string Label { get; set; }
        [Parameter]
        public string FormGroupClass { get; set; }
        /// <summary>
        /// The field whose validation message is shown under the input.
        /// </summary>
        [Parameter]
        public Expression<Func<string>> ValidationFor { get; set; }

        /// <summary>
        /// The element the value is edited in.
        /// </summary>
        protected virtual string ElementName => "input";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            InputHelper.FormGroup(builder, FormGroupClass, Label, BuildInput);
        }

        private void BuildInput(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, ElementName);
            builder.AddMultipleAttributes(1, AdditionalAttributes);
            builder.AddAttribute(2, "class", $"form-control {CssClass}".TrimEnd());
            builder.AddAttribute(3, "value", CurrentValueAsString);
            builder.AddAttribute(4, "onchange", EventCallback.Factory.CreateBinder<string>(this, value => CurrentValueAsString = value, CurrentValueAsString));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            InputHelper.ValidationMessage(builder, 5, ValidationFor);
        }

        protected override bool TryParseValueFromString(string value, out string result, out string validationErrorMessage)
        {
            result = value;
            validationErrorMessage = null;
            return true;
        }
    }
}
