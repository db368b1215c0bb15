using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Threading.Tasks;

namespace Galvelin.Component
{
    /// <summary>
    /// Editor of an HTML string: a textarea with the given id, bound to Value, which the site's
    /// script ActiveCKEditor turns into a CKEditor after the first render. Each change in the
    /// editor comes back through EditorChanged. Validation messages are left to the page.
    /// </summary>
    public class CKEditor : InputBase<string>
    {
        [Inject]
        private IJSRuntime JS { get; set; }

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

        /// <summary>
        /// The editor replaces the textarea once it is in the page, with the value it holds.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await JS.InvokeVoidAsync("ActiveCKEditor", Id, DotNetObjectReference.Create(this));
            }
        }

        /// <summary>
        /// Called by the editor with its HTML after each change; setting CurrentValue raises
        /// ValueChanged and tells the EditContext.
        /// </summary>
        [JSInvokable]
        public void EditorChanged(string data)
        {
            CurrentValue = data;
        }

        protected override bool TryParseValueFromString(string value, out string result, out string validationErrorMessage)
        {
            result = value;
            validationErrorMessage = null;
            return true;
        }
    }
}
