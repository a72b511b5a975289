/// <summary>
/// Extends FallbackBrush with a fill that can be read and replaced, four boolean state tests,
/// getters for its parts, and a Render method that writes into a resource dictionary.
/// </summary>
internal interface IShapeFormat2 : FallbackBrush
{
    DataNode2 GetFill();

    void SetFill(DataNode2 fill);

    bool IsVisible();

    bool IsLocked();

    bool IsHidden();

    bool IsEnabled();

    PdfDocument GetGeometry();

    ImplicitMode GetEffects();

    ImageContext GetTransform();

    FormInstance GetForm();

    Cell GetPen();

    void Render(PdfResourceDictionary resources);
}
