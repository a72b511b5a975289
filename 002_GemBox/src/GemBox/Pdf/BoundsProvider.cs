namespace GemBox.Pdf {

internal interface BoundsProvider {
    void SetVisible(bool visible);
    PreciseRect GetBounds();
    System.Numerics.Matrix3x2 GetTransform();
}

} // root.GemBox.Pdf
