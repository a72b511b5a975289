using System;
using GemBox.Pdf.Objects;
#pragma warning disable CS1591

namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Defines a typeface, the style of one or more typographic symbols.
	/// </summary>
	public sealed class PdfFont
	{
		/// <summary>
		/// Creates a new instance of <see cref="PdfFont"/> class.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="face"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="size"/> is negative.</exception>
		public PdfFont(PdfFontFace face, double size)
		{
			Face = face ?? throw new ArgumentNullException(nameof(face));
			// The negated comparison also rejects NaN, after the size is normalized by botd. The
			// value stored is the original size, not the normalized one.
			if (!(PdfNumber.botd(size) >= 0d))
				throw new ArgumentOutOfRangeException(nameof(size), size, nameof(Size) + " cannot be negative.");

			Size = size;
		}

		/// <summary>
		/// This internal constructor skips validation, so callers must pass a non-null face and a
		/// valid size.
		/// </summary>
		internal PdfFont(double size, PdfFontFace face)
		{
			Face = face;
			Size = size;
		}

		/// <summary>
		/// Gets the font face.
		/// </summary>
		public PdfFontFace Face
		{
			get;
		}

		/// <summary>
		/// Gets the font size.
		/// </summary>
		/// <remarks>Unit of measurement is PDF user space unit (point).</remarks>
		public double Size
		{
			get;
		}

		/// <summary>
		/// Returns the string that represents this instance.
		/// </summary>
		/// <returns>The string that represents this instance.</returns>
		public override string ToString()
			=> Face.ToString() + ", " + (Size != 0 ? Size.ToString(FormatHelpers.InvariantProvider) : "0");

	} // PdfFont
} // GemBox.Pdf.Content
