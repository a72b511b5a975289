/// <summary>
/// Base for binary records that carry a four-byte subtype tag at their start. A static constructor
/// turns four-character resource strings into integer tags with ParseTag. Create reads the tag at a
/// position and builds the matching subclass, while GetTypeName and GetSubTypeName map tag values
/// back to names for ToString. The static constructor runs on first use of the type, so the tags
/// always exist before any lookup. Each record keeps a reference to the shared byte buffer plus its
/// start and size, not its own copy.
/// </summary>
internal abstract class TaggedRecord
{
    /// <summary>
    /// Tags compared against the outer recordType in GetTypeName.
    /// </summary>
    private static readonly int typeTag1;
    private static readonly int typeTag2;
    private static readonly int typeTag3;
    private static readonly int typeTag4;
    private static readonly int typeTag5;
    private static readonly int typeTag6;
    private static readonly int typeTag7;
    private static readonly int typeTag8;
    private static readonly int typeTag9;
    private static readonly int typeTag10;
    private static readonly int typeTag11;
    private static readonly int typeTag12;
    private static readonly int typeTag13;
    private static readonly int typeTag14;
    /// <summary>
    /// Tags compared against the subtype read from the data; both Create and GetSubTypeName test
    /// them.
    /// </summary>
    private static readonly int textRecordTag;
    private static readonly int variantRecordTag;
    private static readonly int glyphIndexTableTag;
    private static readonly int indexedRecordTag;
    private static readonly int fixedPointRecordTag;
    private static readonly int linkedRecordTag;
    private static readonly int extendedRecordTag;
    private static readonly int fontTableRecordTag;
    private static readonly int packedRecordTag;
    private static readonly int trailingRecordTag;
    /// <summary>
    /// Public mutable fields. The caller supplies recordType, and subType is read from the first
    /// four bytes at start.
    /// </summary>
    public int recordType;
    public int subType;
    public byte[] data;
    public int start;
    public int size;

    protected internal TaggedRecord(int recordType, byte[] data, int start, int size)
    {
        this.recordType = recordType;
        this.data = data;
        this.start = start;
        this.size = size;
        // ReadInt32 at start needs at least four bytes of data from start onward.
        this.subType = BinaryRecordBase.ReadInt32(data, start);
    }

    /// <summary>
    /// typeTag2 and textRecordTag are parsed from the same resource string, so they hold equal
    /// values.
    /// </summary>
    static TaggedRecord()
    {
        typeTag1 = ParseTag(ResourceStrings.ResolveString(1898419006));
        typeTag2 = ParseTag(ResourceStrings.ResolveString(1898382483));
        typeTag3 = ParseTag(ResourceStrings.ResolveString(1898382488));
        typeTag4 = ParseTag(ResourceStrings.ResolveString(1898396789));
        typeTag5 = ParseTag(ResourceStrings.ResolveString(1898382430));
        typeTag6 = ParseTag(ResourceStrings.ResolveString(1898382417));
        typeTag7 = ParseTag(ResourceStrings.ResolveString(1898382404));
        typeTag8 = ParseTag(ResourceStrings.ResolveString(1898396776));
        typeTag9 = ParseTag(ResourceStrings.ResolveString(1898382463));
        typeTag10 = ParseTag(ResourceStrings.ResolveString(1898382450));
        typeTag11 = ParseTag(ResourceStrings.ResolveString(1898382437));
        typeTag12 = ParseTag(ResourceStrings.ResolveString(1898382379));
        typeTag13 = ParseTag(ResourceStrings.ResolveString(1898396771));
        typeTag14 = ParseTag(ResourceStrings.ResolveString(1898396822));
        textRecordTag = ParseTag(ResourceStrings.ResolveString(1898382483));
        variantRecordTag = ParseTag(ResourceStrings.ResolveString(1898438852));
        glyphIndexTableTag = ParseTag(ResourceStrings.ResolveString(1898396809));
        indexedRecordTag = ParseTag(ResourceStrings.ResolveString(1898396860));
        fixedPointRecordTag = ParseTag(ResourceStrings.ResolveString(1898382384));
        linkedRecordTag = ParseTag(ResourceStrings.ResolveString(1898396855));
        extendedRecordTag = ParseTag(ResourceStrings.ResolveString(1898396842));
        fontTableRecordTag = ParseTag(ResourceStrings.ResolveString(1898396893));
        packedRecordTag = ParseTag(ResourceStrings.ResolveString(1898396880));
        trailingRecordTag = ParseTag(ResourceStrings.ResolveString(1898439247));
    }

    /// <summary>
    /// Checks run in order and the first equal tag wins; unmatched values fall through to a default
    /// resource name.
    /// </summary>
    public static string GetSubTypeName(int nType)
    {
        if (nType == textRecordTag)
            return ResourceStrings.ResolveString(1898382483);

        if (nType == variantRecordTag)
            return ResourceStrings.ResolveString(1898382483);

        if (nType == glyphIndexTableTag)
            return ResourceStrings.ResolveString(1898396809);

        if (nType == indexedRecordTag)
            return ResourceStrings.ResolveString(1898396860);

        if (nType == fixedPointRecordTag)
            return ResourceStrings.ResolveString(1898382384);

        if (nType == linkedRecordTag)
            return ResourceStrings.ResolveString(1898396855);

        if (nType == extendedRecordTag)
            return ResourceStrings.ResolveString(1898396842);

        if (nType == fontTableRecordTag)
            return ResourceStrings.ResolveString(1898396893);

        if (nType == packedRecordTag)
            return ResourceStrings.ResolveString(1898396880);

        if (nType == trailingRecordTag)
            return ResourceStrings.ResolveString(1898439247);

        return ResourceStrings.ResolveString(1898396875);
    }

    /// <summary>
    /// Same first-match scan over the type tags; a value matching none returns a fallback name.
    /// </summary>
    public static string GetTypeName(int nType)
    {
        if (nType == typeTag1)
            return ResourceStrings.ResolveString(1898419006);

        if (nType == typeTag2)
            return ResourceStrings.ResolveString(1898382483);

        if (nType == typeTag3)
            return ResourceStrings.ResolveString(1898382488);

        if (nType == typeTag4)
            return ResourceStrings.ResolveString(1898396789);

        if (nType == typeTag5)
            return ResourceStrings.ResolveString(1898382430);

        if (nType == typeTag6)
            return ResourceStrings.ResolveString(1898382417);

        if (nType == typeTag7)
            return ResourceStrings.ResolveString(1898382404);

        if (nType == typeTag9)
            return ResourceStrings.ResolveString(1898382463);

        if (nType == typeTag10)
            return ResourceStrings.ResolveString(1898382450);

        if (nType == typeTag11)
            return ResourceStrings.ResolveString(1898382437);

        if (nType == typeTag12)
            return ResourceStrings.ResolveString(1898382379);

        if (nType == typeTag13)
            return ResourceStrings.ResolveString(1898396771);

        if (nType == typeTag14)
            return ResourceStrings.ResolveString(1898396822);

        return ResourceStrings.ResolveString(1898396918);
    }

    /// <summary>
    /// Reads the subtype tag at position and builds the subclass registered for it, passing the
    /// same buffer, position and size through. Only the ten subtype tags checked here are accepted.
    /// </summary>
    public static TaggedRecord Create(int recordType, byte[] recordData, int position, int recordSize)
    {
        int nType = BinaryRecordBase.ReadInt32(recordData, position);

        if (nType == textRecordTag)
            return new TextRecord(recordType, recordData, position, recordSize);

        if (nType == variantRecordTag)
            return new VariantRecord(recordType, recordData, position, recordSize);

        if (nType == fixedPointRecordTag)
            return new FixedPointRecord(recordType, recordData, position, recordSize);

        if (nType == linkedRecordTag)
            return new LinkedRecord(recordType, recordData, position, recordSize);

        if (nType == glyphIndexTableTag)
            return new GlyphIndexTable(recordType, recordData, position, recordSize);

        if (nType == indexedRecordTag)
            return new IndexedRecord(recordType, recordData, position, recordSize);

        if (nType == extendedRecordTag)
            return new ExtendedRecord(recordType, recordData, position, recordSize);

        if (nType == fontTableRecordTag)
            return new FontTableRecord(recordType, recordData, position, recordSize);

        if (nType == packedRecordTag)
            return new PackedRecord(recordType, recordData, position, recordSize);

        if (nType == trailingRecordTag)
            return new TrailingRecord(recordType, recordData, position, recordSize);

        // An unknown tag raises ArgumentException. The message shows the tag's four bytes, in this
        // machine's byte order, decoded as UTF-8 text, along with its decimal value.
        byte[] bytes = System.BitConverter.GetBytes(nType);
        throw new System.ArgumentException(ResourceStrings.ResolveString(1898396958) + System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length) + ResourceStrings.ResolveString(1898437039) + nType.ToString() + ResourceStrings.ResolveString(1898437031));
    }

    /// <summary>
    /// Type name, a resource separator, then the subtype name.
    /// </summary>
    public override string ToString()
    {
        return GetTypeName(this.recordType) + ResourceStrings.ResolveString(1898406595) + GetSubTypeName(this.subType);
    }

    /// <summary>
    /// Reversing the UTF-8 bytes before ToInt32 puts the first character in the high byte on a
    /// little-endian machine, so "abcd" gives 0x61626364. Only the first four reversed bytes are
    /// read: a longer string contributes its last four bytes, and a string under four bytes throws.
    /// </summary>
    private static int ParseTag(string type)
    {
        byte[] data = System.Text.Encoding.UTF8.GetBytes(type);
        System.Array.Reverse(data);

        return System.BitConverter.ToInt32(data, 0);
    }
}
