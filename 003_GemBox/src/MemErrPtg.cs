/// <summary>
/// Formula operand token holding a sheet index and a reference index, read from and written to a
/// fixed seven-byte layout.
/// </summary>
internal sealed class MemErrPtg : External.NPOI.SS.Formula.PTG.OperandPtg {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int sheetIndex;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int referenceIndex;
    protected MemErrPtg() {
    }
    public MemErrPtg(int sheetIndex, int referenceIndex) {
        this.sheetIndex = sheetIndex;
        this.referenceIndex = referenceIndex;
    }
    public MemErrPtg(IBinaryReader reader) {
        // Layout after the token byte: sheet index (1 byte), one ignored byte, one ignored short,
        // then the reference index (short). The two ignored values are read only to advance the
        // reader.
        sheetIndex = reader.ReadByte();
        reader.ReadByte();
        reader.ReadShort();
        referenceIndex = reader.ReadShort();
    }
    public int GetSheetIndex() {
        return sheetIndex;
    }
    public void SetSheetIndex(int index) {
        sheetIndex = index;
    }
    public int GetReferenceIndex() {
        return referenceIndex;
    }
    public void SetReferenceIndex(int index) {
        referenceIndex = index;
    }
    public override void Serialize(BiffWriter writer) {
        // The token byte is 39 plus the class offset. The rest mirrors the reading constructor,
        // with zeros in the ignored slots, for 1 + 1 + 1 + 2 + 2 = 7 bytes, as RecordSize reports.
        writer.WriteByte(39 + GetClassOffset());
        writer.WriteByte(sheetIndex);
        writer.WriteByte(0);
        writer.WriteShort(0);
        writer.WriteShort(referenceIndex);
    }
    public override object Clone() {
        // Builds the copy through the protected constructor and copies just the two index fields.
        MemErrPtg copy = new MemErrPtg();
        CopyFieldsTo(copy);
        return copy;
    }
    protected void CopyFieldsTo(MemErrPtg target) {
        target.sheetIndex = sheetIndex;
        target.referenceIndex = referenceIndex;
    }
    public override int RecordSize() {
        return 7;
    }
    public override byte PtgClass() {
        return 32;
    }
    /// <summary>
    /// Shows only the reference index, not the sheet index.
    /// </summary>
    public override string ToString() {
        System.Text.StringBuilder builder = new System.Text.StringBuilder(64);
        builder.Append(GetType().Name).Append(StringTable.GetLabel(-535821763));
        builder.Append(referenceIndex);
        builder.Append(']');
        return builder.ToString();
    }
    public override string ToQuotedString() {
        return StringTable.GetLabel(-535821782);
    }
}
