/// <summary>
/// WMF META_CREATEPALETTE record whose content lives in a CreatePaletteRecord2; reading creates and
/// fills that object, and writing, describing and visiting all forward to it, so the palette must
/// be set before any of them is called.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_CREATEPALETTE, SizeIsVariable = true)]
internal sealed class CreatePaletteRecord : WmfRecord2 {

    #region Constructors

    public CreatePaletteRecord() {
    }

    #endregion


    #region Methods

    public short GetVersion() {
        return version;
    }

    public void SetVersion(short value) {
        version = value;
    }

    public CreatePaletteRecord2 GetPalette() {
        return palette;
    }

    public void SetPalette(CreatePaletteRecord2 value) {
        palette = value;
    }

    /// <summary>
    /// The record size is variable, so it is taken from the palette only after the palette has read
    /// itself.
    /// </summary>
    public override void __n0901b397232aadef4b66a7a3(System.IO.BinaryReader reader) {
        SetPalette(new CreatePaletteRecord2(WmfRecordType.META_CREATEPALETTE));
        GetPalette().__n0901b397232aadef4b66a7a3(reader);
        SetByteSize(GetPalette().GetRecordSize());
    }

    public override void Write(System.IO.BinaryWriter writer) {
        // The base header goes out first, then the palette body.
        base.Write(writer);
        GetPalette().WriteTo(writer);
    }

    protected override void Describe(System.Text.StringBuilder builder) {
        base.Describe(builder);
        GetPalette().AppendDebugString(builder);
    }

    public override void WriteTo(dje_zBFEPU29ZTCEPRGSQ4HSRE7B3DUJQ_ejd visitor) {
        visitor.cxjx(GetPalette());
    }

    #endregion


    #region Instance fields

    private short version;
    private CreatePaletteRecord2 palette;

    #endregion
}
