/*
 * Pairs a font face with a size and never changes either value. The public constructor validates
 * its arguments, and the internal one, with reversed parameters, skips all checks.
 */
using System;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content
{
	internal sealed class PdfFont
	{
		public PdfFontFace Face { get; }
		public double Size { get; }

		public PdfFont(PdfFontFace face, double size)
		{
			Face = face ?? throw new ArgumentNullException(nameof(face));

			// Written as a negated comparison so a NaN result also throws.
			if (!(PdfNumber.Verify(size) >= 0))
				throw new ArgumentOutOfRangeException(nameof(size), size, "Argument is less than zero.");

			Size = size;
		}

		internal PdfFont(double size, PdfFontFace face)
		{
			Face = face;
			Size = size;
		}

		/// <summary>
		/// A size of zero is shown as "Auto".
		/// </summary>
		public override string ToString() => $"{Face} {(Size != 0 ? Size.ToString(Messages.FormatProvider) : "Auto")}";
	}
}
