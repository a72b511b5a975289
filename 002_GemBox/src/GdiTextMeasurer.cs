/*
 * Measures text with System.Drawing on a 1×1 bitmap, whose resolution comes from the constructor
 * argument and whose page unit is points. IsGdiAvailable probes once whether GDI+ works by
 * measuring a sample string. It reports false when that measurement throws or returns zero width.
 */
using System;
using System.Drawing;

internal sealed class GdiTextMeasurer : TextLayoutBase
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Bitmap bitmap;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Graphics graphics;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly StringFormat stringFormat;

    public GdiTextMeasurer(double resolution)
    {
        this.bitmap = new Bitmap(1, 1);
        // NaN selects 96 dpi; any other value is multiplied by 72, so 1.0 gives 72 dpi.
        var dpi = Double.IsNaN(resolution) ? 96.0f : (float)(resolution * 72.0);
        this.bitmap.SetResolution(dpi, dpi);

        this.graphics = Graphics.FromImage(this.bitmap);
        this.graphics.PageUnit = GraphicsUnit.Point;

        this.stringFormat = new StringFormat(StringFormatFlags.FitBlackBox | StringFormatFlags.NoClip);
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly bool IsGdiAvailable = CheckGdiAvailable();

    private static bool CheckGdiAvailable()
    {
        try
        {
            using var bitmap = new Bitmap(1, 1);
            using var graphics = Graphics.FromImage(bitmap);
            using var font = new Font(FontFamily.GenericSansSerif, 10);
            return graphics.MeasureString(ResourceStrings.ResolveString(1898418153), font).Width > 0;
        }
        catch
        {
            return false;
        }
    }

    protected override DoubleSize MeasureText(string text, Font font, double wrapLength, out int charFitted, out int linesFilled)
        => (DoubleSize)this.graphics.MeasureString(text, font, wrapLength == 0 ? SizeF.Empty : new SizeF((float)wrapLength, Single.MaxValue), this.stringFormat, out charFitted, out linesFilled);

    public override void Dispose()
    {
        // The StringFormat and Graphics are disposed before the bitmap they were created on.
        this.stringFormat.Dispose();
        this.graphics.Dispose();
        this.bitmap.Dispose();

        base.Dispose();
    }
}
