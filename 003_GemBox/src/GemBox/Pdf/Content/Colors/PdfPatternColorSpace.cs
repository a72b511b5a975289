/*
 * Shared singleton for the bare Pattern color space, in which a color is a pattern with no
 * colorant components. It is identified by the Pattern name, has no array source and ignores
 * resource keys. It cannot be converted to RGB, and it writes fill and stroke colors as a null
 * component list plus the value's pattern.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Pdf.Content.Colors
{
	using Patterns;
	using Objects;

	internal sealed class PdfPatternColorSpace : PdfColorSpace
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly PdfName name = PdfEnum.GetName(PdfColorSpaceFamily.Pattern);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly static PdfPatternColorSpace Instance = new PdfPatternColorSpace();

		private PdfPatternColorSpace()
		{
		}

		internal override bool IsSingleton
		{
			get { return true; }
		}

		internal override PdfResourceKey ResourceKey
		{
			get
			{
				// Ignore ResourceKey since
				// this class is a singleton.
				return default;
			}
			set
			{
				// Ignore ResourceKey since
				// this class is a singleton.
			}
		}

		public override PdfColorSpaceFamily Family
		{
			get { return PdfColorSpaceFamily.Pattern; }
		}

		public override int ColorantCount
		{
			get { return 0; }
		}

		internal override PdfColorValue InitialValue
		{
			get { return PdfColorValueInitial.Colorants0; }
		}

		internal override PdfBasicObject NameOrArray
		{
			get { return name; }
		}

		internal override PdfBasicCollection Source
		{
			get { return null; }
		}

		internal override bool TryConvertToRgb(PdfColorValue value, out double red, out double green, out double blue)
		{
			// A pattern has no single RGB equivalent here, so the outputs are NaN and false is
			// returned.
			red = green = blue = Double.NaN;
			return false;
		}

		internal override String GetColorantName(int colorantIndex)
		{
			return String.Empty;
		}

		internal override bool CheckValue(PdfColorValue value)
		{
			// Valid only when the value carries a pattern and no colorants, the reverse of the
			// base check.
			return value.ColorantCount == 0 && value.Pattern != null;
		}

		private protected override void SetFillColorValue(IPdfContentContext context, PdfColorValue value)
		{
			context.SetFillColor((IList<double>)null, value.Pattern);
		}

		private protected override void SetLineColorValue(IPdfContentContext context, PdfColorValue value)
		{
			context.SetLineColor((IList<double>)null, value.Pattern);
		}
	}
}
