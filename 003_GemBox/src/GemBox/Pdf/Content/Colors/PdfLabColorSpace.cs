/*
 * CIE L*a*b* color space backed by an array whose second element is a parameter dictionary with
 * WhitePoint and optional BlackPoint and Range entries. L* always spans 0 to 100, while a* and b*
 * come from Range or default to -100 to 100. The initial value and the converter to sRGB are built
 * lazily from those parameters and cached. Each conversion clamps the value into range before
 * converting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Drawing.ColorConversion;

namespace GemBox.Pdf.Content.Colors
{
	using Objects;

	internal sealed class PdfLabColorSpace : PdfColorSpace
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfArray array;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfColorValue initialValue;

		public override PdfColorSpaceFamily Family
		{
			get { return PdfColorSpaceFamily.Lab; }
		}

		public override int ColorantCount
		{
			get { return 3; }
		}

		internal override DoubleInterval[] Range
		{
			get
			{
				// Range holds four numbers in the order a* min, a* max, b* min, b* max; for
				// example [-50 50 0 80] gives a* in -50..50 and b* in 0..80.
				IList<double> range = GetParameter(Parameters, RangeEntryInfo);

				return range == null ? defaulRange :
					new[]
					{
						defaulRange[0],
						new DoubleInterval(range[0], range[1], true),
						new DoubleInterval(range[2], range[3], true),
					};
			}
		}

		internal override PdfColorValue InitialValue
		{
			get
			{
				if (initialValue == null)
				{
					DoubleInterval[] range = Range;

					double c1 = AdjustColorant(0, range[0]);
					double c2 = AdjustColorant(0, range[1]);
					double c3 = AdjustColorant(0, range[2]);

					// Zero is clamped into each range, so with Range [10 50 -20 20] a* becomes 10
					// and a new value (0, 10, 0) is made. When all three stay zero, the shared
					// three-colorant initial value is reused.
					initialValue = c1 == 0 && c2 == 0 && c3 == 0 ?
						(PdfColorValue)PdfColorValueInitial.Colorants3 :
						new PdfColorValue3(c1, c2, c3);
				}

				return initialValue;
			}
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
		private PdfDictionary Parameters
		{
			get
			{
				return (PdfDictionary)array[1, DictionaryItemInfo];
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal LabTosRGBColorConverter Converter
		{
			get
			{
				if (converter == null)
				{
					// The array is made deep read-only before its parameters are captured, so the
					// values held by the cached converter are not changed afterward through this
					// array.
					array.SetDeepReadOnly();

					PdfDictionary parameters = Parameters;

					converter = new LabTosRGBColorConverter(
						new ColorVector(GetParameter(parameters, WhitePointEntryInfo)),
						ColorVector.Create(GetParameter(parameters, BlackPointEntryInfo)),
						Range);
				}

				return converter;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private LabTosRGBColorConverter converter;

		internal PdfLabColorSpace(PdfArray array)
		{
			this.array = array;
			// Registers this instance as the array's attached object.
			this.array.AttachedObject = this;
		}

		internal override bool TryConvertToRgb(PdfColorValue value, out double red, out double green, out double blue)
		{
			LabTosRGBColorConverter converter = this.Converter;

			ColorVector aLab = new ColorVector(value[0], value[1], value[2]);

			// Components outside the range are clamped before conversion, so this method always
			// reports success.
			converter.Clamp(ref aLab);

			ColorVector lRgb = converter.Convert(aLab);

			red = lRgb.X;
			green = lRgb.Y;
			blue = lRgb.Z;

			return true;
		}

		internal override String GetColorantName(int colorantIndex)
		{
			switch (colorantIndex)
			{
				case 0: return "L*";
				case 1: return "a*";
				case 2: return "b*";
				default: return String.Empty;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo WhitePointEntryInfo = new PdfDictionaryEntryInfo("WhitePoint", PdfValueTypes.Array, 156 /* 4.5.4 Lab Colour Spaces */, PdfVersion.PDF_1_0, PdfValueOptions.Required);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo BlackPointEntryInfo = new PdfDictionaryEntryInfo("BlackPoint", PdfValueTypes.Array, 156 /* 4.5.4 Lab Colour Spaces */, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo RangeEntryInfo = new PdfDictionaryEntryInfo("Range", PdfValueTypes.Array, 156 /* 4.5.4 Lab Colour Spaces */, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly DoubleInterval[] defaulRange = new[]
		{
			new DoubleInterval(0, 100, true),
			new DoubleInterval(-100, 100, true),
			new DoubleInterval(-100, 100, true),
		};
	}
}
