using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Globalization;
using System.Linq.Expressions;

namespace Galvelin.Component
{
    /// <summary>
    /// Markup and parsing shared by the input components.
    /// </summary>
    internal static class InputHelper
    {
        /// <summary>
        /// div.form-group {formGroupClass} holding the label and then the input.
        /// </summary>
        internal static void FormGroup(RenderTreeBuilder builder, string formGroupClass, string label, RenderFragment input)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", $"form-group {formGroupClass}".TrimEnd());
            builder.OpenElement(2, "label");
            builder.AddContent(3, label);
            builder.CloseElement();
            builder.AddContent(4, input);
            builder.CloseElement();
        }

        /// <summary>
        /// A ValidationMessage for validationFor; nothing when it is null.
        /// </summary>
        internal static void ValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> validationFor)
        {
            if (validationFor == null)
            {
                return;
            }
            builder.OpenRegion(sequence);
            builder.OpenComponent<ValidationMessage<TValue>>(0);
            builder.AddAttribute(1, "For", validationFor);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// BindConverter parse; "" gives null for a nullable TValue and fails for the others.
        /// </summary>
        internal static bool TryParse<TValue>(string value, CultureInfo culture, string fieldName, out TValue result, out string validationErrorMessage)
        {
            if (BindConverter.TryConvertTo(value, culture, out result))
            {
                validationErrorMessage = null;
                return true;
            }
            validationErrorMessage = $"The {fieldName} field is not valid.";
            return false;
        }
    }
}
