namespace Galvelin.Shared.Models
{
    /// <summary>
    /// The server's answer to a save or an action, and the body of a refusal. The message is a
    /// resource key.
    /// </summary>
    public class SuccessResponse
    {
        public string ResponseTitle { get; set; }
        public string ResponseMessage { get; set; }
    }
}
