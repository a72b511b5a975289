namespace GemBox.Pdf {

internal interface RecordBase {
    uint GetSize();
    void Apply(RenderState4 state);
    void Write(System.IO.Stream stream);
}

} // root.GemBox.Pdf
