using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GemBox.Binary;
using GemBox.Collections;
using GemBox.Drawing;
using GemBox.IO;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Colors
{
	/// <summary>
	/// Color space backed by an embedded profile stream whose dictionary gives the channel count
	/// (N), an optional alternate space and an optional range.
	/// </summary>
	internal sealed class PdfICCBasedColorSpace : PdfColorSpace
	{
		#region Static methods

		/// <summary>
		/// n becomes the profile stream's N entry; data is either already zlib data or raw profile
		/// bytes.
		/// </summary>
		internal static PdfICCBasedColorSpace Create(Int32 n, Byte[] data, Boolean isDataZlibCompressed)
		{
			return Create(CreateStream(n, data, isDataZlibCompressed));
		}

		internal static PdfICCBasedColorSpace CreateCmyk()
		{
			return Create(CreateCmykStream());
		}

		private static PdfICCBasedColorSpace Create(PdfStream stream)
		{
			// Create color space array parameter.
			PdfArray array = PdfArray.Create(2);
			array.Add(PdfEnum.GetName(PdfColorSpaceFamily.ICCBased));
			// The array refers to the stream by its indirect reference, so the stream must be
			// indirect.
			array.Add(stream.IndirectParent);

			return new PdfICCBasedColorSpace(array);
		}

		private static PdfStream CreateStream(Int32 n, Byte[] data, Boolean isDataZlibCompressed)
		{
			PdfStream stream = PdfStream.CreateIndirect();
			stream.Filters.AddFilter(PdfFilterType.FlateDecode);
			stream.Dictionary.Add(NEntryInfo.Key, PdfInteger.Create(n));

			if (isDataZlibCompressed)
			{
				// Already compressed data is written as is, so it is not compressed a second time.
				using (Stream stdStream = stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Encoded, PdfStreamDataOptions.Default))
					stdStream.Write(data, 0, data.Length);
			}
			else
			{
				using (Stream stdStream = stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
					stdStream.Write(data, 0, data.Length);

				// The decoded length entry is removed after writing raw data.
				stream.Dictionary.Remove(PdfStream.DLEntryInfo.Key);
			}

			return stream;
		}

		private static PdfStream CreateCmykStream()
		{
			PdfStream stream = PdfStream.CreateIndirect();

			// The first call compresses the built-in CMYK profile and keeps the encoded source;
			// later calls reuse that source without compressing again.
			if (cmyk == null)
			{
				stream.Filters.AddFilter(PdfFilterType.FlateDecode);
				using (Stream stdStream = stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
				{
					var value = StandardColorProfiles.Cmyk;
					stdStream.Write(value, 0, value.Length);
				}

				// Two threads may both compress on first use; the last store wins and either
				// result is usable.
				Interlocked.Exchange(ref cmyk, (PdfStreamMemoryDataSource)stream.data.source);
				stream.DecodedLength = null;
			}
			else
			{
				var name = PdfEnum.GetName(PdfFilterType.FlateDecode);
				stream.Filter = name;
				// Later streams share the cached encoded bytes, and the length is taken from them.
				stream.data = new PdfStreamData(name, null) { source = cmyk };
				stream.Length = cmyk.Value.Count;
			}
			
			// A CMYK profile has four channels.
			stream.Dictionary.Add(NEntryInfo.Key, PdfInteger.Create(4));

			return stream;
		}

		#endregion


		#region Constructors

		internal PdfICCBasedColorSpace(PdfArray array)
		{
			this.array = array;
			this.array.AttachedObject = this;
		}

		#endregion

		#region Properties

		public override PdfColorSpaceFamily Family
		{
			get { return PdfColorSpaceFamily.ICCBased; }
		}

		public override Int32 ColorantCount
		{
			get { return Parameters.GetValue<PdfInteger>(NEntryInfo).Value; }
		}

		internal override DoubleInterval[] Range
		{
			get
			{
				PdfArray rangeArray = (PdfArray)Parameters[RangeEntryInfo];
				if (rangeArray == null)
					return base.Range;

				PdfNumberCollection rangeCollection = rangeArray.AttachedObject as PdfNumberCollection ??
				                                      new PdfNumberCollection(rangeArray, null);

				// Range holds min/max pairs, so an odd trailing number is ignored; for example [0
				// 1 -128 127 -128 127] gives three intervals.
				DoubleInterval[] doubleIntervals = new DoubleInterval[rangeCollection.Count / 2];

				for (Int32 i = 0, j = 0; i < doubleIntervals.Length; i++, j += 2)
					doubleIntervals[i] = new DoubleInterval(rangeCollection[j], rangeCollection[j + 1], true);

				return doubleIntervals;
			}
		}

		internal override PdfColorValue InitialValue
		{
			get
			{
				if (initialValue == null)
				{
					DoubleInterval[] range = Range;

					// Only 1, 3 and 4 channels get an initial value; other counts leave it null.
					switch (ColorantCount)
					{
						case 1:
							Double colorant0 = AdjustColorant(0, range[0]);
							// The shared initial value is used only when zero is already in range;
							// otherwise zero is clamped into the range, e.g. range [0.2 1] gives
							// 0.2.
							initialValue = colorant0 != 0
								? new PdfColorValue1(colorant0)
								: PdfColorValueInitial.Colorants1;
							break;
						case 3:
							colorant0 = AdjustColorant(0, range[0]);
							Double colorant1 = AdjustColorant(0, range[1]);
							Double colorant2 = AdjustColorant(0, range[2]);

							initialValue = !(colorant0 == 0 && colorant1 == 0 && colorant2 == 0)
								? new PdfColorValue3(colorant0, colorant1, colorant2)
								: PdfColorValueInitial.Colorants3;
							break;
						case 4:
							colorant0 = AdjustColorant(0, range[0]);
							colorant1 = AdjustColorant(0, range[1]);
							colorant2 = AdjustColorant(0, range[2]);
							Double colorant3 = AdjustColorant(0, range[3]);

							initialValue = !(colorant0 == 0 && colorant1 == 0 && colorant2 == 0 && colorant3 == 0)
								? new PdfColorValue4(colorant0, colorant1, colorant2, colorant3)
								: PdfColorValueInitial.Colorants4;
							break;
					}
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
			get { return ((PdfStream)array[1, StreamItemInfo]).Dictionary; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfColorSpace Alternate
		{
			get
			{
				PdfBasicObject alternateCS = Parameters[AlternateEntryInfo];
				return alternateCS == null ? null : PdfColorSpaces.FromNameOrArray(alternateCS);
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfColorSpace AlternateDevice
		{
			get
			{
				// Device fallback is chosen by channel count alone, and is null for counts other
				// than 1, 3 and 4.
				switch (ColorantCount)
				{
					case 1: return PdfDeviceGrayColorSpace.Instance;
					case 3: return PdfDeviceRGBColorSpace.Instance;
					case 4: return PdfDeviceCMYKColorSpace.Instance;
					default: return null;
				}
			}
		}

		#endregion

		#region Methods

		internal Byte[] GetData(Boolean preferCompressed, out Boolean isDataZlibCompressed)
		{
			PdfStream stream = Parameters.ParentStream;

			if (preferCompressed)
			{
				// Raw zlib bytes can be returned only when the last filter is Flate with no
				// predictor; otherwise the data is decoded.
				PdfFilter lastFilter = stream.Filters.GetLast(out Int32 filterCount);

				if (lastFilter != null &&
				    lastFilter.FilterType == PdfFilterType.FlateDecode &&
				    ((PdfFlateDecodeFilter)lastFilter).Predictor == 1)
				{
					// Temporarily treats every filter as decoded so that reading the encoded state
					// gives the Flate bytes; the finally block restores the count even if reading
					// throws.
					stream.DecodedFilterCount = filterCount;

					try
					{
						isDataZlibCompressed = true;
						using (System.IO.Stream stdStream = stream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Encoded, PdfStreamDataOptions.Default))
							return stdStream.ToArray();
					}
					finally
					{
						stream.DecodedFilterCount = null;
					}
				}
			}

			isDataZlibCompressed = false;
			using (System.IO.Stream stdStream = stream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
				return stdStream.ToArray();
		}

		internal override Boolean TryConvertToRgb(PdfColorValue value, out Double red, out Double green, out Double blue)
		{
			PdfColorSpace colorSpace = Alternate;

			// The declared alternate is tried first; if it is missing or fails, the device space
			// for the channel count is used.
			if (colorSpace != null && colorSpace.TryConvertToRgb(value, out red, out green, out blue))
				return true;

			colorSpace = AlternateDevice;

			if (colorSpace != null)
				return colorSpace.TryConvertToRgb(value, out red, out green, out blue);

			red = green = blue = Double.NaN;
			return false;
		}

		internal override String GetColorantName(Int32 colorantIndex)
		{
			return "ICC Based Colorant " + (colorantIndex + 1);
		}

		private protected override void SetFillColorValue(IPdfContentContext context, PdfColorValue value)
		{
			context.SetFillColor(value, (PdfPattern)null);
		}

		private protected override void SetLineColorValue(IPdfContentContext context, PdfColorValue value)
		{
			context.SetLineColor(value, (PdfPattern)null);
		}

		#endregion

		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfArray array;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfColorValue initialValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static PdfStreamMemoryDataSource cmyk;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfArrayItemInfo StreamItemInfo = new PdfArrayItemInfo(PdfValueTypes.Stream, PdfVersion.PDF_1_3, PdfValueOptions.Required);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo NEntryInfo = new PdfDictionaryEntryInfo("N", PdfValueTypes.Number, PdfVersion.PDF_1_3, PdfVersion.PDF_1_0, PdfValueOptions.Required);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo AlternateEntryInfo = new PdfDictionaryEntryInfo("Alternate", PdfValueTypes.Array | PdfValueTypes.Name, PdfVersion.PDF_1_3, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo RangeEntryInfo = new PdfDictionaryEntryInfo("Range", PdfValueTypes.Array, PdfVersion.PDF_1_3, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		#endregion
	}
}
