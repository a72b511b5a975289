/*
 * Presents a CalRGB color space stored as a PDF array, and converts its three components to RGB
 * through calibration data read from the array's dictionary. The array is linked back to this
 * wrapper in the constructor. The calibration is built once, on first use, and then reused.
 * Conversion normalizes the components first and then applies that calibration.
 */
using System.Diagnostics;

internal sealed class CalRgbColorSpace : ColorSpace
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfArray array;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CalibrationData calibration;

    internal CalRgbColorSpace(PdfArray array)
    {
        this.array = array;
        // Links the array back to this wrapper so the array and this object can reach each other.
        this.array.Wrapper = this;
    }

    /// <summary>
    /// WhitePoint is the only entry marked Required; the other three entries are Optional.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName WhitePointEntry = new VersionedName(StringTable.GetString(-1060954354), PdfObjectType.Array, 154, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName BlackPointEntry = new VersionedName(StringTable.GetString(-1060954337), PdfObjectType.Array, 154, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName GammaEntry = new VersionedName(StringTable.GetString(-1060907486), PdfObjectType.Array, 154, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName MatrixEntry = new VersionedName(StringTable.GetString(-1060954250), PdfObjectType.Array, 154, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

    public override ColorSpaceKind GetValue()
    {
        return ColorSpaceKind.CalRGB;
    }

    public override int GetComponentCount()
    {
        return 3;
    }

    internal override Color3 GetComponents()
    {
        return ColorDefaults.DefaultRgb;
    }

    internal override PdfValue GetColorSpaceName()
    {
        return this.array;
    }

    internal override ObjectSource Source
    {
        get
        {
            return this.array;
        }
    }

    private PdfDictionary GetDictionary()
    {
        // The dictionary is element 1 of the array; element 0 is the name that GetColorSpaceName
        // returns with the array.
        return (PdfDictionary)this.array.GetItem(1, ColorSpace.DictionaryEntry);
    }

    internal CalibrationData GetCalibration()
    {
        // The calibration is built lazily and cached, so the dictionary is read at most once per
        // instance.
        if (this.calibration == null)
        {
            this.array.CheckAccess();
            var dictionary = this.GetDictionary();
            // The white point is wrapped directly, while the optional entries go through FromEntry
            // factories that accept a missing entry.
            this.calibration = new CalibrationData(
                new Color2(ColorSpace.GetEntry(dictionary, WhitePointEntry)),
                Color2.FromEntry(ColorSpace.GetEntry(dictionary, BlackPointEntry)),
                Color2.FromEntry(ColorSpace.GetEntry(dictionary, GammaEntry)),
                CalibrationMatrix.FromEntry(ColorSpace.GetEntry(dictionary, MatrixEntry)));
        }

        return this.calibration;
    }

    /// <summary>
    /// Always reports success: the components are normalized and transformed with no failure path.
    /// </summary>
    internal override bool TryGetRgb(Color3 components, out double red, out double green, out double blue)
    {
        var color = new Color2(components[0], components[1], components[2]);
        color.Normalize();
        var rgb = this.GetCalibration().Transform(color);
        red = rgb.X;
        green = rgb.Y;
        blue = rgb.Z;
        return true;
    }

    internal override string GetComponentName(int index)
    {
        switch (index)
        {
            case 0:
                return StringTable.GetString(-1060954293);
            case 1:
                return StringTable.GetString(-1060954288);
            case 2:
                return StringTable.GetString(-1060958017);
            default:
                // Any index outside 0 to 2 yields an empty name instead of throwing.
                return string.Empty;
        }
    }
}
