/*
 * Measures text with GDI+ on a private 1×1 bitmap whose Graphics works in points, so results come
 * back in points. The static CanUseGdiPlus probe runs once, when the type is first used, and
 * reports whether GDI+ works in this process. Each instance owns its bitmap, Graphics and
 * StringFormat, and Dispose releases them before the base class.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GemBox.Drawing.Text.Formatting
{
    internal sealed class GdiPlusSimpleTextFormatter : GdiBaseSimpleTextFormatter
    {
        /// <summary>
        /// Any exception during the probe, or a zero-width result for "A", leaves this false.
        /// </summary>
        public static readonly bool CanUseGdiPlus = GetCanUseGdiPlus();

        private static bool GetCanUseGdiPlus()
        {
            try
            {
                using (var bitmap = new Bitmap(1, 1))
                using (var graphics = Graphics.FromImage(bitmap))
                using (var font = new Font(FontFamily.GenericSansSerif, 10))
                {
                    var size = graphics.MeasureString("A", font);
                    return size.Width > 0;
                }
            }
            catch
            {
                return false;
            }
        }

        private readonly Bitmap bitmap;
        private readonly Graphics graphics;
        private readonly StringFormat stringFormat;

        public GdiPlusSimpleTextFormatter(double pixelsPerDip)
        {
            bitmap = new Bitmap(1, 1);

            // The bitmap resolution is pixelsPerDip × 72, so 1.5 gives 108 dpi; NaN falls back to
            // 96 dpi.
            var pixelsPerInch = double.IsNaN(pixelsPerDip)
                ? 96 : (float)(pixelsPerDip * 72);

            bitmap.SetResolution(pixelsPerInch, pixelsPerInch);

            graphics = Graphics.FromImage(bitmap);
            // With PageUnit set to Point, MeasureString returns points rather than device pixels.
            graphics.PageUnit = GraphicsUnit.Point;

            stringFormat = new StringFormat(StringFormatFlags.FitBlackBox | StringFormatFlags.NoClip);
        }

        protected override GemBox.Size Measure(
            string value, Font font, double width, out int charactersFitted)
        {
            // A width of 0 passes SizeF.Empty, which GDI+ treats as no layout limit. Otherwise
            // only the width constrains wrapping, because the height is float.MaxValue. GDI+ fills
            // charactersFitted.
            return (GemBox.Size)graphics.MeasureString(value, font,
                width == 0 ? SizeF.Empty : new SizeF((float)width, float.MaxValue),
                stringFormat, out charactersFitted, out _);
        }

        public override void Dispose()
        {
            stringFormat.Dispose();
            graphics.Dispose();
            bitmap.Dispose();

            base.Dispose();
        }
    }
}
