using System;
using System.Diagnostics;
using System.IO;
using GemBox.Binary;
using GemBox.Drawing;
using GemBox.IO;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Colors
{
	/// <summary>
	/// Palette color space: one index colorant mapped through a lookup table into a base space.
	/// </summary>
	internal sealed class PdfIndexedColorSpace : PdfColorSpace
	{
		#region Static methods

		internal static PdfIndexedColorSpace Create(Color[] palette, Byte[] colorProfile, Boolean isColorProfileZlibCompressed)
		{
			// Builds three bytes per palette entry; alpha is dropped.
			Byte[] lookup = new Byte[palette.Length * 3];
			for (Int32 i = 0, j = 0; i < palette.Length; i++, j += 3)
			{
				palette[i].TryGetArgb(out _, out Byte r, out Byte g, out Byte b);
				lookup[j] = r;
				lookup[j + 1] = g;
				lookup[j + 2] = b;
			}

			PdfColorSpace baseCS;
			if (colorProfile == null)
			{
				// Without a profile, a palette where every entry has equal R, G and B is stored as
				// gray with one byte per entry, a third of the size.
				Boolean isBlackAndWhite = true;
				for (Int32 i = 0; i < lookup.Length; i += 3)
				{
					Byte currentValue = lookup[i];
					if (lookup[i + 1] != currentValue || lookup[i + 2] != currentValue)
					{
						isBlackAndWhite = false;
						break;
					}
				}

				if (isBlackAndWhite)
				{
					// Compacts in place; the write position never passes the read position, so no
					// unread byte is overwritten.
					for (Int32 i = 0, j = 0; i < lookup.Length; i += 3, j++)
						lookup[j] = lookup[i];

					Array.Resize(ref lookup, lookup.Length / 3);

					baseCS = DeviceGray;
				}
				else
					baseCS = DeviceRGB;
			}
			else
				baseCS = PdfICCBasedColorSpace.Create(3, colorProfile, isColorProfileZlibCompressed);

			// hival is the highest index, one less than the entry count; an empty palette gives
			// -1.
			return Create(baseCS, palette.Length - 1, lookup, lookup.Length);
		}

		internal static PdfIndexedColorSpace Create(PdfColorSpace baseColorSpace, Int32 hiVal, Byte[] lookup, Int32 lookupCount)
		{
			// Create color space array parameter.
			PdfArray array = PdfArray.Create(4);
			array.Add(PdfEnum.GetName(PdfColorSpaceFamily.Indexed));
			array.Add(baseColorSpace.NameOrArray);
			array.Add(PdfInteger.Create(hiVal));
			array.Add(PdfString.Create(PdfStringForm.Hexadecimal, new ByteArraySegment(0, lookupCount, lookup)));

			return new PdfIndexedColorSpace(array);
		}

		#endregion

		#region Constructors

		internal PdfIndexedColorSpace(PdfArray array)
		{
			this.array = array;
			this.array.AttachedObject = this;
		}

		#endregion

		#region Properties

		public override PdfColorSpaceFamily Family
		{
			get { return PdfColorSpaceFamily.Indexed; }
		}

		public override Int32 ColorantCount
		{
			get { return 1; }
		}

		internal override Int32 MaxColorantCount
		{
			get { return Math.Max(ColorantCount, Base.MaxColorantCount); }
		}

		internal override DoubleInterval[] Range
		{
			get { return new[] { new DoubleInterval(0, HiVal, true) }; }
		}

		internal override PdfColorValue InitialValue
		{
			get { return PdfColorValueInitial.Colorants1; }
		}

		internal override PdfBasicObject NameOrArray
		{
			get { return array; }
		}

		internal override PdfBasicCollection Source
		{
			get { return array; }
		}

		#endregion

		#region Private methods

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfColorSpace Base
		{
			// The base space is resolved once and cached.
			get { return @base = @base ?? PdfColorSpaces.FromNameOrArray(array[1, BaseItemInfo]); }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal Int32 HiVal
		{
			get { return array.GetValue<PdfInteger>(2, HiValItemInfo).Value; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfBasicObject Lookup
		{
			get { return array[3, LookupItemInfo]; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfColorValue[] ColorTable
		{
			get
			{
				if (colorTable == null)
				{
					Byte[] lookup = GetLookup(out Int32 colorCount, out PdfColorSpace baseColorSpace);

					Double[] colorants = new Double[baseColorSpace.ColorantCount];

					// Entries the lookup data is too short for are dropped instead of read out of
					// range.
					colorCount = GetAvailableColorCount(colorCount, lookup, colorants.Length);
					colorTable = new PdfColorValue[colorCount];

					for (Int32 i = 0; i < colorCount; i++)
					{
						for (Int32 j = 0; j < colorants.Length; j++)
							colorants[j] = lookup[i * colorants.Length + j] / 255.0;

						colorTable[i] = PdfColorValue.Create(colorants, null, false);
					}
				}

				return colorTable;
			}
		}

		#endregion

		#region Methods

		internal Color[] GetColors()
		{
			Byte[] lookup = GetLookup(out Int32 colorCount, out PdfColorSpace baseColorSpace);

			// The table size is limited to what the lookup actually holds.
			Color[] colorTable = new Color[GetAvailableColorCount(colorCount, lookup, baseColorSpace.ColorantCount)];

			switch (baseColorSpace.Family)
			{
				case PdfColorSpaceFamily.DeviceGray:
				case PdfColorSpaceFamily.ICCBased when baseColorSpace.ColorantCount == 1:
					for (Int32 i = 0; i < colorTable.Length; i++)
					{
						Byte value = lookup[i];
						colorTable[i] = new Color(255, value, value, value);
					}
					break;

				case PdfColorSpaceFamily.DeviceRGB:
				case PdfColorSpaceFamily.ICCBased when baseColorSpace.ColorantCount == 3:
					for (Int32 i = 0, j = 0; i < colorTable.Length; i++, j += 3)
						colorTable[i] = new Color(255, lookup[j], lookup[j + 1], lookup[j + 2]);
					break;

				default:
					// Returns null for bases other than gray or RGB, including CMYK.
					colorTable = null;
					break;
			}

			return colorTable;
		}

		internal Byte[] GetLookup(out Int32 colorCount, out PdfColorSpace baseColorSpace)
		{
			colorCount = HiVal + 1;
			baseColorSpace = Base;

			Byte[] lookup = null;

			switch (Lookup)
			{
				case PdfStream lookupStream:
					using (System.IO.Stream stdStream = lookupStream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
						lookup = stdStream.ToArray();
					break;
				case PdfString lookupString:
					lookup = lookupString.Value.ToArray();
					break;
			}

			return lookup;
		}

		internal override Boolean TryConvertToRgb(PdfColorValue value, out Double red, out Double green, out Double blue)
		{
			// The index is clamped to 0..hival and rounded to the nearest integer, e.g. 2.6
			// becomes 3.
			Int32 index = (Int32)(AdjustColorant(value[0], new DoubleInterval(0, HiVal, true)) + 0.5);
			PdfColorValue[] table = ColorTable;
			// Short lookup data can make the table smaller than hival + 1, so the index is checked
			// again.
			if (index < 0 || index >= table.Length)
			{
				red = green = blue = Double.NaN;
				return false;
			}

			return Base.TryConvertToRgb(table[index], out red, out green, out blue);
		}

		private static Int32 GetAvailableColorCount(Int32 colorCount, Byte[] lookup, Int32 componentCount)
		{
			// Missing lookup data or a zero component count means no colors are available.
			Int32 available = lookup == null || componentCount <= 0 ? 0 : lookup.Length / componentCount;
			return Math.Max(0, Math.Min(colorCount, available));
		}

		internal override String GetColorantName(Int32 colorantIndex)
		{
			return "Index";
		}

		#endregion

		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfArray array;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfColorSpace @base;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfColorValue[] colorTable;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfArrayItemInfo BaseItemInfo = new PdfArrayItemInfo(PdfValueTypes.Name | PdfValueTypes.Array, PdfVersion.PDF_1_1, PdfValueOptions.Required);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfArrayItemInfo HiValItemInfo = new PdfArrayItemInfo(PdfValueTypes.Number, PdfVersion.PDF_1_1, PdfValueOptions.Required);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfArrayItemInfo LookupItemInfo = new PdfArrayItemInfo(PdfValueTypes.String | PdfValueTypes.Stream, PdfVersion.PDF_1_1, PdfValueOptions.Required);

		#endregion
	}
}
