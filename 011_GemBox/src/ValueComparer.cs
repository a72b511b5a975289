/*
 * Property store for an annotation's alternate appearance. It names the key, reads and writes
 * values through the property set's SixthPart, and compares and hashes values with their own
 * Equals and GetHashCode.
 */
using System.Runtime.CompilerServices;

internal sealed class ValueComparer : IPropertyStore
{

    public ValueComparer()
    {
    }

    [SpecialName]
    public VersionedName GetColorTable()
    {
        return Annotation2.AlternateAppearanceKey;
    }

    public void ApplyRule(ColorRange range, Annotation2 annotation)
    {
        // Calls SetHalftone on the range with the annotation's alternate appearance and a flag of
        // true.
        GraphicsStateExtensions.SetHalftone(range, annotation.GetAlternateAppearance(), true);
    }

    public PdfValue GetProperty(PropertySet properties)
    {
        return properties.SixthPart().GetValue();
    }

    public void SetProperty(PropertySet properties, PdfValue value)
    {
        properties.SixthPart().SetValue(value);
    }

    public bool IsSameValue(PdfValue first, PdfValue second)
    {
        // first must not be null, because Equals is called on it; second may be anything Equals
        // accepts.
        return first.Equals(second);
    }

    public int ComputeHash(PdfValue value)
    {
        return value.GetHashCode();
    }

}
