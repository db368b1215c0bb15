namespace Galvelin.CommonModel
{
    public class IdnValuePair
    {
        public int ID { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// An option that belongs to another, such as a branch to its client.
    /// </summary>
    public class IdnValueParentPair : IdnValuePair
    {
        public int ParentID { get; set; }
    }
}
