/*
 * Measures text with GDI+ through System.Drawing. A 1×1 bitmap supplies a Graphics set to point
 * units, and MeasureText, the override of brb's hook, calls Graphics.MeasureString with fixed
 * format flags. IsAvailable probes once, when the type initializes, whether a bitmap, graphics and
 * font can be created and a test string gets a positive width. Any exception counts as
 * unavailable.
 */
using System.Diagnostics;
using System.Drawing;

internal sealed class cph : brb
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly bool IsAvailable = CheckAvailability();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Bitmap bitmap;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Graphics graphics;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly StringFormat stringFormat;

    public cph(double resolution)
    {
        //Get bitmap and graphics from it.
        bitmap = new Bitmap(1, 1);

        // A NaN resolution falls back to 96 dpi; otherwise the value is multiplied by 72, so 1.0
        // gives 72 dpi.
        var dpiV = double.IsNaN(resolution) ? 96F : (float)(resolution * 72D);
        bitmap.SetResolution(dpiV, dpiV);

        graphics = Graphics.FromImage(bitmap);
        graphics.PageUnit = GraphicsUnit.Point;

        stringFormat = new StringFormat(StringFormatFlags.NoClip |
            StringFormatFlags.FitBlackBox);
    }

    private static bool CheckAvailability()
    {
        try
        {
            using var bitmap = new Bitmap(1, 1);
            using var graphics = Graphics.FromImage(bitmap);
            using var font = new Font(FontFamily.GenericSansSerif, 10F);
            return graphics.MeasureString(StringResources.GetString(1104344757), font).Width > 0;
        }
        catch
        {
            return false;
        }
    }

    protected override DoubleSize MeasureText(string text, Font font, double maxWidth, out int charactersFitted, out int linesFilled)
    {
        // A zero maxWidth passes an empty layout size. Otherwise the height is float.MaxValue, so
        // only the width limits wrapping. The counts of fitted characters and filled lines come
        // straight from GDI+.
        return (DoubleSize)graphics.MeasureString(text, font,
            maxWidth == 0 ? SizeF.Empty : new SizeF((float)maxWidth, float.MaxValue),
            stringFormat, out charactersFitted, out linesFilled);
    }

    public override void Dispose()
    {
        // The Graphics object is disposed before the bitmap it was created from.
        stringFormat.Dispose();
        graphics.Dispose();
        bitmap.Dispose();

        base.Dispose();
    }
}
