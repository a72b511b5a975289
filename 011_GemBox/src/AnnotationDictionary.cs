/*
 * Wraps a PDF dictionary and gives typed access to four optional entries: a mode name, an enabled
 * flag, a two-number point array and a highlight boolean. Each setter writes through bikz on the
 * wrapped dictionary and passes null for the default value, so defaults are never stored as
 * values. The point is read from the stored array when one is present and falls back to (0.5, 0.5)
 * otherwise. IsDefault combines that point check with three other accessors.
 */
using System;
using System.Diagnostics;

internal sealed partial class AnnotationDictionary : ObjectBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly Point4 DefaultPoint;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly VersionedName ModeKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly VersionedName EnabledKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly VersionedName PointKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly VersionedName HighlightKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly BinarySequence DisabledValue;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly NumericValue HalfValue;

    static AnnotationDictionary()
    {
        DefaultPoint = new Point4(0.5, 0.5);

        ModeKey = new VersionedName(StringTable.bvwc(-1060955263), PdfObjectType.Name, 471, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

        EnabledKey = new VersionedName(StringTable.bvwc(-1060729978), PdfObjectType.Name, 471, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

        PointKey = new VersionedName(StringTable.bvwc(-1060730338), PdfObjectType.Array, 471, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

        HighlightKey = new VersionedName(StringTable.bvwc(-1060955238), PdfObjectType.Boolean, 471, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

        DisabledValue = BinarySequence.Intern(StringTable.bvwc(-1060730338));

        HalfValue = NumericValue.Create(.5);

        // Registers a factory with ObjectSource so that a PdfDictionary can be wrapped in an
        // AnnotationDictionary through the private constructor.
        ObjectSource.tnn(
            PdfObjectFactory.ForDictionary<AnnotationDictionary>(
                source => new AnnotationDictionary(source)));
    }

    private AnnotationDictionary(PdfDictionary source)
    {
        caur = source;
        // Links the dictionary back to this wrapper through its cfcv field.
        caur.cfcv = this;
    }

    internal static AnnotationDictionary CreateNew()
    {
        return new AnnotationDictionary(PdfDictionary.bika());
    }

    internal override ObjectSource Source => caur;

    internal override PdfDictionary GetDictionary()
    {
        return caur;
    }

    public void SetMode(ResizeRule mode)
    {
        caur.bikz(ModeKey, mode != ResizeRule.Unspecified ? EnumMapper.ToInvCode(mode) : null);
    }

    public void SetEnabled(bool enabled)
    {
        caur.bikz(EnabledKey, enabled ? null : DisabledValue);
    }

    private void SetDecodeArray(PdfArray value)
    {
        caur.bikz(PointKey, value);
    }

    private PdfArray GetDecodeArray()
    {
        PdfArray result = caux();
        if (result != null)
        {
            // When the stored array has a non-null cfto, the clone from bbxw(true) replaces it
            // before returning, so the caller edits the copy held by this dictionary.
            if (result.cfto != null)
            {
                // Clone existing directly.
                SetDecodeArray(result = result.bbxw(true));
            }
        }
        else
        {
            // With no stored array, a two-element array holding 0.5 and 0.5 is created and stored,
            // which matches DefaultPoint.
            SetDecodeArray(result = PdfArray.bbxq(2));
            result.Add(HalfValue);
            result.Add(HalfValue);
        }
        return result;
    }

    public Point4 GetPoint()
    {
        var decodeArray = caux();
        // Both elements are cast to NumericValue, so a stored element of any other type makes the
        // cast throw.
        return decodeArray == null
            ? DefaultPoint
            : new Point4(((NumericValue)decodeArray[0]).GetDouble(), ((NumericValue)decodeArray[1]).GetDouble());
    }

    public void SetPoint(Point4 value)
    {
        var decodeArray = GetDecodeArray();
        decodeArray[0] = NumericValue.Create(value.bslh());
        decodeArray[1] = NumericValue.Create(value.bsli());

        // The coordinates are written first, and the array is then dropped when the point equals
        // (0.5, 0.5), so the default point is never left stored.
        if (value == DefaultPoint)
            SetDecodeArray(null);
    }

    public void SetHighlight(bool value)
    {
        caur.bikz(HighlightKey, value ? BooleanValue.GetTrue() : null);
    }

    public bool IsDefault()
    {
        return caut() == default && cauv() && GetPoint() == DefaultPoint && !cavc();
    }
}
