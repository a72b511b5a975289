/*
 * Gives fill settings (whether fill applies, color, opacity and rule) as a thin view over a
 * content format provider, and validates values before forwarding them. The static SetData copies
 * a full fill state from one provider to another. Data from another document is cloned, and data
 * from the same document comes from a cache.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content
{
	internal sealed class PdfFillFormat
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IPdfContentFormatProvider provider;

		internal PdfFillFormat(IPdfContentFormatProvider provider)
		{
			this.provider = provider;
		}

		public bool IsApplied { get => provider.FillIsApplied; set => provider.FillIsApplied = value; }
		public PdfColor Color { get => provider.FillColor; set => provider.FillColor = value.CloneIfNeeded(provider); }
		/// <summary>
		/// The negated range test also rejects NaN, which fails both comparisons.
		/// </summary>
		public double Opacity { get => provider.FillOpacity; set { if (!(value >= 0 && value <= 1)) throw new ArgumentOutOfRangeException(nameof(value), value, Messages.ArgumentOutOfRange(0, 1)); provider.FillOpacity = value; } }
		public PdfFillRule Rule { get => provider.FillRule; set { if (value < PdfFillRule.NonzeroWindingNumber || value > PdfFillRule.EvenOdd) throw new ArgumentOutOfRangeException(nameof(value), value, Messages.ArgumentOutOfRange(PdfFillRule.NonzeroWindingNumber, PdfFillRule.EvenOdd)); provider.FillRule = value; } }

		internal static void SetData(IPdfContentFormatProvider provider, IPdfContentFormatProvider fillFormatProvider)
		{
			PdfFillFormatData fillFormatData;
			if (fillFormatProvider != null)
			{
				provider.FillIsApplied = fillFormatProvider.FillIsApplied;
				provider.FillRule = fillFormatProvider.FillRule;

				var currentDocument = provider.Document;
				var otherDocument = fillFormatProvider.Document;

				// Documents that differ need a clone tied to a clone context; within one document
				// the cached, possibly sealed, data is shared.
				if (currentDocument != otherDocument)
					fillFormatData = fillFormatProvider.FormatData.Fill.Clone(currentDocument.BeginClone(otherDocument));
				else
					fillFormatData = PdfFormatHelper.GetCachedFillFormatData(fillFormatProvider);

				// When the source's alpha is an alpha source, the alpha is inverted, for example
				// 0.3 becomes 0.7. Sealed data is cloned first so shared cached data is not
				// changed.
				if (fillFormatProvider.FormatData.DeviceIndependent.AlphaSource)
				{
					if (fillFormatData.IsSealed)
						fillFormatData = fillFormatData.Clone(null);

					fillFormatData.Alpha = 1 - fillFormatData.Alpha;
				}
			}
			else
			{
				// A null source resets the target to the initial fill data.
				fillFormatData = PdfFillFormatData.Initial;
			}

			provider.FillData = fillFormatData;
		}

		internal static void SetData(IPdfContentFormatProvider provider, PdfFillFormat fillFormat)
			=> SetData(provider, fillFormat?.provider);
	}
}
