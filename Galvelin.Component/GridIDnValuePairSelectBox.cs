using Galvelin.CommonModel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;

namespace Galvelin.Component
{
    /// <summary>
    /// A select over Source (value ID, text Value) bound to Value, without label, for a grid
    /// cell. A nullable TValue gets an empty first option, so nothing need be chosen; so does a
    /// value that is none of the options, so that what is shown is what is sent.
    /// </summary>
    public class GridIDnValuePairSelectBox<TValue> : InputBase<TValue>
    {
        private static readonly bool isNullable = Nullable.GetUnderlyingType(typeof(TValue)) != null;

        /// <summary>
        /// The options; null gives none.
        /// </summary>
        [Parameter]
        public List<IdnValuePair> Source { get; set; }
        /// <summary>
        /// The field whose validation message is shown under the select.
        /// </summary>
        [Parameter]
        public Expression<Func<TValue>> ValidationFor { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "select");
            builder.AddMultipleAttributes(1, AdditionalAttributes);
            builder.AddAttribute(2, "class", $"form-control {CssClass}".TrimEnd());
            builder.AddAttribute(3, "value", CurrentValueAsString);
            builder.AddAttribute(4, "onchange", EventCallback.Factory.CreateBinder<string>(this, value => CurrentValueAsString = value, CurrentValueAsString));
            builder.SetUpdatesAttributeName("value");
            if (isNullable || Source?.Exists(item => item.ID.ToString() == CurrentValueAsString) != true)
            {
                builder.OpenElement(5, "option");
                builder.AddAttribute(6, "value", "");
                builder.CloseElement();
            }
            if (Source != null)
            {
                foreach (var item in Source)
                {
                    builder.OpenElement(7, "option");
                    builder.AddAttribute(8, "value", item.ID);
                    builder.AddContent(9, item.Value);
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            InputHelper.ValidationMessage(builder, 10, ValidationFor);
        }

        protected override bool TryParseValueFromString(string value, out TValue result, out string validationErrorMessage)
        {
            return InputHelper.TryParse(value, CultureInfo.CurrentCulture, DisplayName ?? FieldIdentifier.FieldName, out result, out validationErrorMessage);
        }
    }
}
