/// <summary>
/// Reads and writes a counted list of ProfileState entries after a ShortField header. The base
/// checks two fields with validators that expect 0xF and 2. ReadContents reads a 16-bit count, the
/// header and then that many entries, and WriteContents writes the same three parts in the same
/// order, taking the count from the list. CreateDefault seeds both base fields from the validators'
/// GetValue results, an empty list and a new header, while CloneDeep copies the base fields and
/// clones the header and each entry.
/// </summary>
sealed class RecordTable : ValueBase <RecordTable>
{
    static readonly Validator <ushort>.EqualityValidator _numberOfObjectsField = new Validator <ushort>.EqualityValidator (ResourceStrings.GetString (-1865392058), 0xF);
    static readonly Validator <uint>.EqualityValidator _versionField = new Validator <uint>.EqualityValidator (ResourceStrings.GetString (-1864922898), 2);

    ShortField _icClassTableHeader;
    System.Collections.Generic.IList <ProfileState> _icClassTable;

    public RecordTable () : base (_numberOfObjectsField, _versionField)
    {
    }

    public ShortField GetHeader ()
    {
        return _icClassTableHeader;
    }

    public void SetHeader (ShortField value)
    {
        _icClassTableHeader = value;
    }

    public System.Collections.Generic.IList <ProfileState> GetEntries ()
    {
        return _icClassTable;
    }

    public void SetEntries (System.Collections.Generic.IList <ProfileState> value)
    {
        _icClassTable = value;
    }

    protected override void ReadContents (BinaryDataReader reader)
    {
        var state = new RecordTable.ReadState ();

        state.reader = reader;

        ushort count = state.reader.ReadUInt16 ();

        SetHeader (CloneBase <ShortField>.rnw (state.reader));
        // ToList runs the lazy Select at once, so the entries are read in order right after the
        // header. ReadState passes the reader to the ReadEntry method group.
        SetEntries (System.Linq.Enumerable.ToList (System.Linq.Enumerable.Select (System.Linq.Enumerable.Range (0, count), state.ReadEntry)));
    }

    protected override void WriteContents (PaddedStringWriter writer)
    {
        // Cast to ushort to match the 16-bit count that ReadContents reads first.
        writer.Write ((ushort) GetEntries ().Count);

        GetHeader ().WriteTo (writer);

        foreach (var entry in GetEntries ())
            entry.WriteTo (writer);
    }

    public static RecordTable CreateDefault ()
    {
        var table = new RecordTable ();

        table.__n013a075e5ad1088c0bf3cd33 (_numberOfObjectsField.GetValue ());
        table.__n68971b0089bd69343a665066 (_versionField.GetValue ());

        table.SetEntries (new System.Collections.Generic.List <ProfileState> ());
        table.SetHeader (ShortField.Create ());

        return table;
    }

    public override RecordTable CloneDeep ()
    {
        var table = new RecordTable ();

        table.__n013a075e5ad1088c0bf3cd33 (__n65ce78b65f5dcf62d7076b63 ());
        table.__n68971b0089bd69343a665066 (__nb895ec34fe6101546bbe5978 ());

        table.SetEntries (System.Linq.Enumerable.ToList (System.Linq.Enumerable.Select (GetEntries (), item => item.Clone ())));
        table.SetHeader (GetHeader ().Clone ());

        return table;
    }

    sealed class ReadState
    {
        public BinaryDataReader reader;

        public ReadState ()
        {
        }

        internal ProfileState ReadEntry (int index)
        {
            return CloneBase <ProfileState>.rnw (reader);
        }
    }
}
