/// <summary>
/// Maps three KeyAlgorithm values (Approved, Created, CreatedAndApproved) to a CryptoKeyInfo each.
/// Each CryptoKeyInfo holds a title and a description read from StringTable when the class
/// initialises, and exposes them through two getters.
/// </summary>
internal static class CryptoTables
{
    public static readonly System.Collections.Generic.IDictionary<KeyAlgorithm, CryptoKeyInfo> KeyInfos = new System.Collections.Generic.Dictionary<KeyAlgorithm, CryptoKeyInfo>(){{ KeyAlgorithm.Approved, new CryptoKeyInfo(StringTable.Get(-1060771886), StringTable.Get(-1060772071)) }, { KeyAlgorithm.Created, new CryptoKeyInfo(StringTable.Get(-1060771970), StringTable.Get(-1060767579)) }, { KeyAlgorithm.CreatedAndApproved, new CryptoKeyInfo(StringTable.Get(-1060767607), StringTable.Get(-1060767498)) }};
    /// <summary>
    /// Both strings are set once in the constructor and returned unchanged by the getters, so an
    /// instance never changes after construction.
    /// </summary>
    internal sealed class CryptoKeyInfo
    {
        private readonly string title;
        private readonly string description;
        public CryptoKeyInfo(string title, string description)
        {
            this.title = title;
            this.description = description;
        }

        public string GetTitle()
        {
            return title;
        }

        public string GetDescription()
        {
            return description;
        }
    }
}
