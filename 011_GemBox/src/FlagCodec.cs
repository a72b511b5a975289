/*
 * Property store for one boolean under Annotation2.IsReadOnlyKey, kept in the fifth part of a
 * PropertySet and exchanged as BooleanValue. ApplyRule passes the annotation's flag to
 * SetAlphaSource, with a missing flag read as false.
 */
using System.Drawing.Drawing2D;

sealed class FlagCodec : IPropertyStore
{
    public FlagCodec() { }
    [System.Runtime.CompilerServices.SpecialName]
    public VersionedName GetColorTable() => Annotation2.IsReadOnlyKey;
    public void ApplyRule(ColorRange range, Annotation2 annotation) => GraphicsStateExtensions.SetAlphaSource(range, annotation.GetIsReadOnly().GetValueOrDefault(), true);
    public PdfValue GetProperty(PropertySet properties) => properties.FifthPart().ztn() ? BooleanValue.GetTrue() : BooleanValue.GetFalse();
    /// <summary>
    /// Any value that is not a BooleanValue makes the cast throw.
    /// </summary>
    public void SetProperty(PropertySet properties, PdfValue value) => properties.FifthPart().zto(((BooleanValue)value).GetBoolValue());
    public bool IsSameValue(PdfValue a, PdfValue b) => ((BooleanValue)a).GetBoolValue() == ((BooleanValue)b).GetBoolValue();
    public int ComputeHash(PdfValue value) => ((BooleanValue)value).GetHashCode();
}
