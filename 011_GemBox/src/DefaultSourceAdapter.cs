/// <summary>
/// Maps a PropertySet's optional point, read through SixthPart, to and from a two-element PDF array
/// of numbers. GetProperty yields null when no point is set, and SetProperty turns a null value
/// back into no point. IsSameValue and ComputeHash both go through DoubleComparer.Default on the
/// same two elements, so values that compare equal also hash alike. ApplyRule passes the
/// annotation's rectangle, or its default when absent, to SetHalftoneOrigin.
/// </summary>
internal sealed class DefaultSourceAdapter : IPropertyStore {
    public DefaultSourceAdapter() {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public VersionedName GetColorTable() {
        return Annotation2.HalftoneOriginName;
    }

    public void ApplyRule(ColorRange a, Annotation2 b) {
        GraphicsStateExtensions.SetHalftoneOrigin(a, b.GetRectangle().GetValueOrDefault(), true);
    }

    public PdfValue GetProperty(PropertySet a) {
        // The X coordinate goes at index 0 and Y at index 1, the layout that SetProperty,
        // IsSameValue and ComputeHash all read back.
        System.Nullable<Point4> b = a.SixthPart().GetDate();
        if (b.HasValue) {
            Point4 c = b.GetValueOrDefault();
            PdfArray d = PdfArray.Create(2);
            d.Add(NumericValue.Create(c.GetX()));
            d.Add(NumericValue.Create(c.GetY()));
            return d;
        }
        return null;
    }

    public void SetProperty(PropertySet a, PdfValue b) {
        PdfArray c = (PdfArray)b;
        // A non-null value must be an array whose first two items are NumericValue, or a cast
        // throws; for example, [3, 4] stores the point (3, 4).
        a.SixthPart().SetDate(c == null ? default(System.Nullable<Point4>) : new Point4(((NumericValue)c[0]).GetDouble(), ((NumericValue)c[1]).GetDouble()));
    }

    public bool IsSameValue(PdfValue a, PdfValue b) {
        return IsSameValue((PdfArray)a, (PdfArray)b);
    }

    public int ComputeHash(PdfValue a) {
        PdfArray b = (PdfArray)a;
        return System.HashCode.Combine(DoubleComparer.Default.GetHashCode(((NumericValue)b[0]).GetDouble()), DoubleComparer.Default.GetHashCode(((NumericValue)b[1]).GetDouble()));
    }

    private static bool IsSameValue(PdfArray a, PdfArray b) {
        return DoubleComparer.Default.Equals(((NumericValue)a[0]).GetDouble(), ((NumericValue)b[0]).GetDouble()) && DoubleComparer.Default.Equals(((NumericValue)a[1]).GetDouble(), ((NumericValue)b[1]).GetDouble());
    }
}
