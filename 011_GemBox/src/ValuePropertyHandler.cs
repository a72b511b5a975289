/// <summary>
/// Treats a property as a PdfInteger stored in properties.SixthPart(): reads it, writes it,
/// compares it and uses its integer value as the hash. Casts throw for non-integer values.
/// ApplyRule sets overprint mode from the annotation's nullable value, using the default when that
/// is null.
/// </summary>
internal sealed class ValuePropertyHandler : IPropertyStore
{
    public ValuePropertyHandler() { }

    public VersionedName GetColorTable()
        => Annotation2.baet;

    public void ApplyRule(ColorRange range, Annotation2 annotation)
        => GraphicsStateExtensions.SetOverprintMode(range, annotation.bagl().GetValueOrDefault(), true);

    public PdfValue GetProperty(PropertySet properties)
        => PdfInteger.bqgf(properties.SixthPart().apgg());

    public void SetProperty(PropertySet properties, PdfValue value)
        => properties.SixthPart().apgh(((PdfInteger)value).bqgd());

    public bool IsSameValue(PdfValue first, PdfValue second)
        => ((PdfInteger)first).bqgd() == ((PdfInteger)second).bqgd();

    public int ComputeHash(PdfValue value)
        => ((PdfInteger)value).bqgd();
}
