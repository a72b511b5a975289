/*
 * Separation color space: an array whose elements 1 to 3 hold the tint name, the alternate color
 * space and the tint transform function. A color is a single tint. To get RGB, the tint is run
 * through the compiled function into the alternate space's colorants, and that space then converts
 * them. Alternate and the function are resolved from the array on each access.
 */
using System;
using System.Diagnostics;

namespace GemBox.Pdf.Content.Colors
{
	using Functions;
	using Objects;

	internal sealed class PdfSeparationColorSpace : PdfColorSpace
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfArrayItemInfo TintNameItemInfo = new PdfArrayItemInfo(PdfValueTypes.Name, 165 /* 4.5.6 Separation Colour Spaces */, PdfValueOptions.Required);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfArrayItemInfo AlternateItemInfo = new PdfArrayItemInfo(PdfValueTypes.Name | PdfValueTypes.Array, 165 /* 4.5.6 Separation Colour Spaces */, PdfValueOptions.Required);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfArrayItemInfo TintTransformationFunctionItemInfo = new PdfArrayItemInfo(PdfValueTypes.Dictionary | PdfValueTypes.Stream, 165 /* 4.5.6 Separation Colour Spaces */, PdfValueOptions.Required);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfArray array;

		public override PdfColorSpaceFamily Family
		{
			get { return PdfColorSpaceFamily.Separation; }
		}

		public override int ColorantCount
		{
			get { return 1; }
		}

		internal override int MaxColorantCount
		{
			// Example: with DeviceCMYK as the alternate, this is max(1, 4) = 4.
			get { return Math.Max(ColorantCount, Alternate.MaxColorantCount); }
		}

		internal override PdfColorValue InitialValue
		{
			get { return PdfColorValueInitial.Tints1; }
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
		private PdfName TintName
		{
			get
			{
				return (PdfName)array[1, TintNameItemInfo];
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfColorSpace Alternate
		{
			get
			{
				var alternate = array[2, AlternateItemInfo];
				return PdfColorSpaces.FromNameOrArray(alternate);
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfFunction TintTransformationFunction
		{
			get
			{
				var obj = array[3, TintTransformationFunctionItemInfo];
				return PdfFunction.FromDictionaryOrStream(obj);
			}
		}

		internal PdfSeparationColorSpace(PdfArray array)
		{
			this.array = array;
			this.array.AttachedObject = this;
		}

		internal override bool TryConvertToRgb(PdfColorValue value, out double red, out double green, out double blue)
		{
			try
			{
				var transform = TintTransformationFunction.Compile();

				// Input and output values come from PdfColorValueN.GetInputValue and
				// GetOutputValue; the output is sized to the alternate space's colorant count so
				// the function can fill every component.
				var inputValue = PdfColorValueN.GetInputValue(1);
				inputValue.CopyFrom(value);

				var alternate = Alternate;

				var outputValue = PdfColorValueN.GetOutputValue(alternate.ColorantCount);

				transform(inputValue.ColorantsUnsafe, outputValue.ColorantsUnsafe);

				return alternate.TryConvertToRgb(outputValue, out red, out green, out blue);
			}
			catch
			{
				red = Double.NaN;
				green = Double.NaN;
				blue = Double.NaN;

				return false;
			}
		}

		internal override String GetColorantName(int colorantIndex)
		{
			// Every index gives the same name, since a separation has one colorant.
			return "Separation " + TintName.ToString();
		}

		private protected override void SetFillColorValue(IPdfContentContext context, PdfColorValue value)
		{
			// The value is written with an explicitly null pattern.
			context.SetFillColor(value, (Patterns.PdfPattern)null);
		}

		private protected override void SetLineColorValue(IPdfContentContext context, PdfColorValue value)
		{
			context.SetLineColor(value, (Patterns.PdfPattern)null);
		}
	}
}
