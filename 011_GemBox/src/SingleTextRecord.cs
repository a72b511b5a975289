internal sealed partial class SingleTextRecord : TaggedRecord<SingleTextRecord> {
    public SingleTextRecord() : base(ovg) {
    }

    static SingleTextRecord() {
        ovg = new kf<ushort>.km(ebf.afmt(-693174557), 4);
        // The length descriptor has a range of 1 to 128, yet CreateDefault sets an empty value;
        // the descriptor is not consulted in this class.
        ovh = new kf<uint>.kk(ebf.afmt(-693464583), 1, 128);
    }

    public string Value() {
        return ovi;
    }

    public void Value(string value) {
        ovi = value;
    }

    protected override void WriteBody(System.IO.BinaryWriter bw) {
        eaz.aflz(bw, Value(), null, true);
    }

    public static SingleTextRecord CreateDefault() {
        SingleTextRecord result = new SingleTextRecord();
        result.__n6086cb42fe7fe270780b245a(ovg.hhc());
        result.Value(string.Empty);
        return result;
    }
}
