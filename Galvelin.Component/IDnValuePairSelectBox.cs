using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Galvelin.Component
{
    /// <summary>
    /// The IdnValuePair select of GridIDnValuePairSelectBox with a label, in a form group.
    /// </summary>
    public class IDnValuePairSelectBox<TValue> : GridIDnValuePairSelectBox<TValue>
    {
        [Parameter]
        public string Label { get; set; }
        [Parameter]
        public string FormGroupClass { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            InputHelper.FormGroup(builder, FormGroupClass, Label, base.BuildRenderTree);
        }
    }
}
