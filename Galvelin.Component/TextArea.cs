namespace Galvelin.Component
{
    /// <summary>
    /// Labelled multi-line text input in a form group, as TextBox. Extra attributes go to the
    /// textarea.
    /// </summary>
    public class TextArea : TextBox
    {
        protected override string ElementName => "textarea";
    }
}
