internal sealed partial class FlagRecord : FlaggedRecord<FlagRecord> {
    /// <summary>
    /// Type code 30 with a fixed size field of 4, matching the single 32-bit body.
    /// </summary>
    public FlagRecord() : base(okd, oke) {
    }

    static FlagRecord() {
        okd = new kf<ushort>.km(ebf.afmt(-693174557), 30);
        oke = new kf<uint>.km(ebf.afmt(-693270012), 4);
    }

    /// <summary>
    /// Flags2 reads the body value, while the inherited Flags() returns the header size field that
    /// Serialize writes before the body.
    /// </summary>
    public uint Flags2() {
        return okf;
    }

    public void Flags(uint value) {
        okf = value;
    }

    public static FlagRecord CreateDefault() {
        FlagRecord p = new FlagRecord();
        p.__n6086cb42fe7fe270780b245a(okd.hhc());
        p.__n1529377400697b5f4e345f0e(oke.hhc());
        p.Flags(0);
        return p;
    }

    protected override void ReadBody(System.IO.BinaryReader binaryReader) {
        Flags(binaryReader.ReadUInt32());
    }

    protected override void WriteBody(System.IO.BinaryWriter binaryWriter) {
        binaryWriter.Write(Flags2());
    }
}
