using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;
#pragma warning disable CS1591

namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Provides operations for settings common to the color representations for the fill area. This class cannot be inherited.
	/// </summary>
	public sealed class PdfFillFormat
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IGraphicsState state;

		internal PdfFillFormat(IGraphicsState entry)
			=> state = entry;

		/// <summary>
		/// Determines if fill operations are applied.
		/// </summary>
		public bool IsApplied
		{
			get => state.GetVisible();
			set => state.SetVisible(value);
		}

		/// <summary>
		/// Gets or sets the fill color.
		/// </summary>
		public PdfColor Color
		{
			get => state.GetStrokeColor();
			// The color is converted for this graphics state before it is stored.
			set => state.SetStrokeColor(value.bllg(state));
		}

		/// <summary>
		/// Gets or sets the fill opacity.
		/// </summary>
		/// <remarks>
		/// The valid range is between 0.0 and 1.0, where 1.0 is fully opaque (default).
		/// </remarks>
		/// <exception cref="ArgumentOutOfRangeException">The specified opacity is out of range.</exception>
		public double Opacity
		{
			get => state.GetStrokeOpacity();
			set
			{
				var entry = state;

				// Written as negated comparisons so that NaN also fails; for example, 1.5 and NaN
				// both throw.
				if (!(value >= 0d) || !(value <= 1d))
					throw new ArgumentOutOfRangeException(nameof(value), value, FormatHelpers.FormatPairValues(0, 1));

				entry.SetStrokeOpacity(value);
			}
		}

		/// <summary>
		/// Gets or sets the fill rule to be used for determining the interior of the path.
		/// </summary>
		/// <remarks>Default value is <see cref="PdfFillRule.NonzeroWindingNumber"/>.</remarks>
		/// <exception cref="ArgumentOutOfRangeException">The specified value is outside the range of enumeration.</exception>
		public PdfFillRule Rule
		{
			get => state.GetFillRule();
			set
			{
				var entry = state;

				// Only NonzeroWindingNumber through EvenOdd are valid; casts of other integers are
				// rejected.
				if (value is < PdfFillRule.NonzeroWindingNumber or > PdfFillRule.EvenOdd)
					throw new ArgumentOutOfRangeException(nameof(value), value, FormatHelpers.FormatPairValues(PdfFillRule.NonzeroWindingNumber, PdfFillRule.EvenOdd));

				entry.SetFillRule(value);
			}
		}

		/// <summary>
		/// Copies visibility and fill rule directly. The color state is copied across documents
		/// when a and b differ, and a null b resets a to the default fill state.
		/// </summary>
		internal static void CopyFormat(IGraphicsState a, IGraphicsState b)
		{
			FillColorState softMask;

			if (b is not null)
			{
				a.SetVisible(b.GetVisible());
				a.SetFillRule(b.GetFillRule());

				var documentA = a.__ne2956424da387b4027480213();
				var documentB = b.__ne2956424da387b4027480213();

				if (!ReferenceEquals(documentA, documentB))
					softMask = b.__n67d2551af3d1e1f1c4023515().GetPosition().__n894678b78fea103dbd1a9e73(documentA.bpbr(documentB));
				else
					softMask = GraphicsStateExtensions.ResolveFillState(b);
			}
			else
			{
				softMask = FillColorState.Default;
			}

			a.SetContentTag(softMask);
		}

		internal static void CopyFormat(IGraphicsState a, PdfFillFormat b)
			=> CopyFormat(a, b?.state);

	} // PdfFillFormat
} // GemBox.Pdf.Content
