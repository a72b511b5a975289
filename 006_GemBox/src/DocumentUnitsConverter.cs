/*
 * Layout subclass whose conversions forward a float to eas.aucq toward document units and to
 * eas.aucp back, both marked for aggressive inlining.
 */
#nullable disable

using System.Runtime.CompilerServices;

internal sealed class DocumentUnitsConverter : LayoutBase2
{
    public DocumentUnitsConverter(FloatVector3 size, LayoutSettings2 settings) : base(size, settings)
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override float ToDocumentUnits(float value)
        => eas.aucq(value);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override float FromDocumentUnits(float value)
        => eas.aucp(value);
}
