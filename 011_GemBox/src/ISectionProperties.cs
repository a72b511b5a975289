/// <summary>
/// Section layout queries; Margin returns a nullable BackgroundType, and the other members return
/// plain values.
/// </summary>
internal interface ISectionProperties
{
    int ColumnCount();
    int Indent();
    bool IsTitlePage();
    BackgroundType? Margin();
    bool HasHeader();
    bool HasFooter();
}
