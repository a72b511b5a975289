/*
 * Holds three lists of different item types and summarizes their sizes as text. A helper turns an
 * optional sequence into a read-only list, giving back the shared empty instance when the sequence
 * is null or empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

internal sealed class ItemCollections
{
    private readonly IList<CertificateWrapper> primaryItems;
    private readonly IList<DocumentSource> secondaryItems;
    private readonly IList<OutlineItem2> tertiaryItems;

    public IList<CertificateWrapper> GetPrimaryItems()
    {
        return this.primaryItems;
    }

    public IList<DocumentSource> GetSecondaryItems()
    {
        return this.secondaryItems;
    }

    public IList<OutlineItem2> GetTertiaryItems()
    {
        return this.tertiaryItems;
    }

    /// <summary>
    /// Gets summary information about the number of items in each collection.
    /// </summary>
    public override string ToString()
    {
        // The three counts are formatted with the current culture, in the order primary,
        // secondary, tertiary.
        return string.Format(CultureInfo.CurrentCulture, StringTable.GetString(-1061117791),
            this.GetPrimaryItems().Count, this.GetSecondaryItems().Count, this.GetTertiaryItems().Count);
    }

    /// <summary>
    /// Converts enumerable to readonly collection which is a null-object pattern.
    /// </summary>
    private static ReadOnlyCollection<T> WrapAsList<T>(IEnumerable<T> defs, string paramName)
    {
        // A null sequence is treated like an empty one, not as an error.
        if (defs is null)
            return EmptyCollection<T>.Instance;

        // A single null element rejects the whole sequence, before it is copied.
        if (defs.Any(font => font is null))
            throw new ArgumentNullException(StringTable.GetString(-1061117719));

        // ToArray takes a snapshot, so later changes to the source sequence do not show up in the
        // returned collection.
        var items = defs.ToArray();
        if (items.Length == 0)
            return EmptyCollection<T>.Instance;

        return Array.AsReadOnly<T>(items);
    }
}
