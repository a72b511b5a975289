/*
 * Presents a list of gga items stored in a PDF dictionary held by the page layout, where each item
 * pairs a value from one entry (a name or an array) with a boolean from a parallel flag entry.
 * LoadItems reads both entries into the items and flags arrays when the object is built. Every
 * mutating Core override edits those arrays in memory and then calls SaveItems to write them back.
 * Flags use a compact form: a missing flag means true, so flags holds entries only up to the last
 * false and trailing trues are trimmed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class PdfWidgetArray : EnumerableView<gga>
{
    /// <summary>
    /// The layout whose __n134d211ec1f5141df25a11ca() object holds the dictionary under
    /// DictionaryName.
    /// </summary>
    private readonly PdfPageLayout layout;
    /// <summary>
    /// Item values in list order. When the stored entry is a single name, this is a one-element
    /// array built by LoadItems. Otherwise it is the stored array object itself, so edits to it
    /// change the stored entry directly.
    /// </summary>
    private PdfArray items;
    /// <summary>
    /// Flags parallel to items but possibly shorter: index i has no entry when i &gt;= flags.Count,
    /// and GetFlag then reports true.
    /// </summary>
    private PdfArray flags;

    internal PdfWidgetArray(PdfPageLayout layout) : base(null)
    {
        this.layout = layout;
        // LoadItems must run before any other member, since items and flags are null until it
        // does.
        LoadItems();
    }

    private static readonly VersionedName DictionaryName = new VersionedName(StringTable.bvwc(-1061139303), PdfObjectType.Dictionary, 379, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(ReferenceFlags?));

    private static readonly VersionedName ItemsName = new VersionedName(StringTable.bvwc(-1060729978), PdfObjectType.Name | PdfObjectType.Array, 381, PdfVersion.PDF_1_0, ReferenceFlags.Required, default(ReferenceFlags?));

    private static readonly VersionedName FlagsName = new VersionedName(StringTable.bvwc(-1060730338), PdfObjectType.Boolean | PdfObjectType.Array, 381, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(ReferenceFlags?));

    /// <summary>
    /// Reads and writes through the layout on each access, so the getter reflects whatever
    /// SaveItems last set, including null after the list is emptied.
    /// </summary>
    private PdfDictionary? Dictionary
    {
        get => (PdfDictionary)layout.__n134d211ec1f5141df25a11ca().biky(DictionaryName);
        set => layout.__n134d211ec1f5141df25a11ca().bikz(DictionaryName, value);
    }

    internal override ObjectSource Source => items;

    internal override PdfArray ItemList => items;

    /// <summary>
    /// Removes only the first item whose atsj() value equals item, ignoring its flag, and reports
    /// whether one was found.
    /// </summary>
    internal bool RemoveItem(BinarySequence item)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].atsj().Equals(item))
            {
                RemoveAtCore(i);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Conversion from a single value is not supported; items are built from both arrays by
    /// GetItemCore, CopyToCore and the enumerator instead.
    /// </summary>
    private protected override gga ConvertFromValue(PdfValue value)
    {
        throw new NotSupportedException();
    }

    private protected override PdfValue ConvertToValue(gga item)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Example: with items [A, B, C] and flags [false], index 0 gives (A, false) and index 2 gives
    /// (C, true).
    /// </summary>
    private protected override gga GetItemCore(int index)
    {
        return new gga((BinarySequence)items[index].atsj(), GetFlag(index));
    }

    private protected override void SetItemCore(int index, gga item)
    {
        // The check runs before any change, so a rejected item leaves items, flags and the
        // dictionary untouched; the two throws differ only in the parameter name string.
        if (!layout.GetCachedActions().mcq(item.bfnl()))
        {
            throw new ArgumentException(RangeFormatter.bqkn(StringTable.bvwc(-1061139220), new object[] { item.bfnl() }), StringTable.bvwc(-1061139409));
        }

        // The value is stored before its flag, and SaveItems runs only after both arrays agree, so
        // the dictionary is written with them in step.
        items[index] = item.bfnl();
        SetFlag(index, item.bfnm());
        SaveItems();
    }

    private protected override void InsertCore(int index, gga item)
    {
        if (!layout.GetCachedActions().mcq(item.bfnl()))
        {
            throw new ArgumentException(RangeFormatter.bqkn(StringTable.bvwc(-1061139220), new object[] { item.bfnl() }), StringTable.bvwc(-1061139422));
        }

        items.Insert(index, item.bfnl());
        InsertFlag(index, item.bfnm());
        SaveItems();
    }

    private protected override void RemoveAtCore(int index)
    {
        // Both arrays must lose the same position so later flags stay aligned with their items;
        // RemoveFlag does nothing when index is past the stored flags.
        items.RemoveAt(index);
        RemoveFlag(index);
        SaveItems();
    }

    private protected override void ClearCore()
    {
        // Emptying items makes SaveItems remove both entries and drop the dictionary.
        items.Clear();
        flags.Clear();
        SaveItems();
    }

    /// <summary>
    /// A match needs both the value, compared with Equals on the stored element, and the flag, so
    /// the same value with the other flag is not found.
    /// </summary>
    private protected override int IndexOfCore(gga item)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].Equals(item.bfnl()) && (GetFlag(i) == item.bfnm()))
            {
                return i;
            }
        }

        return -1;
    }

    private protected override bool ContainsCore(gga item)
    {
        return IndexOfCore(item) >= 0;
    }

    private protected override void CopyToCore(gga[] array, int arrayIndex)
    {
        // Validates the destination and its room for items.Count elements before any write.
        ListWrapperBase.ValidateCopyArguments(array, arrayIndex, items.Count);

        for (int i = 0; i < items.Count; i++)
        {
            array[arrayIndex + i] = new gga((BinarySequence)items[i].atsj(), GetFlag(i));
        }
    }

    /// <summary>
    /// Returns the struct enumerator so a foreach over this type doesn't box it; GetEnumeratorCore
    /// boxes it for the interface path.
    /// </summary>
    public Enumerator2 GetEnumerator()
    {
        return new Enumerator2(this);
    }

    private protected override IEnumerator<gga> GetEnumeratorCore()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Only the constructor calls this, so later edits work on the arrays it sets.
    /// </summary>
    private void LoadItems()
    {
        PdfDictionary? dictionary = Dictionary;
        // Without a dictionary the list is empty; both arrays start fresh and are attached only
        // when SaveItems first has an item.
        if (dictionary is null)
        {
            items = PdfArray.bbxq();
            flags = PdfArray.bbxq();
            return;
        }

        PdfValue itemsValue = dictionary.biky(ItemsName);
        // A single name is stored without an array, so it is wrapped; any other kind yields an
        // empty list. Example: a stored /X gives items [X].
        switch (itemsValue.Kind)
        {
            case ValueKind.Name:
                items = PdfArray.bbxq(1);
                items.Add(itemsValue);
                break;
            case ValueKind.Array:
                items = (PdfArray)itemsValue;
                break;
            default:
                items = PdfArray.bbxq();
                break;
        }

        PdfValue flagsValue = dictionary.biky(FlagsName);
        if (flagsValue is null)
        {
            flags = PdfArray.bbxq();
            return;
        }

        switch (flagsValue.Kind)
        {
            // A lone boolean applies to the single item; true is the implicit default, so only
            // false is kept.
            case ValueKind.Boolean:
                flags = PdfArray.bbxq(1);
                if (ReferenceEquals(flagsValue, BooleanValue.GetFalse()))
                {
                    flags.Add(flagsValue);
                }
                break;
            case ValueKind.Array:
                flags = (PdfArray)flagsValue;
                // Flags past the last item are dropped; flags is switched to the bbxw(true) result
                // first, so the removals act on that result rather than on the stored array.
                if (flags.Count > items.Count)
                {
                    flags = flags.bbxw(true);
                    while (flags.Count > items.Count)
                    {
                        flags.RemoveAt(flags.Count - 1);
                    }
                }

                // Trailing trues are trimmed to keep the compact form that GetFlag, SetFlag and
                // RemoveFlag rely on; the ReferenceEquals check calls bbxw only if truncation has
                // not already replaced flags. Example: [false, true, true] becomes [false].
                if (flags.Count > 0 && ReferenceEquals(flags[flags.Count - 1].atsj(), BooleanValue.GetTrue()))
                {
                    if (ReferenceEquals(flags, flagsValue))
                    {
                        flags = flags.bbxw(true);
                    }

                    while (flags.Count > 0 && ReferenceEquals(flags[flags.Count - 1].atsj(), BooleanValue.GetTrue()))
                    {
                        flags.RemoveAt(flags.Count - 1);
                    }
                }
                break;
            default:
                flags = PdfArray.bbxq();
                break;
        }
    }

    /// <summary>
    /// Writes both arrays back in their smallest form: one element is stored as itself instead of a
    /// one-element array, an empty flags array omits its entry, and an empty list removes both
    /// entries and clears Dictionary. Entries are set only when the stored object differs by
    /// reference, so an array already in the dictionary is not set again.
    /// </summary>
    private void SaveItems()
    {
        PdfDictionary? dictionary = Dictionary;
        if (items.Count == 0)
        {
            if (dictionary != null)
            {
                dictionary.Remove(ItemsName.GetName());
                dictionary.Remove(FlagsName.GetName());
                Dictionary = null;
            }
        }
        else if (dictionary is null)
        {
            // The new dictionary is attached to the layout before its entries are filled.
            Dictionary = dictionary = PdfDictionary.bika(1);
            dictionary.bikz(ItemsName, items.Count == 1 ? items[0] : items);
            if (flags.Count > 0)
            {
                dictionary.bikz(FlagsName, flags.Count == 1 ? flags[0] : flags);
            }
        }
        else
        {
            PdfValue currentItems = dictionary.biky(ItemsName);
            // Example: going from two items to one replaces the stored array with items[0]; going
            // back to two stores the items array itself.
            if (items.Count == 1)
            {
                if (!ReferenceEquals(currentItems, items[0]))
                {
                    dictionary.bikz(ItemsName, items[0]);
                }
            }
            else if (!ReferenceEquals(currentItems, items))
            {
                dictionary.bikz(ItemsName, items);
            }

            PdfValue currentFlags = dictionary.biky(FlagsName);
            if (flags.Count == 0)
            {
                if (currentFlags != null)
                {
                    dictionary.Remove(FlagsName.GetName());
                }
            }
            else if (flags.Count == 1)
            {
                if (!ReferenceEquals(currentFlags, flags[0]))
                {
                    dictionary.bikz(FlagsName, flags[0]);
                }
            }
            else if (!ReferenceEquals(currentFlags, flags))
            {
                dictionary.bikz(FlagsName, flags);
            }
        }
    }

    /// <summary>
    /// Positions past the end of flags default to true. Example: flags [false, false] and index 5
    /// gives true.
    /// </summary>
    private bool GetFlag(int index)
    {
        if (index >= flags.Count)
        {
            return true;
        }

        return ((BooleanValue)flags[index].atsj()).GetBoolValue();
    }

    /// <summary>
    /// Setting the last stored flag to true removes it and any trues that then trail; setting a
    /// false beyond the end pads with trues first. Example: flags [false] with SetFlag(3, false)
    /// gives [false, true, true, false], and then SetFlag(3, true) gives [false]. Setting true
    /// beyond the end changes nothing.
    /// </summary>
    private void SetFlag(int index, bool value)
    {
        if (index < flags.Count)
        {
            if (value && index == flags.Count - 1)
            {
                // Remove.
                flags.RemoveAt(flags.Count - 1);

                while (flags.Count > 0 && ReferenceEquals(flags[flags.Count - 1], BooleanValue.GetTrue()))
                {
                    flags.RemoveAt(flags.Count - 1);
                }
            }
            else
            {
                flags[index] = BooleanValue.FromBool(value);
            }
        }
        else if (!value)
        {
            // Add.
            while (index > flags.Count)
            {
                flags.Add(BooleanValue.GetTrue());
            }

            flags.Add(BooleanValue.GetFalse());
        }
    }

    /// <summary>
    /// Shifts later flags along with the items. A true inserted exactly at the end, or past it, is
    /// not stored because it is the default; a false past the end is padded with trues. Example:
    /// with flags [false], InsertFlag(1, true) leaves [false] and InsertFlag(0, true) gives [true,
    /// false].
    /// </summary>
    private void InsertFlag(int index, bool value)
    {
        if (index <= flags.Count)
        {
            // Insert.
            if (!value || index != flags.Count)
            {
                flags.Insert(index, BooleanValue.FromBool(value));
            }
        }
        else if (!value)
        {
            // Add.
            while (index > flags.Count)
            {
                flags.Add(BooleanValue.GetTrue());
            }

            flags.Add(BooleanValue.GetFalse());
        }
    }

    /// <summary>
    /// Removing a stored flag may leave trues at the end, which are trimmed; an index past the end
    /// needs no change since all later flags are implicit.
    /// </summary>
    private void RemoveFlag(int index)
    {
        if (index < flags.Count)
        {
            // Remove.
            flags.RemoveAt(index);
            while (flags.Count > 0 && ReferenceEquals(flags[flags.Count - 1], BooleanValue.GetTrue()))
            {
                flags.RemoveAt(flags.Count - 1);
            }
        }
    }

    /// <summary>
    /// Walks the items array with its own enumerator and counts the position in index, so Current
    /// can pair each value with GetFlag(index); index is -1 until the first MoveNext, and each read
    /// of Current builds a new gga.
    /// </summary>
    public struct Enumerator2 : IEnumerator<gga>
    {
        private readonly PdfWidgetArray owner;
        private PdfArray.fql inner;
        private int index;

        internal Enumerator2(PdfWidgetArray owner)
        {
            this.owner = owner;
            inner = owner.items.bbxy();
            index = -1;
        }

        public gga Current => new gga((BinarySequence)inner.Current.atsj(), owner.GetFlag(index));

        public bool MoveNext()
        {
            if (inner.MoveNext())
            {
                index++;
                return true;
            }

            return false;
        }

        public void Dispose()
        {
        }

        object IEnumerator.Current => new gga((BinarySequence)((PdfValue)inner.Current).atsj(), owner.GetFlag(index));

        /// <summary>
        /// Resets inner through the non-generic interface and also rewinds index so flags stay
        /// aligned with values.
        /// </summary>
        void IEnumerator.Reset()
        {
            IEnumerator enumerator = inner;
            enumerator.Reset();
            index = -1;
        }
    }
}
