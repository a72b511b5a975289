/// <summary>
/// A path set from a string or an AreaReference and read back as a string, plus format and options.
/// </summary>
internal interface IElement
{
    void SetPath(string path);
    void SetPath(AreaReference reference);
    string GetPath();
    AreaReference GetFormat();
    CellValueKind3 GetOptions();
}
