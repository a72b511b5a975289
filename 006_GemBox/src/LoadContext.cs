/*
 * Reads PNG chunks from a ByteReader and turns them into header data, transparency, gamma,
 * physical size, text, ICC, Exif and XMP metadata, and pixel data. ReadHeader must run first,
 * because every later step depends on its header and colorType. TryReadChunk reads length, type
 * and data, and takes back a chunk held in pendingChunk, which is where a non-data chunk found
 * while hunting for the next data chunk is parked. Image data is inflated by a ZlibReader that
 * asks for each following data chunk's length. The readers of length, type and CRC all share the
 * 4-byte buffer, so their calls must not overlap.
 */
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed partial class LoadContext : IRasterSource
{
	private readonly bool ignoreMetadata;
	/// <summary>
	/// When set, only header and transparency chunks have their data read. Every other chunk comes
	/// back with null data.
	/// </summary>
	private readonly bool headerOnly;
	private readonly MemoryPool memoryPool;
	private ByteReader reader;
	private HeaderData header;
	private int samplesPerPixel;
	private int bytesPerPixel;
	private int bytesPerScanline;
	private byte[] palette;
	private byte[] paletteAlpha;
	/// <summary>
	/// Holds the row being decoded. SwapScanlines exchanges it with previousScanline so the
	/// previous row stays available without copying.
	/// </summary>
	private IMemoryOwner<byte> currentScanline;
	private IMemoryOwner<byte> previousScanline;
	private int scale = PixelMath.Scales[0];
	/// <summary>
	/// Scratch space shared by every 4-byte read of length, type, CRC and skipped CRC.
	/// </summary>
	private readonly byte[] buffer = new byte[4];
	private int pass;
	private PngColorType colorType;
	/// <summary>
	/// Holds a non-data chunk found while looking for more image data, so the next TryReadChunk
	/// returns it instead of reading the stream.
	/// </summary>
	private PngChunk? pendingChunk;
	private readonly ExecutionSettings settings;

	public LoadContext(ExecutionSettings doc, ILoadSource options)
	{
		this.settings = doc ?? ExecutionSettings.Default();
		// This reads from settings, so it must come after the line above, which replaces a null
		// settings with the default.
		this.memoryPool = GetOptions2().GetPolicy();
		this.ignoreMetadata = options.IsSupported();
	}

	internal LoadContext(ExecutionSettings doc, bool compatibility)
	{
		this.settings = doc ?? ExecutionSettings.Default();
		this.memoryPool = GetOptions2().GetPolicy();
		this.headerOnly = compatibility;
		// This constructor always skips text, ICC, Exif and XMP metadata, whatever compatibility
		// is.
		this.ignoreMetadata = true;
	}

	public ExecutionSettings GetOptions2()
	{
		return settings;
	}

	public Size2 GetOptions()
	{
		// This is meaningful only after ReadHeader has stored the header.
		return new Size2(header.GetWidth(), header.GetHeight());
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static byte ReadByteSample(ReadOnlySpan<byte> data, int startIndex)
	{
		// The cast keeps only the low 8 bits, which is the second byte of the big-endian pair. For
		// example, bytes 0x00 and 0x7F give 0x7F.
		return unchecked((byte)(((data[startIndex] & 0b1111_1111) << 16) | (data[startIndex + 1] & 0b1111_1111)));
	}

	private void ReadPhysicalDimensions(ImageEncoderContext dpi, ReadOnlySpan<byte> data)
	{
		var pHYs = PhysicalData.Parse(data);

		bool isUnitUnknown = pHYs.GetUnitSpecifier() == 0;
		// A unit of 0 means the two values are only a ratio. Any other unit is treated as pixels
		// per meter, and the values are passed on unchanged.
		dpi.SetUnits(isUnitUnknown ? ResolutionUnit.AspectRatio : ResolutionUnit.PixelsPerMeter);

		dpi.SetHorizontalDpi(pHYs.GetPixelsPerUnitX());
		dpi.SetVerticalDpi(pHYs.GetPixelsPerUnitY());
	}

	private void ReadGamma(Config gamma, ReadOnlySpan<byte> data)
	{
		if (data.Length < sizeof(uint))
			return;

		// The chunk stores gamma times 100000, so 45455 becomes 0.45455. Shorter data is ignored.
		gamma.SetGamma((float)BinaryPrimitives.ReadUInt32BigEndian(data) * 0.00001f);
	}

	private int GetBitsPerPixel()
	{
		switch (colorType)
		{
			case PngColorType.Grayscale:
			case PngColorType.Palette:
				return header.GetBitDepth();
			case PngColorType.GrayscaleWithAlpha:
				// For example, 8-bit grayscale with alpha gives 16 bits, and 16-bit RGB gives 48.
				return header.GetBitDepth() * 2;
			case PngColorType.Rgb:
				return header.GetBitDepth() * 3;
			case PngColorType.RgbWithAlpha:
				return header.GetBitDepth() * 4;
			default:
				DebugHelper.AssertUnreachable();
				return -1;
		}
	}

	private int GetBytesPerPixel()
	{
		switch (colorType)
		{
			//Grayscale.
			case PngColorType.Grayscale:
				// Depths below 8 still take a whole byte per pixel here. Only depth 16 doubles the
				// count.
				return header.GetBitDepth() != 16 ? 1 : 2;
			case PngColorType.GrayscaleWithAlpha:
				return header.GetBitDepth() != 16 ? 2 : 4;

			//Palette.
			case PngColorType.Palette:
				return 1;

			//Rgb.
			case PngColorType.Rgb:
				return header.GetBitDepth() != 16 ? 3 : 6;

			//Rgba.
			case PngColorType.RgbWithAlpha:
			default:
				return header.GetBitDepth() != 16 ? 4 : 8;
		}
	}

	private int GetScanlineLength(int width)
	{
		// http://www.libpng.org/pub/png/spec/1.2/PNG-Structure.html
		// The bits in a byte are filled from the most significant bit (MSB) to the least significant bit (LSB);

		int bitDepth = header.GetBitDepth() == 16 ? 16 : 8;
		// Width times bit depth times samples gives the bits in a row. This is rounded up to a
		// multiple of 8, or of 16 at depth 16, and then divided by that. For example, width 10 at
		// 1 bit with 1 sample gives 10 bits, rounded up to 16, so the result is 2.
		int bitsPerPixel = width * header.GetBitDepth();
		int bitsPerRowPerPass = bitsPerPixel * samplesPerPixel;

		int remainder = bitsPerRowPerPass % bitDepth;
		bool isByteAdditionalValue = remainder != 0;
		if (isByteAdditionalValue)
			bitsPerRowPerPass = bitsPerRowPerPass + bitDepth - remainder;

		return bitsPerRowPerPass / bitDepth;
	}

	private void ReadImageData<TPixel>(PngChunk idat, Chunk<TPixel> bitmap, Config imageBetweenFlipper)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		// The callback runs when the current data chunk is used up. It first reads 4 bytes to pass
		// that chunk's CRC. It then returns the next data chunk's length and leaves the reader at
		// its data. Returning 0 ends the image data, either because a non-data chunk was parked in
		// pendingChunk or because one was already waiting there.
		using (var stream = new ZlibReader(reader, () =>
		{
			if (pendingChunk != null)
				return 0;

			this.reader.Read(buffer, 0, 4);

			if (TryReadChunk(out var chunk))
			{
				if (chunk.GetChunkType() == ChunkType2.Data)
				{
					// Only the length and the reader position matter here. The data copy is
					// released, and the zlib stream reads the same bytes again from the reader.
					chunk.GetData()?.Dispose();
					return chunk.GetLength();
				}
				pendingChunk = chunk;
			}

			return 0;
		}))
		{
			// The first data chunk's length starts the zlib stream. Following chunks are chained
			// in through the callback above.
			stream.TryInitialize(idat.GetLength(), true);
			var deflateStream = stream.GetDeflateStream();

			if (header.GetInterlaceMode() == InterlaceMode.Adam7)
				DecodeInterlaced(deflateStream, bitmap, imageBetweenFlipper);
			else
				DecodeSequential(deflateStream, bitmap, imageBetweenFlipper);
		}
	}

	private void ReadTransparency(ReadOnlySpan<byte> data, Config trans)
	{
		// Only RGB and grayscale are handled here. For other color types the config stays
		// unchanged.
		if (colorType == PngColorType.Rgb)
		{
			if (data.Length >= 6)
			{
				if (header.GetBitDepth() == 16)
				{
					//RGB uses 3 double-byte values.
					var r = BinaryPrimitives.ReadUInt16BigEndian(data.Slice(0, 2));
					var g = BinaryPrimitives.ReadUInt16BigEndian(data.Slice(2, 2));
					var b = BinaryPrimitives.ReadUInt16BigEndian(data.Slice(4, 2));
					trans.SetTransparentRgb16(new NormalizedVector4SourceK(r, g, b));
					trans.SetHasTransparency(true);
				}
				else
				{
					// Each 8-bit sample is stored as a two-byte value, and only the low byte is
					// kept.
					var r = ReadByteSample(data, 0);
					var g = ReadByteSample(data, 2);
					var b = ReadByteSample(data, 4);
					trans.SetTransparentRgb8(new NormalizedVector4SourceJ(r, g, b));
					trans.SetHasTransparency(true);
				}
			}
		}
		else if (colorType == PngColorType.Grayscale)
		{
			if (data.Length >= 2)
			{
				//Grayscale uses 1 double-byte value.
				if (header.GetBitDepth() == 16)
					trans.SetTransparentGray16(new NormalizedVector4SourceG(BinaryPrimitives.ReadUInt16BigEndian(data.Slice(0, 2))));
				else
					trans.SetTransparentGray8(new NormalizedVector4SourceF(ReadByteSample(data, 0)));
				trans.SetHasTransparency(true);
			}
		}
	}

	private void ReadHeader(Config common, ReadOnlySpan<byte> data)
	{
		// The parsed header replaces any earlier one and sets colorType, which every pixel-size
		// calculation relies on.
		header = HeaderData.Parse(data);
		header.Validate();

		// Setup common
		common.SetBitDepth((BitDepth4)header.GetBitDepth());
		common.SetColorType(header.GetColorType());
		common.SetInterlaceMode(header.GetInterlaceMode());

		colorType = header.GetColorType();
	}

	private void ReadText(ImageEncoderContext doc, Config common, ReadOnlySpan<byte> data)
	{
		if (ignoreMetadata) return;

		// The keyword is the bytes before the first zero and must be 1 to 79 bytes long. With no
		// zero, IndexOf gives -1 and the chunk is ignored.
		var keywordCount = data.IndexOf((byte)0);
		if (keywordCount < 1 || keywordCount > 79)
			return;

		var keywordBytes = data.Slice(0, keywordCount);

		if (!TryReadKeyword(keywordBytes, out var keyword))
			return;

		// The text is everything after the zero separator, decoded with the code-page encoding.
		string value = TextDecoder.Decode(FormatConstants.CodePageEncoding, data.Slice(keywordCount + 1));

		// A keyword that holds Exif is merged into the Exif profile and does not become a text
		// entry.
		if (TryReadSpecialText(doc, keyword, value)) return;

		common.GetTextEntries().Add(new CompositeKey(keyword, value, string.Empty, string.Empty));
	}

	private void ReadCompressedText(ImageEncoderContext doc, Config common, ReadOnlySpan<byte> data)
	{
		if (ignoreMetadata) return;

		var keywordCount = data.IndexOf((byte)0);
		if (keywordCount < 1 || keywordCount > 79)
			return;

		// The byte after the separator is the compression method. Only 0 is accepted, and the
		// compressed text starts right after it.
		if (data[keywordCount + 1] != 0)
			return;

		var keywordBytes = data.Slice(0, keywordCount);

		if (!TryReadKeyword(keywordBytes, out var keyword))
			return;

		var compressed = data.Slice(keywordCount + 2);

		if (TryDecompressText(compressed, FormatConstants.CodePageEncoding, out var value))
		{
			if (TryReadSpecialText(doc, keyword, value)) return;

			common.GetTextEntries().Add(new CompositeKey(keyword, value, string.Empty, string.Empty));
		}
	}

	private void ReadIccProfile(ImageEncoderContext doc, ReadOnlySpan<byte> data)
	{
		if (ignoreMetadata) return;

		var keywordCount = data.IndexOf((byte)0);
		if (keywordCount < 1 || keywordCount > 79)
			return;

		// The ICC chunk has the same layout as compressed text: keyword, zero, method 0, then zlib
		// data. A profile that fails IsValid is dropped.
		if (data[keywordCount + 1] != 0)
			return;

		if (!TryDecompress(data.Slice(keywordCount + 2), out var dec))
			return;

		var iccProfile = new Icc(dec);
		if (iccProfile.IsValid())
			doc.SetTiffOptions(iccProfile);
	}

	/// <returns>True if further processing is not required.</returns>
	private bool TryReadSpecialText(ImageEncoderContext doc, string keyword, string value)
	{
		// Only this keyword, matched case-insensitively, is checked for Exif. Any other keyword
		// falls through to plain text.
		if (keyword.Equals("WPS-PNGExif", StringComparison.OrdinalIgnoreCase) && TryReadExif(doc, value))
			return true;

		return false;
	}

	private bool TryReadExif(ImageEncoderContext doc, string hex)
	{
		// Expected text: optional leading whitespace, "Exif", a newline, a decimal byte count, a
		// newline, then hex digits split into lines. The count includes the six-byte header "Exif"
		// 0 0.
		var data = hex.AsSpan();
		data = data.TrimStart();
		if (!EqualsIgnoreCase(data.Slice(0, 4), "Exif".AsSpan()))
			return false;

		data = data.Slice(4).TrimStart(); // trim out newline \n.

		var dataLengthSliceIndex = data.IndexOf('\n');
		var dataLength = ParseInt(data.Slice(0, dataLengthSliceIndex));
		data = data.Slice(dataLengthSliceIndex).Trim(); // trim out newline \n and leading spaces.

		var exifHeader = new byte[] { (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0 };
		if (dataLength < exifHeader.Length)
			return false;

		// Each byte is written as two hex digits, so the declared length cannot exceed what the text holds.
		if (dataLength > data.Length / 2)
			return false;

		// For example, a count of 10 allocates 4 bytes. The first 12 hex digits must decode to the
		// header, and the remaining digits fill the 4 bytes.
		var dataBytes = new byte[dataLength - exifHeader.Length];

		try
		{
			var bytes = dataBytes;
			// When the payload is shorter than the header, a temporary six-byte array receives the
			// header check. Otherwise the header is decoded into dataBytes and later overwritten
			// by the payload.
			if (dataBytes.Length < exifHeader.Length)
				bytes = new byte[exifHeader.Length];

			HexConverter.DecodeHex(data.Slice(0, exifHeader.Length * 2), bytes);

			var headerBytesSpan = bytes.AsSpan();
			if (!headerBytesSpan.Slice(0, exifHeader.Length).SequenceEqual(exifHeader))
				return false;

			data = data.Slice(exifHeader.Length * 2);
			dataLength -= exifHeader.Length;

			// Every line must be splitted by \n.
			for (var i = 0; i < dataLength;)
			{
				var dataSlice = data;
				var nextLineIndex = data.IndexOf('\n');
				if (nextLineIndex != -1)
					dataSlice = data.Slice(0, nextLineIndex);

				// Each line is decoded into dataBytes at offset i, and i grows by the count
				// returned. Any exception while decoding makes the method return false.
				i += HexConverter.DecodeHex(dataSlice, dataBytes.AsSpan().Slice(i));

				data = data.Slice(nextLineIndex + 1);
			}
		}
		catch
		{
			// Something is wrong with data, so return.
			return false;
		}

		// Passing false keeps tags that already exist. Only missing ones are added.
		MergeExif(doc, new EncodingOptions(dataBytes), false);
		return true;
	}

	private static bool EqualsIgnoreCase(ReadOnlySpan<char> data, ReadOnlySpan<char> value)
	{
		return data.ToString().Equals(value.ToString(), StringComparison.OrdinalIgnoreCase);
	}

	private static int ParseInt(ReadOnlySpan<char> data)
	{
		// int.Parse uses the current culture and throws on text that is not a number.
		return int.Parse(data.ToString());
	}

	private void MergeExif(ImageEncoderContext doc, EncodingOptions exif, bool overwriteExisting)
	{
		// With no existing profile, the new one is taken whole and no tags are merged.
		if (doc.GetPdfOptions() == null)
		{
			doc.SetPdfOptions(exif);
			return;
		}

		foreach (var exifTag in exif.GetTags())
		{
			if (overwriteExisting || doc.GetPdfOptions().GetTag(exifTag.GetKey()) == null)
				doc.GetPdfOptions().SetTag(exifTag.GetKey(), exifTag.GetRawValue());
		}
	}

	private void ReadInternationalText(ImageEncoderContext doc, ReadOnlySpan<byte> data)
	{
		if (ignoreMetadata) return;

		var common = ColorProfileReader.GetConfig(doc);

		var keywordCount = data.IndexOf((byte)0);
		if (keywordCount < 1 || keywordCount > 79)
			return;

		// The layout is keyword, 0, compression flag (0 or 1), method (must be 0), language tag,
		// 0, translated keyword, 0, then the text. Any other flag or method ignores the chunk.
		var isCompressed = data[keywordCount + 1];
		if (isCompressed != 0 && isCompressed != 1)
			return;

		var compMethod = data[keywordCount + 2];
		if (compMethod != 0)
			return;

		var languageSliceIndex = keywordCount + 3;
		var languageTagCount = data.Slice(languageSliceIndex).IndexOf((byte)0);
		if (languageTagCount < 0)
			return;

		var languageBytes = data.Slice(languageSliceIndex, languageTagCount);
		// The language tag is decoded as ASCII. The translated keyword and the text are decoded as
		// UTF-8.
		var language = TextDecoder.Decode(FormatConstants.AsciiEncoding, languageBytes);

		var translatedKeywordIndex = languageSliceIndex + languageTagCount + 1;
		var translatedKeywordCount = data.Slice(translatedKeywordIndex).IndexOf((byte)0);

		var translatedBytes = data.Slice(translatedKeywordIndex, translatedKeywordCount);
		var translatedKeyword = TextDecoder.Decode(FormatConstants.Utf8Encoding, translatedBytes);

		var keywordBytes = data.Slice(0, keywordCount);
		if (!TryReadKeyword(keywordBytes, out var keyword))
			return;

		var textIndex = translatedKeywordIndex + translatedKeywordCount + 1;
		if (isCompressed == 1)
		{
			var compText = data.Slice(textIndex);

			if (TryDecompressText(compText, FormatConstants.Utf8Encoding, out var value))
				common.GetTextEntries().Add(new CompositeKey(keyword, value, language, translatedKeyword));
		}
		else
		{
			var textBytes = data.Slice(textIndex);

			// Uncompressed text under the XMP keyword is kept as raw bytes in an XmpData, not as a
			// text entry.
			if (IsXmpKeyword(keywordBytes))
			{
				var xmpData = new XmpData(textBytes.ToArray());
				doc.SetSvgOptions(xmpData);
			}
			else
			{
				var value = TextDecoder.Decode(FormatConstants.Utf8Encoding, textBytes);
				common.GetTextEntries().Add(new CompositeKey(keyword, value, language, translatedKeyword));
			}
		}
	}

	private bool TryDecompressText(ReadOnlySpan<byte> compressed, Encoding encoding, out string value)
	{
		if (!TryDecompress(compressed, out var decompressed))
		{
			value = null;
			return false;
		}

		value = encoding.GetString(decompressed);
		return true;
	}

	private bool TryDecompress(ReadOnlySpan<byte> data, out byte[] bytes)
	{
		// The span is copied into a MemoryStream so a ByteReader and a ZlibReader can read it. All
		// three are disposed before the method returns.
		using (var compMs = new MemoryStream(data.ToArray()))
		using (var compStream = new ByteReader(GetOptions2(), compMs))
		using (var zip = new ZlibReader(compStream))
		{
			// A stream that fails to start yields null and false. Otherwise everything is inflated
			// into a new array.
			if (!zip.TryInitialize(data.Length, false))
			{
				bytes = null;
				return false;
			}

			using (var bytesStream = new MemoryStream())
			{
				zip.GetDeflateStream().CopyTo(bytesStream);
				bytes = bytesStream.ToArray();
			}
		}
		return true;
	}

	private int ReadNextDataLength()
	{
		// Mirrors the ZlibReader callback in ReadImageData: it returns a following data chunk's
		// length, or 0 once a non-data chunk is reached or parked.
		if (pendingChunk != null)
			return 0;

		reader.Read(buffer, 0, 4);

		if (TryReadChunk(out var chunk))
		{
			if (chunk.GetChunkType() == ChunkType2.Data)
			{
				chunk.GetData()?.Dispose();
				return chunk.GetLength();
			}
			pendingChunk = chunk;
		}

		return 0;
	}

	private bool TryReadChunk(out PngChunk chunk)
	{
		if (pendingChunk != null)
		{
			// A parked chunk is handed back once and then cleared, so the stream is not read for
			// it.
			chunk = pendingChunk.Value;
			pendingChunk = null;
			return true;
		}

		if (!TryReadLength(out int length))
		{
			chunk = default;
			return false;
		}

		// Do not allow negative chunk length or chunk length outside the bounds of PNG buffer.
		while (length < 0 || length > reader.Length - reader.Position)
		{
			if (!TryReadLength(out length))
			{
				chunk = default;
				return false;
			}
		}

		var id = ReadChunkType();
		// In header-only mode other chunks are returned with null data, and their data is not
		// read, so the reader still sits at the start of that data.
		if (headerOnly && id != ChunkType2.Header && id != ChunkType2.Transparency)
		{
			chunk = new PngChunk(length, id, null);
			return true;
		}

		var fileOffset = reader.Position; // save offset.
		chunk = new PngChunk(length, id, ReadChunkData(length));

		VerifyChunk(in chunk);

		// DATA chunk can be invalid, so we want to always have it in our bounds.
		if (id == ChunkType2.Data)
			reader.Position = fileOffset;

		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private uint ReadCrc()
	{
		uint crc = 0;
		// A short read returns 0 instead of a CRC.
		if (reader.Read(buffer, 0, 4) == 4)
			crc = BinaryPrimitives.ReadUInt32BigEndian(buffer);
		return crc;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private void SkipChunk(in PngChunk chunk)
	{
		// Skip chunk data.
		StreamExtensions2.Skip(this.reader, chunk.GetLength());
		// move to next chunkLen
		StreamExtensions2.Skip(this.reader, 4);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private ChunkType2 ReadChunkType()
	{
		// A short read gives the default chunk type.
		if (this.reader.Read(buffer, 0, 4) == 4)
			return (ChunkType2)BinaryPrimitives.ReadUInt32BigEndian(buffer);

		DebugHelper.AssertFailed();
		return default;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private bool TryReadLength(out int length)
	{
		if (this.reader.Read(buffer, 0, 4) == 4)
		{
			// The length is read as a signed big-endian value, so the caller can reject negative
			// values.
			length = BinaryPrimitives.ReadInt32BigEndian(buffer);
			return true;
		}

		length = 0;
		return false;
	}

	private bool TryReadKeyword(ReadOnlySpan<byte> bytes, out string keyword)
	{
		keyword = string.Empty;

		foreach (byte b in bytes)
		{
			// Allowed bytes are printable ASCII from 32 to 126 and Latin-1 from 161 to 255.
			// Anything else rejects the keyword.
			if (b < 32 || b > 126)
			{
				//Latin-1 Supplement, last group.
				if (b < 161 || b > 255)
					return false;
			}
		}

		keyword = TextDecoder.Decode(FormatConstants.CodePageEncoding, bytes);
		// Keywords that are blank or begin or end with a space are rejected, so "Title" passes and
		// " Title" fails.
		if (string.IsNullOrWhiteSpace(keyword) || keyword.StartsWith(" ") || keyword.EndsWith(" "))
			return false;

		return true;
	}

	private bool IsXmpKeyword(ReadOnlySpan<byte> keywordBytes)
	{
		// Only an exact byte match with the XMP header counts.
		return keywordBytes.SequenceEqual(FormatConstants.XmpHeader());
	}

	private void SwapScanlines()
	{
		var tmp = currentScanline;
		currentScanline = previousScanline;
		previousScanline = tmp;
	}
}
