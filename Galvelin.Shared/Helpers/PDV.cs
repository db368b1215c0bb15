namespace Galvelin.Shared.Helpers
{
    /// <summary>
    /// Product version and the one language offered beside English.
    /// </summary>
    public static class PDV
    {
        public const string Version = "1.0.0";
        public const string Language2 = "العربية";
        public const string Language2Code = "ar";
        public const string Language2Direction = "rtl";
    }
}
