internal sealed partial class NamedValueList : NamedCollectionBase<NamedValue> {
    static NamedValueList() {
        aajb = new ColumnDescriptor((PdfObjectTypeMask)48, 453, ResolutionMode.Required, default);
    }

    internal NamedValueList(Owner owner, IStyleHolder holder) : base(holder, aajb) {
        aajc = owner;
    }

    internal Owner GetOwner() => aajc;

    [System.Runtime.CompilerServices.IndexerName("NamedItem")]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Nullable<NamedValue> this[string itemName] {
        // Linear scan comparing byhd with ordinal string equality. It returns null when no item
        // matches, and ValidateItem relies on that.
        get {
            using (var enumerator = GetStructEnumerator())
                while (enumerator.MoveNext()) {
                    var item = enumerator.Current;
                    if (item.byhd() == itemName)
                        return item;
                }

            return null;
        }
    }

    public NamedValue AddNamed(string name) {
        if (string.IsNullOrEmpty(name))
            throw new System.ArgumentException(StringLookup.ogo(-1326210737), StringLookup.ogo(-1326404979));

        var item1 = new NamedValue(name, null);
        // Inserting through the overridden method below also notifies the owner of the new index.
        __neeac026248d2f0cba31870af(__ne4bfd3230b71653b6efc68dc(), item1);
        return item1;
    }

    public NamedValue AddNamed(string name, string qualifier) {
        if (string.IsNullOrEmpty(name))
            throw new System.ArgumentException(StringLookup.ogo(-1326210737), StringLookup.ogo(-1326404944));

        if (string.IsNullOrEmpty(qualifier))
            throw new System.ArgumentException(StringLookup.ogo(-1326210737), StringLookup.ogo(-1326404953));

        var item1 = new NamedValue(name, qualifier);
        __neeac026248d2f0cba31870af(__ne4bfd3230b71653b6efc68dc(), item1);
        return item1;
    }

    private protected override NamedValue ParseNamedValue(PdfObject value) {
        // A bare PdfString becomes a name with no qualifier. A PdfArray holds the qualifier at
        // index 0 and the name at index 1, which is the layout FormatNamedValue writes. Any other
        // object type throws.
        switch(value) {
            case PdfString text:
                return new NamedValue(text.ToString(), null);
            case PdfArray array:
                return new NamedValue(((PdfString)array[1]).ToString(), ((PdfString)array[0]).ToString());
        }

        throw new System.InvalidOperationException(StringLookup.ogo(-1326404950));
    }

    private protected override PdfObject FormatNamedValue(NamedValue value) {
        // A null or empty qualifier is written as a plain string. Otherwise the result is a
        // two-element array; for example, qualifier "q" and name "n" become ["q", "n"], which
        // ParseNamedValue reads back.
        if (string.IsNullOrEmpty(value.cgmw))
            return PdfString.akpx(value.byhd());
        return PdfArray.aawd(PdfString.akpx(value.cgmw), PdfString.akpx(value.byhd()));
    }

    private protected override void SetItem(int index, NamedValue item) {
        // The base applies each change first, and only then is the owner told which index changed.
        base.SetItem(index, item);
        GetOwner().aotq(index);
    }

    private protected override void __neeac026248d2f0cba31870af(int index, NamedValue item) {
        base.__neeac026248d2f0cba31870af(index, item);
        GetOwner().aotr(index);
    }

    private protected override void __nbbbe6f57c655fbc3552954c2(int index) {
        base.__nbbbe6f57c655fbc3552954c2(index);
        GetOwner().aots(index);
    }

    private protected override int IndexOfItem(NamedValue item) {
        // Linear search by Equals that returns the first matching index, or -1.
        for (int num = 0, num2 = Count; num < num2; num++)
            if (item.Equals(this[num]))
                return num;
        return -1;
    }

    private protected override void ValidateItem(int index, NamedValue item, bool isNew) {
        // A name that is already present is rejected, except when replacing the item at index with
        // one of the same name. Replacing "a" with "a" passes, replacing it with "b" while "b"
        // exists elsewhere throws, and any insertion of an existing name throws.
        if (this[item.byhd()].HasValue && (!isNew || this[index].byhd() != item.byhd()))
            throw new System.InvalidOperationException(StringLookup.ogo(-1326404876));
    }
}
