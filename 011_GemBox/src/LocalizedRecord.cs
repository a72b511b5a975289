internal sealed partial class LocalizedRecord : TaggedRecord<LocalizedRecord> {
    public LocalizedRecord() : base(oqb) {
    }

    static LocalizedRecord() {
        oqb = new kf<ushort>.km(ebf.afmt(-693174557), 26);
        oqc = new kf<ushort>.km(ebf.afmt(-693461301), 50);
    }

    public string HeaderText() {
        return oqd;
    }

    public void HeaderText(string value) {
        oqd = value;
    }

    public string FooterText() {
        return oqe;
    }

    public void FooterText(string value) {
        oqe = value;
    }

    public static LocalizedRecord CreateDefault() {
        LocalizedRecord p = new LocalizedRecord();
        p.__n6086cb42fe7fe270780b245a(oqb.hhc());
        p.HeaderText(string.Empty);
        p.FooterText(string.Empty);
        return p;
    }

    /// <summary>
    /// The header text uses the default encoding, while the footer is always written as UTF-16.
    /// </summary>
    protected override void WriteBody(System.IO.BinaryWriter bw) {
        eaz.aflz(bw, HeaderText(), null, true);
        bw.Write(oqc.hhc());
        eaz.aflz(bw, FooterText(), System.Text.Encoding.Unicode, true);
    }
}
