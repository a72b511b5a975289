internal static partial class OptionsBuilder {
    [System.Serializable]
    private sealed class PredicateCache {
        public static System.Func<IRecordNode, bool> MatchFunc;
        public static readonly OptionsBuilder.PredicateCache Default = new OptionsBuilder.PredicateCache();
        public PredicateCache()
        {
        }
        internal bool Matches(IRecordNode node)
        {
            return node.GetParent() == (ExifTagId)ExifTagId.budn();
        }
    }

    /// <summary>
    /// Creates the options object and hands it, with the entries, to cfwc before getting its
    /// settings. The byte order and the enabled flag (passed as 1 or 0) are then applied to those
    /// settings, and the options object is returned.
    /// </summary>
    public static djk CreateOptions(ByteOrder byteOrder, bool enabled, EntryCollection entries) {
        djk options;
        options = new djk();
        cfwc(options, entries);
        CloneableSettings settings;
        settings = iyj.bxxw(options);
        settings.SetSettings(byteOrder);
        settings.SetDocumentInfo((dkg)(enabled ? 1 : 0));
        return options;
    }

}
