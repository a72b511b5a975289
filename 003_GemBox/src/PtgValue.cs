/// <summary>
/// String-constant formula token that is read and written in two encodings. The byte-counted BIFF
/// form has a flag byte that chooses one or two bytes per character. The short-counted wide form is
/// used for every other WorkbookFormat. Serialize always writes the BIFF form, while Resolve and
/// ResolveIndex pick the form, and its size, from the format. RecordSize reports the BIFF size.
/// </summary>
internal sealed class PtgValue : PtgBase, IFormulaResolver {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int length;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private byte optionFlags;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool isUnicode;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string stringValue;
    public PtgValue(IBinaryReader reader) {
        ReadBiff(reader);
    }
    public PtgValue(IBinaryReader reader, WorkbookFormat format) {
        // Any format other than Biff is read in the wide form.
        if (format == WorkbookFormat.Biff) {
            ReadBiff(reader);
            return;
        }
        ReadWide(reader);
    }
    public PtgValue(string text) {
        // The BIFF form stores the character count in one byte, so longer text is rejected; a null
        // text throws NullReferenceException when Length is read.
        if (text.Length > 255)
            throw new System.ArgumentException(StringTable.GetLabel(-535821007));
        isUnicode = ByteConverter.HasMultibyteChars(text);
        stringValue = text;
        length = text.Length;
    }
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    static External.NPOI.Util.BitField unicodeFlag = BitFieldCache.GetBitField(1);
    void ReadBiff(IBinaryReader reader) {
        int count = reader.ReadUByte();
        optionFlags = (byte) reader.ReadByte();
        // Bit 0 of the option byte selects two-byte characters; the whole byte is kept in
        // optionFlags.
        isUnicode = (optionFlags & 1) != 0;
        if (isUnicode) {
            stringValue = ByteConverter.ReadUnicodeString(reader, count);
            return;
        }
        stringValue = ByteConverter.ReadCompressedString(reader, count);
    }
    void ReadWide(IBinaryReader reader) {
        // The wide form has no flag byte, so isUnicode keeps its default false after this read.
        short count = reader.ReadShort();
        stringValue = ByteConverter.ReadWideString(reader, count);
    }
    public string GetText() {
        return stringValue;
    }
    public override void Serialize(BiffWriter writer) {
        writer.WriteByte(23 + GetClassOffset());
        // Writes the token byte, then the character count, then a flag byte of 1 or 0 matching the
        // bit ReadBiff tests, then the characters.
        writer.WriteByte(stringValue.Length);
        writer.WriteByte((isUnicode != false ? 1 : 0));
        if (isUnicode) {
            ByteConverter.WriteUnicodeString(stringValue, writer);
            return;
        }
        ByteConverter.WriteCompressedString(stringValue, writer);
    }
    public void Resolve(BiffWriter writer, WorkbookFormat format) {
        if (format == WorkbookFormat.Biff) {
            Serialize(writer);
            return;
        }
        writer.WriteByte(23 + GetClassOffset());
        ByteConverter.WriteWideString(writer, stringValue);
    }
    public int ResolveIndex(WorkbookFormat format) {
        if (format == WorkbookFormat.Biff) {
            // The token, count and flag bytes add 3 to the character bytes. For example "ab" takes
            // 5 bytes when compressed and 7 as Unicode, while the wide branch gives 3 + 4 = 7 from
            // its UTF-16 encoding.
            return stringValue.Length * (isUnicode ? 2 : 1) + 3;
        }
        return 3 + System.Text.Encoding.Unicode.GetBytes(stringValue).Length;
    }
    public override int RecordSize() {
        return stringValue.Length * (isUnicode ? 2 : 1) + 3;
    }
    public override string ToQuotedString() {
        string text = stringValue;
        int count = text.Length;
        System.Text.StringBuilder builder = new System.Text.StringBuilder(count + 4);
        builder.Append('"');
        for (int index = 0; index < count; index++) {
            char current = text[index];
            // A quote inside the text is doubled, so a"b becomes "a""b" once the enclosing quotes
            // are added.
            if (current == '"') {
                builder.Append('"');
            }
            builder.Append(current);
        }
        builder.Append('"');
        return builder.ToString();
    }
    public override string ToString() {
        System.Text.StringBuilder builder = new System.Text.StringBuilder(64);
        builder.Append(GetType().Name).Append(StringTable.GetLabel(-535622967));
        builder.Append(stringValue);
        builder.Append(']');
        return builder.ToString();
    }
}
