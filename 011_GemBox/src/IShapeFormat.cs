/// <summary>
/// Shape format access: fill get and set, visible, locked, hidden and enabled checks, effects,
/// conversion kind, geometry, text body, and applying a style through an INodeFactory.
/// </summary>
internal interface IShapeFormat : IShapeBase
{
    Serialization2 GetFill();
    void SetFill(Serialization2 fill);
    bool IsVisible();
    bool IsLocked();
    bool IsHidden();
    bool IsEnabled();
    Document2 GetEffects();
    ConversionKind GetConversionKind();
    abi GetGeometry();
    bbi GetTextBody();
    void ApplyStyle(INodeFactory factory);
}
