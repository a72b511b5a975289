/*
 * Converts lengths between numbered units and EMU or points by multiplying or dividing by a
 * per-unit factor. Units 0 to 11 match the suffix table: emu, twp, pt, px, mm, pi, cm, inch, then
 * dpx, zcwp, zcw and chw. The factors for units 8 to 10 depend on Dpi and are recomputed in place
 * whenever Dpi is set and once by the static constructor. Format appends the unit's suffix.
 */
using System;
namespace GemBox.DrawingML;
internal static class DimensionUnitConverter
{
    internal const int DefaultMaximumDigitWidth = 7;
    internal const int DefaultSpaceWidth = 3;
    /// <summary>
    /// Field initializers run in textual order, so this runs before the factor arrays exist; the
    /// static constructor therefore fills them afterwards.
    /// </summary>
    private static double dpi = GetSystemDpi();
    public static double Dpi
    {
        get => dpi;
        set
        {
            // The negated test also rejects NaN. A value of 0 restores the system DPI, which is 96
            // as written here.
            if (!(value >= 0))
                throw new ArgumentOutOfRangeException(nameof(value), "Argument is less than zero.");
            dpi = value > 0 ? value : GetSystemDpi();
            SetDpiDependentFactors();
        }
    }
    private static double GetSystemDpi()
    {
        var dpi = 96;
        return dpi <= 0 ? 96 : dpi;
    }
    // Conversion factors.
    private static readonly double[] toEmuFactors = [1, 635, 12700, 9525, 36000, 152400, 360000, 914400, 0, 0, 0, double.NaN];
    /// <summary>
    /// The arrays are readonly only as references. Their slots 8 to 10 start at 0 and are
    /// overwritten by SetDpiDependentFactors.
    /// </summary>
    private static readonly double[] toPointFactors = [1.0 / 12700.0, 1.0 / 20.0, 1, 3.0 / 4.0, 72.0 / 25.4, 12.0, 72.0 / 2.54, 72.0, 0, 0, 0, double.NaN];
    private static void SetDpiDependentFactors()
    {
        // At 96 DPI, this gives 0.75 pt and 9525 EMU per unit; unit 10 becomes 7×0.75 = 5.25 pt,
        // and unit 9 becomes 5.25/256 pt.
        var toPointFactor = 72.0 / dpi;
        var toEmuFactor = 12700.0 * toPointFactor;

        toPointFactors[8] = toPointFactor;
        toEmuFactors[8] = toEmuFactor;

        toPointFactors[10] = DefaultMaximumDigitWidth * toPointFactor;
        toPointFactors[9] = toPointFactors[10] / 256;

        toEmuFactors[10] = 12700.0 * toPointFactors[10];
        toEmuFactors[9] = 12700.0 * toPointFactors[9];
    }
    #region Public functions
    public static long ToEmu(double value, int unit)
    {
        value *= toEmuFactors[unit];
        // Adding 0.5 before the cast rounds positive values to the nearest integer; the cast
        // truncates toward zero, so −1.2 becomes 0.
        return (long)(value + 0.5);
    }
    public static double FromEmu(long value, int unit)
    {
        return value / toEmuFactors[unit];
    }
    public static double ToPoint(double value, int unit)
    {
        return value * toPointFactors[unit];
    }
    public static double FromPoint(double value, int unit)
    {
        return value / toPointFactors[unit];
    }
    #endregion
    static DimensionUnitConverter()
    {
        SetDpiDependentFactors();
    }
    private static readonly string[] suffixes = [" emu", " twp", " pt", " px", " mm", " pi", " cm", " \"", " dpx", " zcwp", " zcw", " chw"];
    public static string Format(double value, int unit, string format = null, IFormatProvider provider = null)
    {
        return value.ToString(format, provider) + suffixes[unit];
    }
}
