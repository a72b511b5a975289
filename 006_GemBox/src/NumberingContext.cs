/*
 * Collects list numbering data while a document is read. It keeps override entries keyed by level,
 * pairs of list style and name, and level formats each tied to three style names. The constructor
 * seeds level 0. GetEntry returns null for any level that was never set. FindStyle looks up a
 * style by name in a StyleCollection and returns it only if it is of the requested type.
 */
using System;
using System.Collections.Generic;
using GemBox.Document;

internal sealed class NumberingContext
{
    #region Constructors
    
    /// <summary>
    /// Level 0 always has an entry afterwards, even when overrides is null.
    /// </summary>
    public NumberingContext(ListStyleOverrides overrides)
    {
        this.SetEntry(0, overrides);
    }
    #endregion
    #region PublicMethods

    public ListStyleOverrides GetEntry(Int32 level)
    {
        // A missing level gives null rather than throwing.
        if (!this.entries.TryGetValue(level, out var entry))
            entry = null;

        return entry;
    }

    internal void SetEntry(Int32 level, ListStyleOverrides overrides)
    {
        // Uses the indexer, so setting a level a second time replaces the earlier overrides.
        this.entries[level] = overrides;
    }

    internal void AddStyleName(ListStyle style, String name)
    {
        // Pairs go into a list, so duplicates are kept and insertion order is preserved.
        this.styleNames.Add(new KeyValuePair<ListStyle, String>(style, name));
    }

    internal void AddLevelFormat(ListLevelFormat format, String styleName, String linkedStyleName, String numberingStyleName)
    {
        this.levelFormats.Add(new ListLevelEntry(format, styleName, linkedStyleName, numberingStyleName));
    }
    #endregion
    #region PrivateMethods

    /// <summary>
    /// A null or empty name returns null without searching. A found style of another type also
    /// yields null, because of the as cast.
    /// </summary>
    private static TStyle FindStyle<TStyle>(String name, StyleCollection styles) where TStyle : Style
    {
        if (String.IsNullOrEmpty(name))
            return default(TStyle);

        return styles.Find(name) as TStyle;
    }
    #endregion
    #region Nested Classes

    /// <summary>
    /// An immutable record of one level format and its three style names, set once in the
    /// constructor.
    /// </summary>
    private sealed class ListLevelEntry
    {
        #region Constructors

        public ListLevelEntry(ListLevelFormat format, String styleName, String linkedStyleName, String numberingStyleName)
        {
            this.format = format;
            this.styleName = styleName;
            this.linkedStyleName = linkedStyleName;
            this.numberingStyleName = numberingStyleName;
        }
        #endregion
        #region Fields

        private readonly ListLevelFormat format;

        private readonly String styleName;

        private readonly String linkedStyleName;

        private readonly String numberingStyleName;
        #endregion
    }
    #endregion
    #region Fields

    private readonly Dictionary<Int32, ListStyleOverrides> entries = new Dictionary<Int32, ListStyleOverrides>();

    private readonly List<KeyValuePair<ListStyle, String>> styleNames = new List<KeyValuePair<ListStyle, String>>();

    private readonly List<ListLevelEntry> levelFormats = new List<ListLevelEntry>();
    #endregion
}
