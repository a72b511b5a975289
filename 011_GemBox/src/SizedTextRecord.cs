internal sealed partial class SizedTextRecord : FlaggedRecord<SizedTextRecord>, boa {
    public SizedTextRecord() : base(pgs, pgt) {
    }

    static SizedTextRecord() {
        pgs = new kf<ushort>.km(ebf.afmt(-693174557), 13);
        pgt = new kf<uint>.kg(ebf.afmt(-693270012));
        pgu = new kf<uint>.km(ebf.afmt(-693464885), 0);
        pgv = new kf<ushort>.km(ebf.afmt(-693464901), 0);
    }

    public string Text() {
        return pgw;
    }

    /// <summary>
    /// The size field tracks the text: 10 plus its character count, e.g. "abc" gives 13. A null
    /// value throws on Length.
    /// </summary>
    public void Text(string value) {
        pgw = value;
        __n1529377400697b5f4e345f0e(10 + (uint) value.Length);
    }

    /// <summary>
    /// Body is the text, then a 32-bit and a 16-bit value that are always written as zero.
    /// </summary>
    protected override void WriteBody(System.IO.BinaryWriter binaryWriter) {
        eaz.aflz(binaryWriter, Text(), null, true);
        binaryWriter.Write(pgu.hhc());
        binaryWriter.Write(pgv.hhc());
    }

    public static SizedTextRecord CreateWithText(string editHistory) {
        SizedTextRecord p = new SizedTextRecord();
        p.__n6086cb42fe7fe270780b245a(pgs.hhc());
        p.Text(editHistory);
        return p;
    }

    public static SizedTextRecord CreateEmpty() {
        SizedTextRecord p = new SizedTextRecord();
        p.__n6086cb42fe7fe270780b245a(pgs.hhc());
        // Size 10 is also what Text(string.Empty) sets, so the empty record's size is the fixed
        // 10-byte overhead.
        p.__n1529377400697b5f4e345f0e(10);
        p.Text(string.Empty);
        return p;
    }
}
