namespace Galvelin.Shared.Resources
{
    /// <summary>
    /// Marker type of the Resource files. The keys are the English texts, so English needs no
    /// file; each other language has its Resource.{culture}.resx beside this class.
    /// </summary>
    public class Resource
    {
    }
}
