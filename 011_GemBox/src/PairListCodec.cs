/*
 * Property store for the dash pattern under Annotation2.DashArrayKey. GetProperty packs the
 * CellValue from the second part of a PropertySet into a two-item PdfArray, the dash array then a
 * number, and SetProperty unpacks that same shape. Equality and hashing go through
 * DoubleComparer.lvc for every number.
 */
using System;
using System.Drawing.Drawing2D;

sealed class PairListCodec : IPropertyStore
{
    public PairListCodec() { }
    [System.Runtime.CompilerServices.SpecialName]
    public VersionedName GetColorTable() => Annotation2.DashArrayKey;
    public void ApplyRule(ColorRange range, Annotation2 annotation) => GraphicsStateExtensions.SetStrokeDashPattern(range, annotation.GetDashArray().GetValueOrDefault(), true);
    /// <summary>
    /// A null dash array from avds() is stored as an empty PdfArray.
    /// </summary>
    public PdfValue GetProperty(PropertySet properties) { CellValue value = properties.SecondPart().buch(); PdfArray array = PdfArray.bbxq(2); array.Add(value.avds() ?? PdfArray.bbxq()); array.Add(NumericValue.Create(value.avdq())); return array; }
    /// <summary>
    /// Item 0 must be a PdfArray and item 1 a NumericValue, or the casts throw.
    /// </summary>
    public void SetProperty(PropertySet properties, PdfValue value) { var array = (PdfArray)value; properties.SecondPart().buci(CellValue.avdr((PdfArray)array[0], ((NumericValue)array[1]).GetDouble())); }
    /// <summary>
    /// The numbers are compared first, then the arrays item by item; anything other than two arrays
    /// is unequal.
    /// </summary>
    public bool IsSameValue(PdfValue a, PdfValue b) => a is PdfArray first && b is PdfArray second && DoubleComparer.lvc.Equals(((NumericValue)first[1]).GetDouble(), ((NumericValue)second[1]).GetDouble()) && IsSameValue((PdfArray)first[0], (PdfArray)second[0]);
    public int ComputeHash(PdfValue value) { var array = (PdfArray)value; var hash = default(HashCode); foreach (NumericValue item in (PdfArray)array[0]) hash.Add(DoubleComparer.lvc.GetHashCode(item.GetDouble())); hash.Add(DoubleComparer.lvc.GetHashCode(((NumericValue)array[1]).GetDouble())); return hash.ToHashCode(); }
    /// <summary>
    /// Lengths are checked first, so [3 2] and [3 2 1] differ without comparing items.
    /// </summary>
    static bool IsSameValue(PdfArray a, PdfArray b) { if (a.Count != b.Count) return false; for (var i = 0; i < a.Count; i++) if (!DoubleComparer.lvc.Equals(((NumericValue)a[i]).GetDouble(), ((NumericValue)b[i]).GetDouble())) return false; return true; }
}
