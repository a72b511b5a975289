/*
 * Writes a JPEG stream marker by marker, from either a typed image or ready-made component rows.
 * Both Encode overloads store the target in output, which every write helper uses along with the
 * shared buffer, so one instance cannot encode two images at once. The order is fixed: start of
 * image, JFIF header unless RGB, profiles, Adobe marker for RGB (and CMYK in the row overload),
 * quantization tables, frame header, Huffman tables, scan header, scan data, end of image. A
 * resolved colorType stays in its field, so later calls reuse it.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

internal sealed class JpegEncoder : ImageEncoderBase
{
	/// <summary>
	/// When set, quality overrides both qualities read from the image metadata.
	/// </summary>
	private readonly int? quality;

	private JpegColorType? colorType;

	private Stream output;

	/// <summary>
	/// Scratch space for segments: the largest single write is 18 bytes, for the JFIF header or a
	/// four-component frame header.
	/// </summary>
	private readonly byte[] buffer = new byte[20];

	public JpegEncoder(INullableIntHolder options)
	{
		quality = options.ReadNumber();
		// Only types accepted by IsSupportedColorType are kept, so CMYK from the options is
		// ignored.
		if (IsSupportedColorType(options.ReadLinkedRecord()))
		{
			colorType = options.ReadLinkedRecord();
		}
	}

	public void Encode<TPixel>(Image<TPixel> image, Stream stream, CancellationToken cancellationToken) where TPixel : unmanaged, IPixel<TPixel>
	{
		Guard.NotNull(image, ResourceStrings.GetString(-1865274991));
		Guard.NotNull(stream, ResourceStrings.GetString(-1865257817));
		// The frame header stores width and height in 16 bits, so a dimension of 65535 or more is
		// rejected before anything is written.
		if (image.GetWidth() >= 65535 || image.GetHeight() >= 65535)
		{
			FaultHandler.ThrowImageTooLarge(image.GetWidth(), image.GetHeight());
		}
		cancellationToken.ThrowIfCancellationRequested();
		output = stream;
		ImageEncoderContext context = image.GetContext();
		JpegFrame frame = ColorProfileReader.GetJpegMetadata(context);
		if (!colorType.HasValue)
		{
			colorType = GetDefaultColorType(image);
		}
		// An unset colorType counts as three components here, and InitQuantTables then chooses
		// 4:4:4 or 4:2:0. Only Luminance gives one component.
		int componentCount = (colorType == JpegColorType.Luminance) ? 1 : 3;
		ReadOnlySpan<byte> componentIds = GetComponentIds();
		// This must precede the frame and scan headers, because it may set the colorType they
		// read.
		InitQuantTables(componentCount, frame, out QuantTable luminanceTable, out QuantTable chrominanceTable);
		WriteStartOfImage();
		if (colorType != JpegColorType.Rgb)
		{
			WriteJfifHeader(context);
		}
		WriteProfiles(context);
		if (colorType == JpegColorType.Rgb)
		{
			WriteAdobeMarker();
		}
		WriteQuantTables(ref luminanceTable, ref chrominanceTable);
		WriteStartOfFrame(image.GetWidth(), image.GetHeight(), componentCount, componentIds);
		WriteHuffmanTables(componentCount);
		WriteStartOfScan(componentCount, componentIds);
		if (colorType.HasValue)
		{
			switch (colorType.Value)
			{
			case JpegColorType.YCbCrRatio444:
				new JpegScanEncoder(3, stream).EncodeYCbCr444(image, ref luminanceTable, ref chrominanceTable, cancellationToken);
				break;
			case JpegColorType.YCbCrRatio420:
				new JpegScanEncoder(6, stream).EncodeYCbCr420(image, ref luminanceTable, ref chrominanceTable, cancellationToken);
				break;
			case JpegColorType.Luminance:
				new JpegScanEncoder(1, stream).EncodeLuminance(image, ref luminanceTable, cancellationToken);
				break;
			case JpegColorType.Rgb:
				new JpegScanEncoder(3, stream).EncodeRgb(image, ref luminanceTable, cancellationToken);
				break;
			}
		}
		WriteEndOfImage();
		stream.Flush();
	}

	public void Encode(IEnumerable<byte[][]> rows, int width, int height, ImageEncoderContext context, Stream stream, CancellationToken cancellationToken)
	{
		cancellationToken.ThrowIfCancellationRequested();
		output = stream;
		JpegFrame frame = ColorProfileReader.GetJpegMetadata(context);
		// Unlike the constructor, this path also accepts CMYK taken from the image metadata.
		if (!colorType.HasValue && (IsSupportedColorType(frame.GetColorType()) || frame.GetColorType() == JpegColorType.Cmyk))
		{
			colorType = frame.GetColorType();
		}
		// Only RGB (3) and CMYK (4) get several components; every other type, including none,
		// encodes one.
		int componentCount = (colorType == JpegColorType.Rgb) ? 3 : ((colorType == JpegColorType.Cmyk) ? 4 : 1);
		ReadOnlySpan<byte> componentIds = GetComponentIds();
		InitQuantTables(componentCount, frame, out QuantTable luminanceTable, out QuantTable chrominanceTable);
		WriteStartOfImage();
		if (colorType != JpegColorType.Rgb)
		{
			WriteJfifHeader(context);
		}
		WriteProfiles(context);
		if (colorType == JpegColorType.Rgb || colorType == JpegColorType.Cmyk)
		{
			WriteAdobeMarker();
		}
		WriteQuantTables(ref luminanceTable, ref chrominanceTable);
		WriteStartOfFrame(width, height, componentCount, componentIds);
		WriteHuffmanTables(componentCount);
		WriteStartOfScan(componentCount, componentIds);
		// The scan encoder receives only the luminance table on this path.
		new JpegScanEncoder(componentCount, stream).EncodeComponents(rows, componentCount, ref luminanceTable, cancellationToken);
		WriteEndOfImage();
		stream.Flush();
	}

	/// <summary>
	/// Prefers a supported type from the image metadata, then Luminance for four specific pixel
	/// types. Otherwise it returns null, leaving the choice to InitQuantTables.
	/// </summary>
	private static JpegColorType? GetDefaultColorType<TPixel>(Image<TPixel> image) where TPixel : unmanaged, IPixel<TPixel>
	{
		JpegColorType? result = null;
		JpegFrame frame = ColorProfileReader.GetJpegMetadata(image.GetContext());
		if (IsSupportedColorType(frame.GetColorType()))
		{
			return frame.GetColorType();
		}
		if (typeof(TPixel) == typeof(NormalizedVector4SourceF) || typeof(TPixel) == typeof(NormalizedVector4SourceG) || typeof(TPixel) == typeof(NormalizedVector4SourceH) || typeof(TPixel) == typeof(NormalizedVector4SourceI))
		{
			result = JpegColorType.Luminance;
		}
		return result;
	}

	/// <summary>
	/// Accepts the two YCbCr ratios, Luminance and RGB, and rejects CMYK and null.
	/// </summary>
	private static bool IsSupportedColorType(JpegColorType? value)
	{
		if (!(value == JpegColorType.YCbCrRatio444) && !(value == JpegColorType.YCbCrRatio420) && !(value == JpegColorType.Luminance))
		{
			return value == JpegColorType.Rgb;
		}
		return true;
	}

	/// <summary>
	/// RGB and CMYK carry their own identifier bytes, while unset and other types use 1, 2, 3.
	/// </summary>
	private ReadOnlySpan<byte> GetComponentIds()
	{
		if (!colorType.HasValue)
		{
			return (ReadOnlySpan<byte>)new byte[3] { 1, 2, 3 };
		}
		return colorType switch
		{
			JpegColorType.Rgb => (ReadOnlySpan<byte>)new byte[3] { 82, 71, 66 }, 
			JpegColorType.Cmyk => (ReadOnlySpan<byte>)new byte[4] { 67, 77, 89, 75 }, 
			_ => (ReadOnlySpan<byte>)new byte[3] { 1, 2, 3 }, 
		};
	}

	/// <summary>
	/// Writes the table id, then 64 entries reordered through ZigZagOrder and each truncated to a
	/// byte, advancing offset by 65.
	/// </summary>
	private static void WriteQuantTable(byte[] destination, ref int offset, ColorComponent component, ref QuantTable table)
	{
		destination[offset++] = (byte)component;
		for (int i = 0; i < 64; i++)
		{
			destination[offset++] = (byte)table[(int)ZigZagOrder.GetIndices()[i]];
		}
	}

	private void WriteStartOfImage()
	{
		buffer[0] = byte.MaxValue;
		buffer[1] = 216;
		output.Write(buffer, 0, 2);
	}

	/// <summary>
	/// A segment length of 16 plus the 2 marker bytes gives the 18 bytes written. Pixels-per-meter
	/// densities go through MeterToInch with unit byte 1, and other units are written as their enum
	/// value with densities rounded.
	/// </summary>
	private void WriteJfifHeader(ImageEncoderContext context)
	{
		buffer[0] = byte.MaxValue;
		buffer[1] = 224;
		buffer[2] = 0;
		buffer[3] = 16;
		buffer[4] = 74;
		buffer[5] = 70;
		buffer[6] = 73;
		buffer[7] = 70;
		buffer[8] = 0;
		buffer[9] = 1;
		buffer[10] = 1;
		Span<byte> span = MemoryExtensions.AsSpan<byte>(buffer, 12, 2);
		Span<byte> span2 = MemoryExtensions.AsSpan<byte>(buffer, 14, 2);
		if (context.GetUnits() == ResolutionUnit.PixelsPerMeter)
		{
			buffer[11] = 1;
			BinaryPrimitives.WriteInt16BigEndian(span, (short)Math.Round(UnitConverter.MeterToInch(context.GetHorizontalDpi())));
			BinaryPrimitives.WriteInt16BigEndian(span2, (short)Math.Round(UnitConverter.MeterToInch(context.GetVerticalDpi())));
		}
		else
		{
			buffer[11] = (byte)context.GetUnits();
			BinaryPrimitives.WriteInt16BigEndian(span, (short)Math.Round(context.GetHorizontalDpi()));
			BinaryPrimitives.WriteInt16BigEndian(span2, (short)Math.Round(context.GetVerticalDpi()));
		}
		buffer[16] = 0;
		buffer[17] = 0;
		output.Write(buffer, 0, 18);
	}

	/// <summary>
	/// Length is 2 plus, for each table, 1 header byte, 16 count bytes and its values. One
	/// component writes only the first two default specs, each preceded by its byte from headers.
	/// </summary>
	private void WriteHuffmanTables(int componentCount)
	{
		ReadOnlySpan<byte> headers = (ReadOnlySpan<byte>)new byte[4] { 0, 16, 1, 17 };
		int length = 2;
		HuffmanSpec[] specs = HuffmanSpec.Defaults;
		if (componentCount == 1)
		{
			specs = new HuffmanSpec[2] { HuffmanSpec.Defaults[0], HuffmanSpec.Defaults[1] };
		}
		for (int i = 0; i < specs.Length; i++)
		{
			ref HuffmanSpec spec = ref specs[i];
			length += 17 + spec.Values.Length;
		}
		WriteMarkerHeader(196, length);
		for (int i = 0; i < specs.Length; i++)
		{
			output.WriteByte(headers[i]);
			StreamExtensions2.WriteBytes(output, specs[i].Counts);
			StreamExtensions2.WriteBytes(output, specs[i].Values);
		}
	}

	/// <summary>
	/// Both tables are always written, 2 × (1 + 64) = 130 bytes, plus 2 for the length field gives
	/// 132. With one component the chrominance table is the default value.
	/// </summary>
	private void WriteQuantTables(ref QuantTable luminanceTable, ref QuantTable chrominanceTable)
	{
		WriteMarkerHeader(219, 132);
		int num = 130;
		byte[] array = new byte[num];
		int offset = 0;
		WriteQuantTable(array, ref offset, ColorComponent.Luminance, ref luminanceTable);
		WriteQuantTable(array, ref offset, ColorComponent.Chrominance, ref chrominanceTable);
		output.Write(array, 0, num);
	}

	/// <summary>
	/// A length of 14 covers the 2-byte length field and the 12 bytes written from buffer.
	/// </summary>
	private void WriteAdobeMarker()
	{
		WriteMarkerHeader(238, 14);
		buffer[0] = 65;
		buffer[1] = 100;
		buffer[2] = 111;
		buffer[3] = 98;
		buffer[4] = 101;
		BinaryPrimitives.WriteInt16BigEndian(MemoryExtensions.AsSpan<byte>(buffer, 5, 2), (short)100);
		BinaryPrimitives.WriteInt16BigEndian(MemoryExtensions.AsSpan<byte>(buffer, 7, 2), (short)0);
		BinaryPrimitives.WriteInt16BigEndian(MemoryExtensions.AsSpan<byte>(buffer, 9, 2), (short)0);
		buffer[11] = 0;
		StreamExtensions2.WriteBytes(output, MemoryExtensions.AsSpan<byte>(buffer, 0, 12));
	}

	/// <summary>
	/// The first segment holds the header plus data up to 65533 bytes in total, so its length,
	/// which counts its own two bytes, stays within 65535. Later segments start at offset 65527 in
	/// steps of 65527 and repeat the header.
	/// </summary>
	private void WriteExifProfile(EncodingOptions profile)
	{
		if (profile == null || profile.GetValues().Count == 0)
		{
			return;
		}
		byte[] array = profile.GetBytes();
		if (array.Length == 0)
		{
			return;
		}
		int headerLength = HeaderReader.GetApp1Header().Length;
		int remaining = headerLength + array.Length;
		int bytesToWrite = ((remaining > 65533) ? 65533 : remaining);
		int segmentLength = bytesToWrite + 2;
		WriteApp1Header(segmentLength);
		StreamExtensions2.WriteBytes(output, HeaderReader.GetApp1Header());
		output.Write(array, 0, bytesToWrite - headerLength);
		remaining -= bytesToWrite;
		for (int i = 65527; i < array.Length; i += 65527)
		{
			bytesToWrite = ((remaining > 65527) ? 65527 : remaining);
			segmentLength = bytesToWrite + 2 + headerLength;
			WriteApp1Header(segmentLength);
			StreamExtensions2.WriteBytes(output, HeaderReader.GetApp1Header());
			output.Write(array, i, bytesToWrite);
			remaining -= bytesToWrite;
		}
	}

	/// <summary>
	/// The data must fit in one segment, so more than 65533 bytes throws. The length adds the
	/// length field, header, signature, resource id, two zero bytes and a 4-byte big-endian data
	/// size.
	/// </summary>
	private void WriteIptcProfile(CustomPropertyStore profile)
	{
		if (profile == null || !Enumerable.Any<EncodedString>(profile.GetEntries()))
		{
			return;
		}
		profile.Serialize();
		byte[] array = profile.GetRawData();
		if (array.Length == 0)
		{
			return;
		}
		if (array.Length > 65533)
		{
			throw new ImageFormatException($"{ResourceStrings.GetString(-1865276952)}{65533}{ResourceStrings.GetString(-1865248166)}");
		}
		int num = 2 + HeaderReader.GetApp13Header().Length + HeaderReader.GetApp13Signature().Length + HeaderReader.GetApp13ResourceId().Length + 2 + 4 + array.Length;
		WriteAppHeader(num, 237);
		StreamExtensions2.WriteBytes(output, HeaderReader.GetApp13Header());
		StreamExtensions2.WriteBytes(output, HeaderReader.GetApp13Signature());
		StreamExtensions2.WriteBytes(output, HeaderReader.GetApp13ResourceId());
		output.WriteByte(0);
		output.WriteByte(0);
		BinaryPrimitives.WriteInt32BigEndian((Span<byte>)buffer, array.Length);
		output.Write(buffer, 0, 4);
		output.Write(array, 0, array.Length);
	}

	/// <summary>
	/// Splits the data into chunks of at most 65504 bytes, each with the header repeated, so 70000
	/// bytes become 65504 and 4496.
	/// </summary>
	private void WriteXmpProfile(XmpData profile)
	{
		if (profile == null)
		{
			return;
		}
		byte[] array = profile.GetData();
		if (array == null || array.Length == 0)
		{
			return;
		}
		int num = array.Length;
		int i = 0;
		while (num > 0)
		{
			int num2 = num;
			if (num2 > 65504)
			{
				num2 = 65504;
			}
			num -= num2;
			int num3 = 2 + HeaderReader.GetXmpHeader().Length + num2;
			WriteApp1Header(num3);
			StreamExtensions2.WriteBytes(output, HeaderReader.GetXmpHeader());
			output.Write(array, i, num2);
			i += num2;
		}
	}

	private void WriteApp1Header(int length)
	{
		WriteAppHeader(length, 225);
	}

	/// <summary>
	/// Length goes out big-endian in two bytes, so only its low 16 bits are kept.
	/// </summary>
	private void WriteAppHeader(int length, byte marker)
	{
		buffer[0] = byte.MaxValue;
		buffer[1] = marker;
		buffer[2] = (byte)(length >> 8);
		buffer[3] = (byte)length;
		output.Write(buffer, 0, 4);
	}

	/// <summary>
	/// Splits the profile into chunks of at most 65519 bytes, and each length is the chunk plus 16
	/// for the length, 12 identifier bytes, a 1-based sequence number and the count. For 100000
	/// bytes, 100000 / 65519 rounds up to a count of 2, giving chunks 65519 and 34481.
	/// </summary>
	private void WriteIccProfile(Icc profile)
	{
		if (profile == null)
		{
			return;
		}
		byte[] array = profile.ToByteArray();
		if (array == null)
		{
			return;
		}
		int num = array.Length;
		if (num == 0)
		{
			return;
		}
		int num2 = num / 65519;
		if (num2 * 65519 != num)
		{
			num2++;
		}
		int num3 = 1;
		int num4 = 0;
		while (num > 0)
		{
			int num5 = num;
			if (num5 > 65519)
			{
				num5 = 65519;
			}
			num -= num5;
			buffer[0] = byte.MaxValue;
			buffer[1] = 226;
			int num6 = num5 + 16;
			buffer[2] = (byte)(num6 >> 8);
			buffer[3] = (byte)num6;
			output.Write(buffer, 0, 4);
			buffer[0] = 73;
			buffer[1] = 67;
			buffer[2] = 67;
			buffer[3] = 95;
			buffer[4] = 80;
			buffer[5] = 82;
			buffer[6] = 79;
			buffer[7] = 70;
			buffer[8] = 73;
			buffer[9] = 76;
			buffer[10] = 69;
			buffer[11] = 0;
			buffer[12] = (byte)num3;
			buffer[13] = (byte)num2;
			output.Write(buffer, 0, 14);
			output.Write(array, num4, num5);
			num3++;
			num4 += num5;
		}
	}

	/// <summary>
	/// Nothing is written without a context. ApplyPdfOptions runs first, then EXIF, XMP, ICC and
	/// IPTC segments are written from GetPdfOptions, GetSvgOptions, GetTiffOptions and
	/// GetPngOptions, in that order.
	/// </summary>
	private void WriteProfiles(ImageEncoderContext context)
	{
		if (context != null)
		{
			context.ApplyPdfOptions();
			WriteExifProfile(context.GetPdfOptions());
			WriteXmpProfile(context.GetSvgOptions());
			WriteIccProfile(context.GetTiffOptions());
			WriteIptcProfile(context.GetPngOptions());
		}
	}

	/// <summary>
	/// The default sampling bytes apply to YCbCrRatio420 and to an unset type. The second table
	/// holds each component's quantization-table selector, which is zero everywhere for RGB and
	/// CMYK.
	/// </summary>
	private void WriteStartOfFrame(int width, int height, int componentCount, ReadOnlySpan<byte> componentIds)
	{
		ReadOnlySpan<byte> readOnlySpan = (ReadOnlySpan<byte>)new byte[3] { 34, 17, 17 };
		ReadOnlySpan<byte> readOnlySpan2 = (ReadOnlySpan<byte>)new byte[3] { 0, 1, 1 };
		if (colorType == JpegColorType.Luminance)
		{
			readOnlySpan = (ReadOnlySpan<byte>)new byte[3] { 17, 0, 0 };
		}
		else if (colorType.HasValue)
		{
			switch (colorType.Value)
			{
			case JpegColorType.YCbCrRatio444:
			case JpegColorType.Rgb:
				readOnlySpan = (ReadOnlySpan<byte>)new byte[3] { 17, 17, 17 };
				if (colorType == JpegColorType.Rgb)
				{
					readOnlySpan2 = (ReadOnlySpan<byte>)new byte[3] { 0, 0, 0 };
				}
				break;
			case JpegColorType.Cmyk:
				readOnlySpan = (ReadOnlySpan<byte>)new byte[4] { 17, 17, 17, 17 };
				readOnlySpan2 = (ReadOnlySpan<byte>)new byte[4] { 0, 0, 0, 0 };
				break;
			}
		}
		// Length is 8 plus 3 per component, and the buffer write is 3 × (count − 1) + 9 bytes, so
		// three components write 15 bytes behind a length of 17.
		int num = 8 + 3 * componentCount;
		WriteMarkerHeader(192, num);
		buffer[0] = 8;
		buffer[1] = (byte)(height >> 8);
		buffer[2] = (byte)height;
		buffer[3] = (byte)(width >> 8);
		buffer[4] = (byte)width;
		buffer[5] = (byte)componentCount;
		for (int i = 0; i < componentCount; i++)
		{
			int num2 = 3 * i;
			Span<byte> span = MemoryExtensions.AsSpan<byte>(buffer, num2 + 6, 3);
			span[2] = readOnlySpan2[i];
			span[1] = readOnlySpan[i];
			span[0] = componentIds[i];
		}
		output.Write(buffer, 0, 3 * (componentCount - 1) + 9);
	}

	/// <summary>
	/// Every selector byte is zero for RGB and CMYK, while other types use 0 for the first
	/// component and 17 for the rest. The three bytes after the components span coefficients 0 to
	/// 63, so three components give length 12 and 14 bytes written.
	/// </summary>
	private void WriteStartOfScan(int componentCount, ReadOnlySpan<byte> componentIds)
	{
		byte[] array;
		switch (colorType)
		{
		case JpegColorType.Rgb:
			array = new byte[3];
			break;
		case JpegColorType.Cmyk:
			array = new byte[4];
			break;
		default:
			array = new byte[3] { 0, 17, 17 };
			break;
		}
		ReadOnlySpan<byte> readOnlySpan = (ReadOnlySpan<byte>)array;
		buffer[0] = byte.MaxValue;
		buffer[1] = 218;
		int num = 6 + 2 * componentCount;
		buffer[2] = 0;
		buffer[3] = (byte)num;
		buffer[4] = (byte)componentCount;
		for (int i = 0; i < componentCount; i++)
		{
			int num2 = 2 * i;
			buffer[num2 + 5] = componentIds[i];
			buffer[num2 + 6] = readOnlySpan[i];
		}
		buffer[num - 1] = 0;
		buffer[num] = 63;
		buffer[num + 1] = 0;
		output.Write(buffer, 0, num + 2);
	}

	private void WriteEndOfImage()
	{
		buffer[0] = byte.MaxValue;
		buffer[1] = 217;
		output.Write(buffer, 0, 2);
	}

	private void WriteMarkerHeader(byte marker, int length)
	{
		buffer[0] = byte.MaxValue;
		buffer[1] = marker;
		buffer[2] = (byte)(length >> 8);
		buffer[3] = (byte)length;
		output.Write(buffer, 0, 4);
	}

	/// <summary>
	/// Each quality is clamped to 1..100, and one component stops before the chrominance table. If
	/// colorType is still unset, a chroma quality of 91 or more, such as 95, picks 4:4:4, while 75
	/// picks 4:2:0.
	/// </summary>
	private void InitQuantTables(int componentCount, JpegFrame frame, out QuantTable luminanceTable, out QuantTable chrominanceTable)
	{
		int luminanceQuality;
		int chrominanceQuality;
		if (quality.HasValue)
		{
			luminanceQuality = quality.Value;
			chrominanceQuality = quality.Value;
		}
		else
		{
			luminanceQuality = frame.GetLuminanceQuality();
			chrominanceQuality = frame.GetChrominanceQuality();
		}
		luminanceQuality = BitMath.Clamp(luminanceQuality, 1, 100);
		luminanceTable = QualityEstimator.GetLumaTable(luminanceQuality);
		chrominanceTable = default(QuantTable);
		if (componentCount <= 1)
		{
			return;
		}
		chrominanceQuality = BitMath.Clamp(chrominanceQuality, 1, 100);
		chrominanceTable = QualityEstimator.GetChromaTable(chrominanceQuality);
		if (!colorType.HasValue)
		{
			colorType = ((chrominanceQuality >= 91) ? JpegColorType.YCbCrRatio444 : JpegColorType.YCbCrRatio420);
		}
	}
}
