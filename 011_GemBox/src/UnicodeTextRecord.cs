internal sealed partial class UnicodeTextRecord : TaggedRecord<UnicodeTextRecord> {
    public UnicodeTextRecord() : base(srt) {
    }

    static UnicodeTextRecord() {
        srt = new kf<ushort>.km(ebf.afmt(-693174557), 71);
    }

    public string Text() {
        return sru;
    }

    public void Text(string value) {
        sru = value;
    }

    public static UnicodeTextRecord CreateDefault() {
        UnicodeTextRecord p = new UnicodeTextRecord();
        p.__n6086cb42fe7fe270780b245a(srt.hhc());
        p.Text(string.Empty);
        return p;
    }

    /// <summary>
    /// The length prefix is read as 32-bit, while writing delegates the prefix to the helper with
    /// the same encoding.
    /// </summary>
    protected override void ReadBody(System.IO.BinaryReader binaryReader) {
        uint len = binaryReader.ReadUInt32();
        Text(eaz.aflz(binaryReader, len, System.Text.Encoding.Unicode));
    }

    protected override void WriteBody(System.IO.BinaryWriter bw) {
        eaz.aflz(bw, Text(), System.Text.Encoding.Unicode, true);
    }
}
