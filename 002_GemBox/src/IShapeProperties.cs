/// <summary>
/// Reads and writes a nullable index, and reads a nullable kind.
/// </summary>
internal interface IShapeProperties
{
    public int? GetIndex();

    public void SetIndex(int? index);

    public JpegColorSpace2? GetKind();
}
