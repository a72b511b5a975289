/*
 * A value key for a text formatting state made of font, size, color and simulated bold, so equal
 * keys mean an equal state. SetFormat writes that state to a content format provider: font and
 * size, then fill color and alpha, then the rendering mode.
 */
using System;

using GemBox.Drawing;

namespace GemBox.Pdf.Content.Text.Formatting
{
    internal readonly struct PdfContentFormatKey : IEquatable<PdfContentFormatKey>
    {
        private readonly PdfBasicFont font;
        private readonly double size;
        private readonly Color color;
        private readonly bool isBoldSimulated;

        internal PdfContentFormatKey(PdfBasicFont font, double size, Color color, bool isBoldSimulated)
        {
            this.font = font;
            this.size = size;
            this.color = color;
            this.isBoldSimulated = isBoldSimulated;
        }

        internal void SetFormat(IPdfContentFormatDataProvider provider)
        {
            PdfFormatHelper.SetTextFont(provider, this.font, this.size, false);

            // The drawing color is split into a PDF color and a separate opacity, which is applied
            // as alpha.
            var pdfColor = PdfColor.FromDrawingColor(this.color);
            var opacity = this.color.Opacity;

            PdfFormatHelper.SetFillColor(provider, pdfColor, false);
            PdfFormatHelper.SetFillAlpha(provider, opacity, false);

            // Bold is simulated by filling and stroking the glyphs with the same color and
            // opacity. The stroke width is 2% of the size, so size 12 gives 0.24.
            if (this.isBoldSimulated)
            {
                PdfFormatHelper.SetTextRenderingMode(provider, PdfRenderingMode.FillStroke, false);
                PdfFormatHelper.SetStrokeColor(provider, pdfColor, false);
                PdfFormatHelper.SetStrokeAlpha(provider, opacity, false);
                PdfFormatHelper.SetStrokeWidth(provider, 0.02 * this.size, false);
            }
            else
            {
                PdfFormatHelper.SetTextRenderingMode(provider, PdfRenderingMode.Fill, false);
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is PdfContentFormatKey other)
                return this.Equals(other);

            return false;
        }

        public bool Equals(PdfContentFormatKey other)
        {
            // Size is compared as an exact double, so 12 and 12.0000001 give different keys.
            return
                this.font == other.font &&
                this.size == other.size &&
                this.color == other.color &&
                this.isBoldSimulated == other.isBoldSimulated;
        }

        public override int GetHashCode()
        {
            // Combines the same four fields that Equals compares, keeping the hash consistent with
            // equality.
            return HashCode.Combine(this.font.GetHashCode(), this.size.GetHashCode(), this.color.GetHashCode(), this.isBoldSimulated.GetHashCode());
        }

        public override string ToString()
        {
            return string.Format(null, "Font = {0}, Size = {1}, Color = {2}, IsBoldSimulated = {3}",
                this.font.BaseFont, this.size, this.color, this.isBoldSimulated);
        }
    }
}
