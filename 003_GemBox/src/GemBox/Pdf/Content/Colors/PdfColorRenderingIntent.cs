/*
 * A value type that wraps a PDF name for a color rendering intent. Equality, hashing and ToString
 * all go through Value. Value maps a default instance, whose stored name is null, to
 * RelativeColorimetric, so a default instance equals an explicit RelativeColorimetric one.
 * IntentType reads the stored name directly instead.
 */
using System;
using System.Diagnostics;
using GemBox.Drawing;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Colors
{
	internal struct PdfColorRenderingIntent : IEquatable<PdfColorRenderingIntent>
	{
		/// <summary>
		/// Translates the drawing library's four intents one to one. Any other value returns
		/// default, which Value then reports as RelativeColorimetric.
		/// </summary>
		internal static PdfColorRenderingIntent Create(ColorRenderingIntent value)
		{
			switch (value)
			{
				case ColorRenderingIntent.Perceptual:
					return new PdfColorRenderingIntent(PdfColorRenderingIntentType.Perceptual);

				case ColorRenderingIntent.RelativeColorimetric:
					return new PdfColorRenderingIntent(PdfColorRenderingIntentType.RelativeColorimetric);

				case ColorRenderingIntent.Saturation:
					return new PdfColorRenderingIntent(PdfColorRenderingIntentType.Saturation);

				case ColorRenderingIntent.AbsoluteColorimetric:
					return new PdfColorRenderingIntent(PdfColorRenderingIntentType.AbsoluteColorimetric);

				default:
					return default;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfName value;

		internal PdfColorRenderingIntent(PdfName value) => this.value = value;

		public PdfColorRenderingIntent(PdfColorRenderingIntentType value) : this(PdfEnum.GetName(value)) { }
		public PdfColorRenderingIntent(string value) : this(PdfName.Create(value)) { }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfName Value => value ?? PdfEnum.GetName(PdfColorRenderingIntentType.RelativeColorimetric);

		/// <summary>
		/// Reads the raw field rather than Value. A null or unrecognised name therefore yields
		/// `default(PdfColorRenderingIntentType)`, which need not match the name that Value
		/// reports.
		/// </summary>
		public PdfColorRenderingIntentType IntentType => PdfEnum.GetEnum<PdfColorRenderingIntentType>(value) ?? default;

		public override string ToString() => Value.ToString();

		public bool Equals(PdfColorRenderingIntent other) => Value.Equals(other.Value);

		public override bool Equals(object obj) => obj is PdfColorRenderingIntent other && Equals(other);

		public override int GetHashCode() => Value.GetHashCode();

		public static bool operator ==(PdfColorRenderingIntent first, PdfColorRenderingIntent second) => first.Equals(second);
		public static bool operator !=(PdfColorRenderingIntent first, PdfColorRenderingIntent second) => !(first == second);
	}
}
