internal sealed partial class TitledRecord : TaggedRecord<TitledRecord> {
    public TitledRecord() : base(nws) {
    }

    /// <summary>
    /// The third field descriptor is declared here but not written by WriteBody.
    /// </summary>
    static TitledRecord() {
        nws = new kf<ushort>.km(ebf.afmt(-693174557), 6);
        nwt = new kf<ushort>.km(ebf.afmt(-693461301), 61);
        nwu = new kf<uint>.kh(ebf.afmt(-693461398), 260);
    }

    public string Caption() {
        return nwv;
    }

    public void Caption(string value) {
        nwv = value;
    }

    public string Description() {
        return nww;
    }

    public void Description(string value) {
        nww = value;
    }

    /// <summary>
    /// Order is caption, a fixed 16-bit value, then the description; readers depend on this exact
    /// sequence.
    /// </summary>
    protected override void WriteBody(System.IO.BinaryWriter bw) {
        eaz.aflz(bw, Caption(), null, true);
        bw.Write(nwt.hhc());
        eaz.aflz(bw, Description(), null, true);
    }

    public static TitledRecord CreateDefault() {
        TitledRecord p = new TitledRecord();
        p.__n6086cb42fe7fe270780b245a(nws.hhc());
        p.Caption(string.Empty);
        p.Description(string.Empty);
        return p;
    }
}
