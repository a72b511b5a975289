/*
 * Pattern color space for uncolored tiling patterns: an array whose element 1 holds the underlying
 * color space. Colorant count, range, initial value and colorant names all come from that
 * underlying space, which is resolved afresh on each access. A valid value holds both its
 * colorants and a pattern, and fill and stroke values are written with components and pattern
 * together. No RGB conversion is offered.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Content.Patterns;

namespace GemBox.Pdf.Content.Colors
{
	using Objects;

	internal sealed class PdfUncoloredTilingPatternColorSpace : PdfColorSpace
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfArrayItemInfo UnderlyingColorSpaceItemInfo = new PdfArrayItemInfo(PdfValueTypes.Name | PdfValueTypes.Array, 186 /* 4.6.3 Uncolored Tiling Patterns */, PdfValueOptions.Required);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfArray array;

		public override PdfColorSpaceFamily Family
		{
			get { return PdfColorSpaceFamily.Pattern; }
		}

		public override int ColorantCount
		{
			get { return UnderlyingColorSpace.ColorantCount; }
		}

		internal override int MaxColorantCount
		{
			get { return UnderlyingColorSpace.MaxColorantCount; }
		}

		internal override DoubleInterval[] Range
		{
			get { return UnderlyingColorSpace.Range; }
		}

		internal override PdfColorValue InitialValue
		{
			get { return UnderlyingColorSpace.InitialValue; }
		}

		internal override PdfBasicObject NameOrArray
		{
			get { return array; }
		}

		internal override PdfBasicCollection Source
		{
			get { return array; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfColorSpace UnderlyingColorSpace
		{
			get
			{
				var underlyingColorSpace = array[1, UnderlyingColorSpaceItemInfo];
				return PdfColorSpaces.FromNameOrArray(underlyingColorSpace);
			}
		}

		internal PdfUncoloredTilingPatternColorSpace(PdfArray array)
		{
			this.array = array;
			this.array.AttachedObject = this;
		}

		internal override bool TryConvertToRgb(PdfColorValue value, out double red, out double green, out double blue)
		{
			red = green = blue = Double.NaN;
			return false;
		}

		internal override String GetColorantName(int colorantIndex)
		{
			return UnderlyingColorSpace.GetColorantName(colorantIndex);
		}

		internal override bool CheckValue(PdfColorValue value)
		{
			// Requires a pattern as well as colorants matching the underlying space, for example
			// three components when it is DeviceRGB.
			return value.ColorantCount == ColorantCount && value.Pattern != null;
		}

		private protected override void SetFillColorValue(IPdfContentContext context, PdfColorValue value)
		{
			context.SetFillColor(value, value.Pattern);
		}

		private protected override void SetLineColorValue(IPdfContentContext context, PdfColorValue value)
		{
			context.SetLineColor(value, value.Pattern);
		}
	}
}
