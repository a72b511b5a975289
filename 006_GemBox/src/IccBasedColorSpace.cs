/*
 * Models an ICCBased color space backed by a two-element PDF array whose second item refers to the
 * profile stream. The constructor tags that array with the instance. Static factories build the
 * profile stream either from caller bytes, raw or already Flate-encoded, or from a default CMYK
 * profile whose encoded buffer is cached in a static field after the first build. Conversion to
 * RGB tries the alternate space named in the stream dictionary, then a device Gray, RGB or CMYK
 * space chosen by component count. ReadProfileBytes can return still-encoded bytes that feed
 * Create with encoded set to true.
 */
using System;
using System.Collections.Generic;
using System.Threading;

internal sealed class IccBasedColorSpace : ColorSpace3
{
	/// <summary>
	/// Holds the Flate-encoded default CMYK profile shared by all instances; stays null until the
	/// first CreateDefault call fills it.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static BinaryBuffer defaultProfileBuffer;


    #region Static members

	/// <summary>
	/// Used when reading item 1 of the color space array, which must be a stream.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly RequirementWrapper StreamRequirement = new RequirementWrapper(PdfObjectType2.Stream, 157, PdfRequirement.Required, default);
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor ComponentCountKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222337), PdfObjectType2.Number, 157, PdfVersion.PDF_1_0, PdfRequirement.Required, default);
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor AlternateKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864696829), PdfObjectType2.Name | PdfObjectType2.Array, 158, PdfVersion.PDF_1_0, PdfRequirement.Optional, default);
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor RangeKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864696717), PdfObjectType2.Array, 158, PdfVersion.PDF_1_0, PdfRequirement.Optional, default);

    #endregion


    #region Instance fields

	/// <summary>
	/// Caches the color built lazily by ResolveInitialColor.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ColorComponents initialColor;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly PdfArray colorSpaceArray;

    #endregion


    #region Instance constructors

	/// <summary>
	/// Tagging the array with this instance lets code that holds only the array find its color
	/// space.
	/// </summary>
	internal IccBasedColorSpace(PdfArray iccSource)
	{
		colorSpaceArray = iccSource;
		iccSource.Tag = this;
	}

    #endregion


    #region Instance properties and indexers

	public override ColorSpaceKind GetKind()
	{
		return ColorSpaceKind.ICCBased;
	}


	/// <summary>
	/// Each component's initial value is 0.0 passed through ClampComponent with that component's
	/// kind. When every result is 0.0, the shared zero constants are reused; for example, three
	/// zeros give ColorSpaces.ZeroRgb. For counts other than 1, 3 and 4 the cache stays null, so
	/// null is returned and the work repeats on every call.
	/// </summary>
	internal override ColorComponents ResolveInitialColor()
	{
		if (initialColor == null)
		{
			var clrData = GetComponentKinds();

			switch (GetComponentCount())
			{
				case 1:
				{
					double grayLevel = ClampComponent(0.0, clrData[0]);
					initialColor = grayLevel == 0.0 ? (ColorComponents) ColorSpaces.ZeroGray : new UnitNumber(grayLevel);
				}
				break;

				case 3:
				{
					double redLevel = ClampComponent(0.0, clrData[0]);
					double greenLevel = ClampComponent(0.0, clrData[1]);
					double blueLevel = ClampComponent(0.0, clrData[2]);
					initialColor = redLevel != 0.0 || greenLevel != 0.0 || blueLevel != 0.0 ? (ColorComponents) new RgbComponents(redLevel, greenLevel, blueLevel) : ColorSpaces.ZeroRgb;
				}
				break;

				case 4:
				{
					double cyanLevel = ClampComponent(0.0, clrData[0]);
					double magentaLevel = ClampComponent(0.0, clrData[1]);
					double yellowLevel = ClampComponent(0.0, clrData[2]);
					double blackLevel = ClampComponent(0.0, clrData[3]);
					initialColor = cyanLevel != 0.0 || magentaLevel != 0.0 || yellowLevel != 0.0 || blackLevel != 0.0 ? (ColorComponents) new CmykComponents(cyanLevel, magentaLevel, yellowLevel, blackLevel) : ColorSpaces.ZeroCmyk;
				}
				break;
			}
		}

		return initialColor;
	}


	internal override Operand GetColorSpaceArray()
	{
		return colorSpaceArray;
	}


	internal override DataSource2 Source
	{
		get
		{
			return colorSpaceArray;
		}
	}


	/// <summary>
	/// Item 1 of the array is taken as the profile stream, and its dictionary is returned.
	/// </summary>
	private PdfDictionary GetStreamDictionary()
	{
		return ((DecodeContext2) colorSpaceArray.GetItem(1, StreamRequirement)).GetDictionary();
	}


	/// <summary>
	/// Returns null when the stream dictionary has no Alternate entry.
	/// </summary>
	internal ColorSpace3 GetAlternateColorSpace()
	{
		var altICC = GetStreamDictionary().GetInheritableValue(AlternateKey);
		return altICC != null ? AlternateFactory.Create(altICC) : null;
	}


	internal ColorSpace3 GetDefaultColorSpace()
	{
		switch (GetComponentCount())
		{
			case 1:
				return DeviceGrayColorSpace.Instance;
			case 3:
				return DeviceRgbColorSpace.Instance;
			case 4:
				return DeviceCmykColorSpace.Instance;
			default:
				return null;
		}
	}

    #endregion


    #region Static methods

	internal static IccBasedColorSpace Create(int iccProfileN, byte[] iccProfileData, bool encoded)
	{
		return Create(CreateProfileStream(iccProfileN, iccProfileData, encoded));
	}


	internal static IccBasedColorSpace CreateDefault()
	{
		return Create(CreateDefaultProfileStream());
	}


	/// <summary>
	/// Builds the two-element array of the ICCBased name followed by a reference to the stream.
	/// </summary>
	private static IccBasedColorSpace Create(DecodeContext2 stream)
	{
		var values = PdfArray.Create(2);
		values.Add(EnumConverter.ToName(ColorSpaceKind.ICCBased));
		values.Add(stream.ToReference());

		return new IccBasedColorSpace(values);
	}


	/// <summary>
	/// With encoded true, the bytes are written as already Flate-encoded data. Otherwise they are
	/// written as decoded data and the Length entry is removed from the dictionary. In both cases N
	/// is set to iccProfileN.
	/// </summary>
	private static DecodeContext2 CreateProfileStream(int iccProfileN, byte[] iccProfileData, bool encoded)
	{
		var stream = DecodeContext2.Create();
		stream.GetFilters().Add(FilterName.FlateDecode);

		stream.GetDictionary().Add(ComponentCountKey.GetName(), CachedNumber.FromInt32(iccProfileN));

		if (encoded)
		{
			using (var data = stream.Open(FileAccessMode.Write, DataKind.Encoded, StreamOptions.Default))
				data.Write(iccProfileData, 0, iccProfileData.Length);
		}
		else
		{
			using (var data = stream.Open(FileAccessMode.Write, DataKind.Decoded, StreamOptions.Default))
				data.Write(iccProfileData, 0, iccProfileData.Length);

			stream.GetDictionary().Remove(DecodeContext2.LengthKey.GetName());
		}

		return stream;
	}


	/// <summary>
	/// The first call writes the CMYK profile as decoded data through Flate and caches the
	/// resulting buffer. Later calls attach that cached buffer directly as the encoded data and set
	/// only the encoded length. Concurrent first calls can each build a buffer;
	/// Interlocked.Exchange makes the store atomic, and whichever store lands last is kept.
	/// </summary>
	private static DecodeContext2 CreateDefaultProfileStream()
	{
		var stream = DecodeContext2.Create();

		if (defaultProfileBuffer == null)
		{
			stream.GetFilters().Add(FilterName.FlateDecode);

			using (var data = stream.Open(FileAccessMode.Write, DataKind.Decoded, StreamOptions.Default))
			{
				var bytes = IccProfileData.GetCmykProfile();
				data.Write(bytes, 0, bytes.Length);
			}

			Interlocked.Exchange(ref defaultProfileBuffer, (BinaryBuffer) stream.Map.Data);
			stream.SetDecodedLength(default);
		}
		else
		{
			var filterMaps = EnumConverter.ToName(FilterName.FlateDecode);
			stream.SetFilter(filterMaps);
			stream.Map = new OffsetMap(filterMaps, null) { Data = defaultProfileBuffer };
			stream.SetEncodedLength(defaultProfileBuffer.GetSegment().GetLength());
		}

		// N is always 4 here because the default profile is the CMYK one.
		stream.GetDictionary().Add(ComponentCountKey.GetName(), CachedNumber.FromInt32(4));
		return stream;
	}

    #endregion


    #region Instance methods

	/// <summary>
	/// When tryToReuse is set and the last filter is FlateDecode with GetColors() equal to 1,
	/// FilterIndex is pointed at that filter to read the encoded bytes. The finally block restores
	/// FilterIndex even if reading throws. In every other case the decoded bytes are returned and
	/// encoded is false.
	/// </summary>
	internal byte[] ReadProfileBytes(bool tryToReuse, out bool encoded)
	{
		var icc = GetStreamDictionary().GetRawStream();
		if (tryToReuse)
		{
			var icc_fc = icc.GetFilters().GetLast(out int filterIndex);
			if (icc_fc != null && icc_fc.FilterType == FilterName.FlateDecode && ((PredictorFilter) icc_fc).GetColors() == 1)
			{
				icc.FilterIndex = filterIndex;

				try
				{
					encoded = true;
					using (var stream = icc.Open(FileAccessMode.Read, DataKind.Encoded, StreamOptions.Default))
						return StreamExtensions3.ToByteArray(stream);
				}
				finally
				{
					icc.FilterIndex = default;
				}
			}
		}

		encoded = false;
		using (var stream = icc.Open(FileAccessMode.Read, DataKind.Decoded, StreamOptions.Default))
			return StreamExtensions3.ToByteArray(stream);
	}


	/// <summary>
	/// If an alternate space exists but cannot convert, control still falls through to the device
	/// space; the outputs are NaN only when neither applies.
	/// </summary>
	internal override bool TryConvertToRgb(ColorComponents fillColor, out double redRatio, out double greenRatio, out double blueRatio)
	{
		// The alternate color space takes precedence.
		var icc = GetAlternateColorSpace();

		if (icc != null && icc.TryConvertToRgb(fillColor, out redRatio, out greenRatio, out blueRatio))
			return true;

		// Fall back to the device color space.
		icc = GetDefaultColorSpace();

		if (icc != null)
			return icc.TryConvertToRgb(fillColor, out redRatio, out greenRatio, out blueRatio);

		redRatio = greenRatio = blueRatio = double.NaN;
		return false;
	}


	/// <summary>
	/// Component numbers are zero-based but shown one-based, so number 0 gives the prefix followed
	/// by "1".
	/// </summary>
	internal override string GetComponentName(int number)
	{
		return ResourceStrings.GetString(-1864696729) + (number + 1);
	}


	private protected override void WriteFillColor(ColorPainter context, ColorComponents colorValue)
	{
		context.SetFillColor((IList<double>) colorValue, null);
	}


	private protected override void WriteStrokeColor(ColorPainter context, ColorComponents colorValue)
	{
		context.SetStrokeColor((IList<double>) colorValue, null);
	}


	/// <summary>
	/// Both parts must hold: Skia must be available and the decoded profile must be parsable.
	/// </summary>
	internal bool IsSupported()
	{
		return SkiaSupport.IsAvailable() && IsProfileReadable();
	}


	/// <summary>
	/// Any failure while opening, reading or parsing the profile yields false instead of an
	/// exception.
	/// </summary>
	private bool IsProfileReadable()
	{
		try
		{
			byte[] iccProfile;
			using (var stream = GetStreamDictionary().StreamValue.Open(FileAccessMode.Read, DataKind.Decoded, StreamOptions.Default))
				iccProfile = StreamExtensions3.ToByteArray(stream);

			return SkiaSharp.SKColorSpaceIccProfile.Create(iccProfile) != null;
		}
		catch
		{
			return false;
		}
	}

    #endregion
}
