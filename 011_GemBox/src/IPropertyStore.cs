/// <summary>
/// Property storage keyed by PropertySet and holding PdfValue values, with its own value equality
/// and hashing, plus rule application and color table access.
/// </summary>
internal interface IPropertyStore
{
    VersionedName GetColorTable();
    void ApplyRule(ColorRange range, Annotation2 annotation);
    PdfValue GetProperty(PropertySet property);
    void SetProperty(PropertySet property, PdfValue value);
    bool IsSameValue(PdfValue first, PdfValue second);
    int ComputeHash(PdfValue value);
}
