/// <summary>
/// Property store for a single boolean, read and written through SixthPart as a BooleanValue.
/// GetColorTable returns Annotation2.LockedPropertyName, and ApplyRule applies an annotation's
/// locked flag, with null counting as false, as the range's overprint fill. Comparison and hashing
/// cast both values to BooleanValue.
/// </summary>
internal sealed class SlotEqualityComparer : IPropertyStore {
    public SlotEqualityComparer() {
    }
    public VersionedName GetColorTable() {
        return Annotation2.LockedPropertyName;
    }
    public void ApplyRule(ColorRange range, Annotation2 annotation) {
        GraphicsStateExtensions.SetOverprintFill(range, annotation.GetIsLocked().GetValueOrDefault(), true);
    }
    public PdfValue GetProperty(PropertySet properties) {
        if (!properties.SixthPart().GetValue()) {
            return BooleanValue.GetFalse();
        }
        return BooleanValue.GetTrue();
    }
    public void SetProperty(PropertySet properties, PdfValue value) {
        properties.SixthPart().SetValue(((BooleanValue)value).GetBoolValue());
    }
    public bool IsSameValue(PdfValue first, PdfValue second) {
        return ((BooleanValue)first).GetBoolValue() == ((BooleanValue)second).GetBoolValue();
    }
    public int ComputeHash(PdfValue value) {
        return ((BooleanValue)value).GetHashCode();
    }
}
