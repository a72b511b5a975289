/// <summary>
/// A ShadingDescriptor preset whose constructor fills its settings with fixed defaults, among them
/// 40 color components, -1 bits per component, an empty name and no extend value. WriteHeader
/// writes nothing.
/// </summary>
internal sealed class PrinterDefaults : ShadingDescriptor, IPostWriter
{
    public PrinterDefaults()
    {
        this.SetFunction(dje_zQAX99RDAYEYN2R52U6WQXP72VVEVSASACNLUXMN2_ejd.daui);
        this.SetColorComponents(40);
        this.SetBitsPerComponent(-1);
        this.SetBackground(new TokenKind?(TokenKind.dbac));
        this.SetColorSpace(dje_zJN5TV8QG2NP2N3BLEEX3CWWS96Y6SJAQMMZ58J3Y_ejd.Token5);
        this.SetBitsPerCoordinate(0);
        this.SetShadingType(0);
        this.SetName(string.Empty);
        this.SetExtend(default(BoxFlags?));
    }
    public void WriteHeader(BinaryWriter2 writer)
    {
    }
}
