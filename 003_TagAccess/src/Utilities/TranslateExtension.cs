namespace TagAccess.Utilities
{
    /// <summary>
    /// The "key".Translate() form of General.Translate. It lives apart from General because
    /// callers that import General with "using static" call Translate(key) by its simple name,
    /// which an extension method cannot serve.
    /// </summary>
    public static class TranslateExtension
    {
        public static string Translate(this string key)
        {
            return General.Translate(key);
        }
    }
}
