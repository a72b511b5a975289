/*
 * Moves a FontBase and scale pair between a PropertySet and a two-element PdfArray that holds the
 * font's object and a number. IsSameValue compares the first elements by reference and the scales
 * through DoubleComparer.lvc, and ComputeHash combines hashes of the same two elements.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class PropertyValueHandler : IPropertyStore {
    [SpecialName]
    public VersionedName GetColorTable() => Annotation2.ClipPathKey;

    public void ApplyRule(ColorRange g, Annotation2 l) {
        // The bool result is ignored, and whatever the out values hold is applied.
        l.TryGetClipPath(out FontBase rect, out double scale);

        GraphicsStateExtensions.SetTextFont(g, rect, scale, true);
    }

    public PdfValue GetProperty(PropertySet r) {
        FontBase rect = r.FourthPart().alys(out double scale);
        if (rect != null) {
            PdfArray values = PdfArray.bbxq(2);
            values.Add(rect.EnsureWritable().atsk());
            values.Add(NumericValue.Create(scale));
            return values;
        }
        // A null font means there is nothing to store, so null is returned instead of an array.
        return null;
    }

    public void SetProperty(PropertySet r, PdfValue nv) {
        PdfArray values = (PdfArray)nv;
        // Expects element 0 to be an IndirectObject whose value is a PdfDictionary and element 1
        // to be numeric; any other shape fails at the casts with InvalidCastException.
        r.FourthPart().alyt(FontBase.adep((PdfDictionary)((IndirectObject)values[0]).GetValue()), ((NumericValue)values[1].atsj()).GetDouble());
    }

    public bool IsSameValue(PdfValue nv1, PdfValue nv2) => IsSameValue((PdfArray)nv1, (PdfArray)nv2);

    public int ComputeHash(PdfValue obj) {
        PdfArray values = (PdfArray)obj;
        return HashCode.Combine(((IndirectObject)values[0]).GetHashCode(), DoubleComparer.lvc.GetHashCode(((NumericValue)values[1]).GetDouble()));
    }

    private static bool IsSameValue(PdfArray nv1, PdfArray nv2) => object.ReferenceEquals(nv1[0], nv2[0]) && DoubleComparer.lvc.Equals(((NumericValue)nv1[1]).GetDouble(), ((NumericValue)nv2[1]).GetDouble());
}
