internal sealed partial class Header : ValueRecord<Header> {
    public Header() : base(kbg, kbh) {
    }

    /// <summary>
    /// Builds the two descriptors once per type; kbg is passed to the base constructor, and
    /// CreateDefault copies the lkr() results of both into each new instance.
    /// </summary>
    static Header() {
        kbg = new FieldDescriptors<ushort>.Descriptor(StringTable.ajmi(-392988431), 19);
        kbh = new FieldDescriptors<uint>.Descriptor(StringTable.ajmi(-393212969), 2u);
    }

    public ushort GetValue() {
        return kbi;
    }

    public void SetValue(ushort value) {
        kbi = value;
    }

    /// <summary>
    /// Reads exactly two bytes as the ushort value; WriteValue writes the same width back, so the
    /// value round-trips unchanged.
    /// </summary>
    protected override void ReadValue(DataReader reader) {
        SetValue(reader.ReadUInt16());
    }

    protected override void WriteValue(DataWriter writer) {
        writer.Write(GetValue());
    }

    public static Header CreateDefault() {
        Header header = new Header();
        header.__na84ad14a81648fd3ca236ced(kbg.lkr());
        header.__n33e8260651b0af0666e917a3(kbh.lkr());
        // A default header always starts with value 0.
        header.SetValue((ushort)0);
        return header;
    }
}
