/*
 * Parses a PNG stream's chunks once, keeping the header, palette, transparency, ICC profile and
 * resolution, and recording where the image-data and EXIF chunks sit. That information then serves
 * two routes. The CodecFrameBase overrides decode pixels by inflating the joined IDAT data through
 * a ScanlineReader, unpacking it when the layout is not the identity, and expanding
 * grey-with-alpha formats afterwards. The IJpegInfo.WriteFrame route sends the image to an
 * IFrameWriter by colour type, bit depth and the options' version and transparency settings. It
 * either copies the compressed IDAT bytes unchanged or decodes and reshapes them into separate
 * colour and mask streams. The nested PixelConverter classes do that reshaping in place inside
 * pooled buffers.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

sealed partial class PngDecoder : CodecFrameBase<PixelFormatInfo2>, IJpegInfo {

	/// <summary>
	/// Reads every chunk up to IEND in one pass and stores only header facts and chunk positions.
	/// The IDAT and eXIf bodies are read later from the same stream, so the stream has to stay open
	/// and seekable for the decoder's lifetime.
	/// </summary>
	internal PngDecoder(Stream stream) : base(stream, ImageFormat2.Png) {
		// Both stay NaN unless a pHYs chunk supplies a density.
		horizontalResolution = double.NaN;
		verticalResolution = double.NaN;
		// Kept at 12 only while the header's last three bytes are all zero; the IHDR case sets it
		// to 0 otherwise.
		flags = 12;
		dataChunks = new List<ChunkInfo>();
		SetActive(false);
		ChunkType chunkType;
		int alphaIndex;
		// ReadChunks leaves the stream just past each chunk's length and type fields before
		// yielding, so each case reads the chunk body straight from the stream. ReadChunks then
		// seeks to the next chunk itself, so a case that reads only part of a body, or none of it,
		// does not throw later chunks out of step.
		foreach (ChunkInfo chunk in ReadChunks(stream, 0L, stream.Length)) {
			int paletteIndex;
			double unitScale;
			byte alpha;
			bool hasAlpha;
			int unit;
			chunkType = chunk.GetChunkType();
			switch (chunkType) {
				case ChunkType.IHDR:
					width = StreamExtensions2.ReadInt32BigEndian(stream);
					height = StreamExtensions2.ReadInt32BigEndian(stream);
					// Bounds the largest per-row buffer used below (Rgba16To64Converter, 2 + 10 *
					// width bytes) so that pooled sizes fit in an int. For example, width 1000
					// gives 10002 bytes per row, so height 214705 passes (2147479410) and 214706
					// is rejected.
					if (width <= 0 || height <= 0 || (2L + 10L * width) * height > int.MaxValue) {
						throw new InvalidDataException();
					}
					// The IHDR byte order is bit depth, then colour type, which is the reverse of
					// the PixelFormatInfo2(ColorType, int) order used in the static maps.
					pixelFormat = new PixelFormatInfo2(stream.ReadByte(), (ColorType)stream.ReadByte());
					// The last three IHDR bytes are the compression, filter and interlace methods.
					// The && chain stops reading at the first non-zero byte, which does no harm
					// because the next chunk is reached by seeking.
					if (stream.ReadByte() == 0 && stream.ReadByte() == 0 &&
						stream.ReadByte() == 0) {
						isStandardHeader = true;
					} else {
						flags = 0;
					}
					break;
				case ChunkType.PLTE:
					if (pixelFormat.ColorType == ColorType.Indexed) {
						// The entry count is the chunk length, capped at the bytes left in the
						// stream, divided by three, so a truncated file gives a shorter palette
						// instead of reading past the end. For example, a 9-byte chunk gives 3
						// entries, and a trailing 1 or 2 bytes are dropped. A PLTE chunk is
						// ignored for non-indexed images.
						palette = new PaletteEntry[(int)Math.Min(chunk.GetLength(), stream.Length - stream.Position) / 3];
						for (paletteIndex = 0; paletteIndex < palette.Length; paletteIndex++) {
							// Each entry starts fully opaque with alpha 255 and is followed by the
							// three colour bytes in file order; a later tRNS chunk may lower the
							// alpha.
							palette[paletteIndex] = new PaletteEntry(255, (byte)stream.ReadByte(),
								(byte)stream.ReadByte(), (byte)stream.ReadByte());
						}
					}
					break;
				case ChunkType.IDAT:
					// Only the location is kept. OpenImageDataStream and CopyImageData read the
					// bodies in list order, so the file order of the chunks is preserved.
					dataChunks.Add(chunk);
					break;
				case ChunkType.IEND:
					// Returning from the constructor ends the enumeration here, so any chunks
					// after IEND are never seen.
					return;
				case ChunkType.tRNS:
					switch (pixelFormat.ColorType) {
						case ColorType.Greyscale:
							// A greyscale key is one 16-bit big-endian sample; truecolour keys are
							// three, in red, green, blue order.
							transparentColor = new int[] { StreamExtensions2.ReadUInt16BigEndian(stream) };
							break;
						case ColorType.Truecolor:
							transparentColor = new int[]
								{ StreamExtensions2.ReadUInt16BigEndian(stream), StreamExtensions2.ReadUInt16BigEndian(stream), StreamExtensions2.ReadUInt16BigEndian(stream) };
							break;
						case ColorType.Indexed:
							// Indexed transparency needs the palette already read; if tRNS comes
							// first, it is skipped.
							if (palette == null) { break; }
							hasAlpha = false;
							// Only as many alphas as both the chunk and the palette provide are
							// read. For example, a 2-byte tRNS over a 4-entry palette sets alphas
							// for entries 0 and 1, and entries 2 and 3 stay at 255.
							paletteAlpha = new byte
								[Math.Min(chunk.GetLength(), palette.Length)];
							for (alphaIndex = 0; alphaIndex < paletteAlpha.Length; alphaIndex++) {
								alpha = (byte)stream.ReadByte();
								paletteAlpha[alphaIndex] = alpha;
								if (alpha != 255) {
									palette[alphaIndex] = palette[alphaIndex].WithAlpha(alpha);
									hasAlpha = true;
								}
							}
							// When every listed alpha is 255, the array is dropped so that
							// WriteIndexed takes its plain, opaque path.
							if (!hasAlpha) { paletteAlpha = null; }
							break;
					}
					break;
				case ChunkType.iCCP: {
					string profileName = StreamExtensions2.ReadNullTerminatedString(stream);
					stream.ReadByte();
					// The two bytes subtracted are the name's terminating zero and the
					// compression-method byte. For example, a 1000-byte chunk with a 3-character
					// name leaves 995 bytes of compressed profile.
					int profileSize = chunk.GetLength() - profileName.Length - 2;
					// A negative size, or one larger than what remains in the stream, leaves
					// compressedIccProfile null, so the profile is silently ignored.
					if (profileSize >= 0 && profileSize <= stream.Length - stream.Position) {
						compressedIccProfile = new byte[profileSize];
						StreamExtensions2.ReadFully(stream, compressedIccProfile);
					}
					break;
				}
				case ChunkType.sRGB:
					renderingIntent = (RenderingIntent)stream.ReadByte();
					break;
				case ChunkType.pHYs: {
					int pixelsPerUnitX = StreamExtensions2.ReadInt32BigEndian(stream), pixelsPerUnitY = StreamExtensions2.ReadInt32BigEndian(stream);
					unit = stream.ReadByte();
					// In PNG, unit 0 means the aspect ratio only and unit 1 means pixels per
					// metre; 0.0254 is the number of metres in an inch. Any other unit byte passes
					// -1.
					switch (unit) {
						case 0: unitScale = 0; break;
						case 1: unitScale = 0.0254; break;
						default: unitScale = -1; break;
					}
					ImageReader.ComputeResolution(pixelsPerUnitX, pixelsPerUnitY, unitScale, out
						horizontalResolution, out verticalResolution);
					break;
				}
				case ChunkType.eXIf:
					// The stream is already at the start of the chunk body; TryReadExif returns to
					// this position later.
					exifPosition = stream.Position;
					exifLength = chunk.GetLength();
					break;
			}
		}
	}

	static PngDecoder() {
		// Maps each PNG header this decoder accepts to the pixel format that GetFrames exposes.
		// Both grey-with-alpha depths share the truecolour-with-alpha targets because DecodeFrame
		// expands them with GetConverter after reading.
		formatMap = new Dictionary<PixelFormatInfo2, PixelFormat2>() {
			{ new PixelFormatInfo2(ColorType.Greyscale, 1), PixelFormat2.BlackWhite },
			{ new PixelFormatInfo2(ColorType.Greyscale, 2), PixelFormat2.Gray2 },
			{ new PixelFormatInfo2(ColorType.Greyscale, 4), PixelFormat2.Gray4 },
			{ new PixelFormatInfo2(ColorType.Greyscale, 8), PixelFormat2.Gray8 },
			{ new PixelFormatInfo2(ColorType.Greyscale, 16), PixelFormat2.Gray16 },
			{ new PixelFormatInfo2(ColorType.Indexed, 1), PixelFormat2.Indexed1 },
			{ new PixelFormatInfo2(ColorType.Indexed, 2), PixelFormat2.Indexed2 },
			{ new PixelFormatInfo2(ColorType.Indexed, 4), PixelFormat2.Indexed4 },
			{ new PixelFormatInfo2(ColorType.Indexed, 8), PixelFormat2.Indexed8 },
			{ new PixelFormatInfo2(ColorType.Truecolor, 8), PixelFormat2.Rgb24 },
			{ new PixelFormatInfo2(ColorType.TruecolorWithAlpha, 8), PixelFormat2.Bgra32 },
			{ new PixelFormatInfo2(ColorType.Truecolor, 16), PixelFormat2.Rgb48 },
			{ new PixelFormatInfo2(ColorType.TruecolorWithAlpha, 16), PixelFormat2.Rgba64 },
			{ new PixelFormatInfo2(ColorType.GreyscaleWithAlpha, 8), PixelFormat2.Bgra32 },
			{ new PixelFormatInfo2(ColorType.GreyscaleWithAlpha, 16), PixelFormat2.Rgba64 },
		};

		// Maps target pixel formats back to a PNG header plus an optional converter. Several
		// targets share one header and differ only in the converter: Bgra32 and Pbgra32 both use
		// 8-bit truecolour with alpha, and Rgb24 and Cmyk32 both use 8-bit truecolour.
		BiMap<PixelFormat2, PixelFormatInfo2> reverseMap = new BiMap<PixelFormat2, PixelFormatInfo2>();
		reverseMap.Add(PixelFormat2.BlackWhite, new PixelFormatInfo2(ColorType.Greyscale, 1));
		reverseMap.Add(PixelFormat2.Gray2, new PixelFormatInfo2(ColorType.Greyscale, 2));
		reverseMap.Add(PixelFormat2.Gray4, new PixelFormatInfo2(ColorType.Greyscale, 4));
		reverseMap.Add(PixelFormat2.Gray8, new PixelFormatInfo2(ColorType.Greyscale, 8));
		reverseMap.Add(PixelFormat2.Gray16, new PixelFormatInfo2(ColorType.Greyscale, 16), PixelConverter.Gray16ByteSwap);
		reverseMap.Add(PixelFormat2.Indexed1, new PixelFormatInfo2(ColorType.Indexed, 1));
		reverseMap.Add(PixelFormat2.Indexed2, new PixelFormatInfo2(ColorType.Indexed, 2));
		reverseMap.Add(PixelFormat2.Indexed4, new PixelFormatInfo2(ColorType.Indexed, 4));
		reverseMap.Add(PixelFormat2.Indexed8, new PixelFormatInfo2(ColorType.Indexed, 8));
		reverseMap.Add(PixelFormat2.Rgb24, new PixelFormatInfo2(ColorType.Truecolor, 8));
		reverseMap.Add(PixelFormat2.Bgra32, new PixelFormatInfo2(ColorType.TruecolorWithAlpha, 8), PixelConverter.Bgra32RedBlueSwap);
		reverseMap.Add(PixelFormat2.Pbgra32, new PixelFormatInfo2(ColorType.TruecolorWithAlpha, 8),
			PixelConverter.Combine(PixelConverter.Bgra32RedBlueSwap, PixelConverter.Bgra32Premultiply));
		reverseMap.Add(PixelFormat2.Rgb48, new PixelFormatInfo2(ColorType.Truecolor, 16), PixelConverter.Rgb48ByteSwap);
		reverseMap.Add(PixelFormat2.Rgba64, new PixelFormatInfo2(ColorType.TruecolorWithAlpha, 16), PixelConverter.Rgba64ByteSwap);
		reverseMap.Add(PixelFormat2.Prgba64, new PixelFormatInfo2(ColorType.TruecolorWithAlpha, 16), PixelConverter.Combine(
			PixelConverter.Rgba64ByteSwap, PixelConverter.Rgba64Premultiply));
		// Cmyk32 reuses the 8-bit truecolour header with a chain of two converters, first to
		// opaque Bgra32 and then to Cmyk.
		reverseMap.Add(PixelFormat2.Cmyk32, new PixelFormatInfo2(ColorType.Truecolor, 8), PixelConverter.Combine(PixelConverter.Rgb24ToBgra32Opaque,
			PixelConverter.BgraToCmyk));

		reverseFormatMap = reverseMap;
	}

	public bool IsStandardHeader() {
		return isStandardHeader;
	}

	/// <summary>
	/// Lazily yields each chunk's start offset, data length and type from start up to end, and
	/// yields nothing when the signature does not match. Because of yield, no line runs until the
	/// caller enumerates. The caller shares the stream position with the iterator and may move it
	/// between items.
	/// </summary>
	internal static IEnumerable<ChunkInfo> ReadChunks(Stream stream, long start, long end) {
		long savedPosition = stream.Position;
		stream.Position = start;
		// The signature is compared at start. When it does not match, the method yields nothing.
		if (StreamExtensions2.MatchesString(stream, StringResources.GetString(1104349366), false)) {
			long offset = stream.Position;
			while (offset < end) {
				int length = StreamExtensions2.ReadInt32BigEndian(stream);
				// A negative length, for example a 32-bit value with its top bit set, ends the
				// scan instead of producing a chunk with a bogus length.
				if (length < 0) { break; }
				yield return new ChunkInfo(offset, length, (ChunkType)StreamExtensions2.ReadInt32BigEndian(stream));
				// Each chunk adds 12 bytes around its data: 4 for the length, 4 for the type and 4
				// for the CRC. For example, a 13-byte IHDR at offset 8 puts the next chunk at 8 +
				// 12 + 13 = 33.
				offset += 12L + length;
				stream.Position = offset;
			}
		}
		// Runs only when the loop finishes by itself; a caller that stops enumerating early, as
		// the constructor does at IEND, leaves the stream wherever the last chunk read it.
		stream.Position = savedPosition;
	}

	/// <summary>
	/// Loads the eXIf chunk recorded by the constructor, parses it and looks up the Orientation
	/// entry. On success it reports the value and its absolute offset in the stream. Every failure
	/// path returns false with orientation 0, entry index -1 and offset -1.
	/// </summary>
	internal bool TryReadExif(out ushort orientation, out long orientationOffset, out int entryIndex, out bool
		isLittleEndian) {
		orientationOffset = -1;
		// A missing chunk (length 0) or one that claims more bytes than remain after its start
		// position is treated as absent.
		if (exifLength <= 0 || exifLength > GetStream().Length - exifPosition) {
			orientation = 0;
			entryIndex = -1;
			isLittleEndian = false;
			return false;
		}
		byte[] exifData = new byte[exifLength];
		GetStream().Position = exifPosition;
		StreamExtensions2.ReadFully(GetStream(), exifData);
		List<ExifReader> entries = new List<ExifReader>();
		uint dataOffset;
		// The lookup is a binary search on the tag, so it relies on the order in which
		// ExifReader.Parse fills the entry list.
		if (ExifReader.Parse(exifData, entries, out isLittleEndian, out dataOffset) && ListExtensions.BinarySearch<ExifReader,
			ExifTag>(entries, ExifTag.Orientation, out entryIndex)) {
			if (entries[entryIndex].TryGetUInt16(out orientation)) {
				// dataOffset is relative to the EXIF block, so the chunk's stream position is
				// added to make the offset absolute in the PNG stream.
				orientationOffset = exifPosition + dataOffset;
				return true;
			}
		}
		orientation = 0;
		entryIndex = -1;
		return false;
	}

	[SpecialName]
	protected override int GetFrameCount() {
		return 1;
	}

	protected override void GetDimensions(int frameIndex, out int frameWidth, out int frameHeight) {
		frameWidth = width;
		frameHeight = height;
	}

	protected override void GetPixelDensity(int frameIndex, out double dpiX, out double dpiY) {
		dpiX = horizontalResolution;
		dpiY = verticalResolution;
	}

	protected override PaletteEntry[] GetPalette(int frameIndex) { return palette; }


	/// <summary>
	/// Inflates the zlib data kept from iCCP on every call; nothing is cached, so each call returns
	/// a new array. It returns null when there was no usable iCCP chunk.
	/// </summary>
	protected override byte[] GetProfile(int frameIndex) {
		if (compressedIccProfile != null) {
			MemoryStream input = new MemoryStream(compressedIccProfile);
			// The try/finally also disposes the MemoryStream when the ZlibStream constructor or
			// the read throws.
			try {
				using (ZlibStream zlib = new ZlibStream(input, false)) { return StreamHelper.ReadAllBytes(zlib); }
			}
			finally { input.Dispose(); }
		}
		return null;
	}

	internal byte[] GetIccProfile() { return GetProfile(0); }

	internal override ResolutionSettings GetMetadata() { return null; }

	internal override FrameMetadata GetMetadata(int frameIndex) { return null; }

	/// <summary>
	/// Converts the frame by encoding it as a new PNG in memory with the requested format, then
	/// parsing that PNG with a fresh decoder. The output stream is rewound first because the new
	/// constructor reads chunks from its current position.
	/// </summary>
	internal override ImageReader ReencodeFrame(int frameIndex, PixelFormat2 format) {
		MemoryStream output = new MemoryStream();
		using (PngEncoder encoder = new PngEncoder(output)) {
			encoder.Encode(GetFrames().GetFrame(frameIndex), null, format, null, null);
		}
		output.Position = 0L;
		return new PngDecoder(output);
	}

	[SpecialName]
	protected override IDictionary<PixelFormatInfo2, PixelFormat2>
		FormatMap() {
		return formatMap;
	}


	[SpecialName]
	protected override BiMap<PixelFormat2, PixelFormatInfo2> ReverseFormatMap() { return reverseFormatMap; }


	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected override HashSet<CodecFrameBase<PixelFormatInfo2>.Region> ActiveRegions {
		// This decoder tracks no regions, so any access to this property throws.
		get { throw new NotSupportedException(); }
	}

	protected override int GetFormatKey(PixelFormatInfo2 format) {
		// The key is the bits per pixel, so headers with the same bit count share a key.
		return format.GetBitsPerPixel();
	}

	protected override PixelFormatInfo2 GetHeader(int frameIndex) { return pixelFormat; }

	/// <summary>
	/// Fills the caller's buffer with the single frame. An identity layout takes the unpacked rows
	/// straight from the ScanlineReader. Any other layout first reads the packed rows into a pooled
	/// array and lets BitUnpacker2 spread them into the buffer. The method always returns true;
	/// read failures surface as exceptions.
	/// </summary>
	protected override bool DecodeFrame(int frameIndex, ArraySegment<byte> buffer, PixelFormatInfo2
		format, BlockLayout layout, ArrayPool<byte> pool) {
		PixelConverter converter;
		if (layout.IsIdentity()) {
			using (ScanlineReader reader = CreateScanlineReader()) {
				StreamExtensions2.ReadFully(reader, buffer.Array, buffer.Offset, buffer.Count);
			}
		} else {
			// The size is whole bytes per row times height. For example, 1-bit pixels at width 10
			// need 2 bytes per row, so height 5 gives 10 bytes.
			int packedSize = ImageMath.GetRowByteCount(format.GetBitsPerPixel(), width) * height;
			// ArrayPool.Rent may hand back a larger array, so only packedSize bytes are filled and
			// read.
			byte[] packed = pool.Rent(packedSize);
			try {
				using (ScanlineReader reader = CreateScanlineReader()) {
					StreamExtensions2.ReadFully(reader, packed, 0, packedSize);
				}
				BitUnpacker2.Unpack(packed, 0, buffer.Array, buffer.Offset, width, layout, format.GetBitsPerPixel());
			} finally { pool.Return(packed, false); }
		}
		// The converter is chosen from the file's own header, not the requested format, so
		// grey-with-alpha data is always expanded after reading.
		converter = GetConverter(pixelFormat);
		if (converter != null) {
			// With a non-identity layout the unpacked buffer has the layout's dimensions, so those
			// are passed instead of the image's width and height.
			converter.Convert(buffer.Array, buffer.Offset, layout.IsIdentity() ? width : layout.GetWidth(), layout.IsIdentity() ? height : layout.GetHeight());
		}
		return true;
	}

	ScanlineReader CreateScanlineReader() {
		// The reader undoes the PNG row filters. As the read sizes elsewhere show (for example 2 *
		// width * height for 8-bit grey with alpha), its output has no per-row filter byte.
		return new ScanlineReader(pixelFormat.GetChannelCount(), pixelFormat.BitDepth, width, OpenImageDataStream(), false);
	}

	Stream OpenImageDataStream() {
		// Joins the IDAT bodies in file order into one stream. Each body starts 8 bytes after its
		// chunk offset, past the length and type fields. The joined stream is inflated as one zlib
		// stream, and its rows still begin with their filter-type byte.
		return new ZlibStream(new SegmentStream(dataChunks.ConvertAll(chunk => new
			KeyValuePair<long, long>(chunk.GetOffset() +
			8L, (long)chunk.GetLength())).ToArray(), GetStream(), true), false);
	}

	/// <summary>
	/// Only grey-with-alpha needs post-processing; other colour types return null and are left as
	/// read.
	/// </summary>
	static PixelConverter GetConverter(PixelFormatInfo2 format) {
		if (format.ColorType == ColorType.GreyscaleWithAlpha) {
			switch (format.BitDepth) {
				case 8: return PixelConverter.Gray16ToBgra32;
				case 16: return PixelConverter.Rgba64Expand;
			}
		}
		return null;
	}

	int IJpegInfo.GetFlags() { return flags; }

	int IJpegInfo.GetWidth() { return width; }

	int IJpegInfo.GetHeight() { return height; }

	double IJpegInfo.GetHorizontalResolution() { return horizontalResolution; }

	double IJpegInfo.GetVerticalResolution() { return verticalResolution; }

	Orientation IJpegInfo.GetOrientation() {
		ushort orientation;
		long orientationOffset;
		int entryIndex;
		bool isLittleEndian;
		if (!TryReadExif(out orientation, out orientationOffset, out entryIndex, out isLittleEndian)) {
			return Orientation.RotateNoneFlipNone;
		}
		// EXIF orientation values start at 1, so the value is shifted down by one before the cast.
		// A missing tag gives RotateNoneFlipNone.
		return (Orientation)(orientation - 1);
	}

	byte[] IJpegInfo.GetExtraData() { return null; }


	bool IJpegInfo.IsValidFrame(int frameIndex, out bool isOutOfRange) {
		// A PNG has exactly one frame, so any index other than 0 is out of range.
		isOutOfRange = (frameIndex != 0);
		return !isOutOfRange;
	}

	/// <summary>
	/// Writes the colour space and depth to the writer. The ICC profile goes in still compressed,
	/// and the boolean tells the writer whether one is present.
	/// </summary>
	static void WriteColorInfo(IFrameWriter writer, ColorSpace colorSpace, PaletteEntry[] colors, byte[] iccProfile, int bitsPerComponent, RenderingIntent? intent,
		int[] colorKey) {
		writer.SetColorSpace(colorSpace, colors, iccProfile, iccProfile != null);
		writer.SetBitsPerComponent(bitsPerComponent);
		// A rendering intent is written only when no ICC profile was given.
		if (intent.HasValue && iccProfile == null) { writer.SetRenderingIntent(intent.GetValueOrDefault()); }
		if (colorKey != null) { writer.SetColorKeyMask(colorKey); }
	}

	/// <summary>
	/// Passes the original compressed IDAT bytes through unchanged. The writer's data stream is
	/// opened with the image's width, channel count and bit depth so the filtered rows can be
	/// interpreted there.
	/// </summary>
	void CopyImageData(IFrameWriter writer) {
		using (Stream output =
			writer.OpenDataStream(15, width, pixelFormat.GetChannelCount(), pixelFormat.BitDepth)) {
			foreach (ChunkInfo chunk in dataChunks) {
				// Skips each chunk's 8-byte length and type header and copies exactly its data
				// length.
				GetStream().Position = chunk.GetOffset() + 8L;
				StreamHelper.CopyBytes(GetStream(), output, chunk.GetLength());
			}
		}
	}

	void WriteGreyscale(int bitDepth, IFrameWriter writer) {
		WriteColorInfo(writer, ColorSpace.Gray, null, compressedIccProfile, bitDepth, renderingIntent,
			transparentColor);
		CopyImageData(writer);
	}

	void WriteGreyscale16(IFrameWriter writer) {
		WriteColorInfo(writer, ColorSpace.Gray, null, compressedIccProfile, 16, renderingIntent, transparentColor);
		CopyImageData(writer);
	}

	/// <summary>
	/// Reduces 16-bit grey to 8 bits, keeping only the high byte of each sample. When a tRNS key
	/// exists, it also builds a one-bit stencil mask by comparing full 16-bit samples against the
	/// key.
	/// </summary>
	void WriteGreyscale16As8(IFrameWriter writer, ArrayPool<byte> pool) {
		WriteColorInfo(writer, ColorSpace.Gray, null, compressedIccProfile, 8, renderingIntent, null);
		byte[] buffer;
		int size = Greyscale16To8Converter.Instance.GetStride(width) * height;
		// With a key, the buffer is twice the filtered size: the first half keeps the filtered
		// rows for the 8-bit output, and the second half is a working copy for key matching.
		buffer = pool.Rent(transparentColor == null ? size : size * 2);
		try {
			using (Stream data = OpenImageDataStream()) {
				StreamExtensions2.ReadFully(data, buffer, 0, size);
			}
			if (transparentColor != null) {
				// Keys must be compared with real sample values, not filter residuals, so only the
				// copy in the second half is unfiltered.
				Buffer.BlockCopy(buffer, 0, buffer, size, size);
				ScanlineReader.Unfilter(buffer, size, width, height, 1, 16);
				GreyscaleKeyFilter keyFilter = new GreyscaleKeyFilter(transparentColor[0]);
				// Reads two bytes per pixel from offset size and writes mask bits over the same
				// region from its start. The write position never overtakes the read position,
				// since each 16 bits read produce one bit.
				keyFilter.Convert(buffer, size, width, height);
				if (keyFilter.HasKeyMatch()) {
					IFrameWriter maskWriter = writer.CreateStencilMask();
					using (DeflateWriteStream maskStream = new DeflateWriteStream(new DeflateOptions(8, 7, false, 2,
						0u), maskWriter.OpenDataStream(1, -1, -1, -1), false)) {
						maskStream.Write(buffer, size, ImageMath.GetRowByteCount(1, width) * height);
					}
				}
			}
			// PNG filters act per byte, against the byte one pixel back and the byte above. The
			// high bytes alone therefore still form validly filtered 8-bit rows, and this
			// conversion can work on the filtered data directly.
			Greyscale16To8Converter.Instance.Convert(buffer, 0, width, height);
			using (DeflateWriteStream output = new DeflateWriteStream(new DeflateOptions(8, 7, false, 2, 0u),
				writer.OpenDataStream(15, width, 1, 8), false)) {
				// Each row keeps its filter byte plus one byte per pixel. For example, width 4 and
				// height 2 give 10 bytes.
				output.Write(buffer, 0, (1 + width) * height);
			}
		} finally { pool.Return(buffer, false); }
	}

	void WriteTruecolor(IFrameWriter writer) {
		WriteColorInfo(writer, ColorSpace.Rgb, null, compressedIccProfile, 8, renderingIntent, transparentColor);
		CopyImageData(writer);
	}

	void WriteTruecolor16(IFrameWriter writer) {
		WriteColorInfo(writer, ColorSpace.Rgb, null, compressedIccProfile, 16, renderingIntent, transparentColor);
		CopyImageData(writer);
	}

	/// <summary>
	/// Same process as WriteGreyscale16As8, but with three 16-bit samples per pixel. The key is
	/// matched against all three channels, and the result is 1 + 3 * width bytes per row.
	/// </summary>
	void WriteTruecolor16As8(IFrameWriter writer, ArrayPool<byte> pool) {
		WriteColorInfo(writer, ColorSpace.Rgb, null, compressedIccProfile, 8, renderingIntent, null);
		byte[] buffer;
		int size = Rgb16To8Converter.Instance.GetStride(width) * height;
		buffer = pool.Rent(transparentColor == null ? size : size * 2);
		try {
			using (Stream data = OpenImageDataStream()) {
				StreamExtensions2.ReadFully(data, buffer, 0, size);
			}
			if (transparentColor != null) {
				Buffer.BlockCopy(buffer, 0, buffer, size, size);
				ScanlineReader.Unfilter(buffer, size, width, height, 3, 16);
				// All six bytes of a pixel must match the red, green and blue key halves for its
				// mask bit to be set.
				TruecolorKeyFilter keyFilter = new TruecolorKeyFilter(transparentColor[0], transparentColor[1], transparentColor[2]);
				keyFilter.Convert(buffer, size, width, height);
				if (keyFilter.HasKeyMatch()) {
					IFrameWriter maskWriter = writer.CreateStencilMask();
					using (DeflateWriteStream maskStream = new DeflateWriteStream(new DeflateOptions(8, 7, false, 2,
						0u), maskWriter.OpenDataStream(1, -1, -1, -1), false)) {
						maskStream.Write(buffer, size, ImageMath.GetRowByteCount(1, width) * height);
					}
				}
			}
			Rgb16To8Converter.Instance.Convert(buffer, 0, width, height);
			using (DeflateWriteStream output = new DeflateWriteStream(new DeflateOptions(8, 7, false, 2, 0u),
				writer.OpenDataStream(15, width, 3, 8), false)) {
				// For example, width 4 and height 2 give (1 + 12) * 2 = 26 bytes of 8-bit RGB
				// rows, filter bytes included.
				output.Write(buffer, 0, (1 + 3 * width) * height);
			}
		} finally { pool.Return(buffer, false); }
	}

	/// <summary>
	/// Without indexed transparency, it writes the palette and copies the compressed indices. With
	/// transparency, it decodes the indices into one byte per pixel to build a mask. The colour
	/// data is still the original IDAT bytes, copied at the end on both paths.
	/// </summary>
	void WriteIndexed(int bitDepth, IFrameWriter writer, DecoderOptions options, ArrayPool<byte> pool)
	{
		if (paletteAlpha != null) {
			byte[] buffer;
			PixelConverter expander;
			// Sub-byte indices are widened to one byte per pixel so that each mask converter sees
			// one index per byte; 8-bit data needs no widening.
			switch (bitDepth) {
				case 1: expander = PixelConverter.Indexed1ToIndexed8; break;
				case 2: expander = PixelConverter.Indexed2ToIndexed8; break;
				case 4: expander = PixelConverter.Indexed4ToIndexed8; break;
				case 8: expander = null; break;
				default: expander = null; break;
			}
			int pixelCount = width * height;
			// width * height bytes suffice because the packed rows are never larger than one byte
			// per pixel.
			buffer = pool.Rent(pixelCount);
			try {
				using (ScanlineReader reader = CreateScanlineReader()) {
					int packedSize = ImageMath.GetRowByteCount(bitDepth, width) * height;
					StreamExtensions2.ReadFully(reader, buffer, 0, packedSize);
				}
				if (expander != null) { expander.Convert(buffer, 0, width, height); }
				IFrameWriter maskWriter;
				// When GetPdfVersion is at least 14 and transparency is kept, the per-entry alphas
				// become an 8-bit soft mask. Otherwise the image is flattened onto a background,
				// and a one-bit stencil marks the pixels that are still transparent.
				if (options.GetPdfVersion() >= 14 &&
					options.PreservesTransparency()) {
					WriteColorInfo(writer, ColorSpace.Indexed, palette, compressedIccProfile, bitDepth, renderingIntent, null);
					// Replaces each index in place with its entry's alpha, so the buffer becomes
					// the soft-mask plane.
					new PaletteAlphaMask(paletteAlpha).Convert(buffer, 0, width, height);
					maskWriter = writer.CreateSoftMask(8);
					using (PredictorStream output = new PredictorStream(ColorType2.PngOptimum, 1, 8, width,
						new DeflateWriteStream(new DeflateOptions(8, 7, false, 2, 0u),
						maskWriter.OpenDataStream(15, width, 1, 8), false), false))
					{
						output.Write(buffer, 0, pixelCount);
					}
				}
				else {
					// Without a configured background, PaletteColors.DefaultBackground is used for
					// the blend, but the original palette is still written.
					PaletteEntry? background = options.GetBackgroundColor();
					PaletteFlattener flattener = new PaletteFlattener(palette, paletteAlpha, background.GetValueOrDefault
						(PaletteColors.DefaultBackground));
					flattener.Convert(buffer, 0, width, height);
					// The flattened palette is written only when the options supplied a
					// background.
					WriteColorInfo(writer, ColorSpace.Indexed, background.HasValue ? flattener.GetPalette() : palette,
						compressedIccProfile, bitDepth, renderingIntent, null);
					if (flattener.HasTransparency()) {
						maskWriter = writer.CreateStencilMask();
						using (DeflateWriteStream maskStream = new DeflateWriteStream(new DeflateOptions(8, 7, false, 2,
							0u), maskWriter.OpenDataStream(1, -1, -1, -1), false)) {
							// The flattener leaves the stencil bits at the start of the buffer,
							// which is where the mask is written from.
							maskStream.Write(buffer, 0, ImageMath.GetRowByteCount(1, width) * height);
						}
					}
				}
			} finally { pool.Return(buffer, false); }
		} else {
			WriteColorInfo(writer, ColorSpace.Indexed, palette, compressedIccProfile, bitDepth, renderingIntent,
				null);
		}
		CopyImageData(writer);
	}

	/// <summary>
	/// Handles 8-bit grey-with-alpha input, which the 16-bit path also reaches after reducing its
	/// data. readFiltered must return rows with filter bytes and readUnfiltered plain pixels, both
	/// in 8-bit grey-alpha layout. There are three outcomes: split colour and alpha planes, grey
	/// with a stencil mask, or flattening to RGB onto a coloured background.
	/// </summary>
	void WriteGreyAlpha(IFrameWriter writer, DecoderOptions options, ArrayPool<byte> pool, Func<PngDecoder,
		int, ArrayPool<byte>, byte[]> readFiltered, Func<PngDecoder, int,
		ArrayPool<byte>, byte[]> readUnfiltered) {
		byte[] buffer;
		// The split path keeps each row's filter byte in both planes, which works because PNG
		// filters are bytewise and each plane still refers only to its own bytes.
		if (options.GetPdfVersion() >= 14 && options.PreservesTransparency()) {
			int size = GreyAlpha8To32Converter.Instance.GetStride(width) * height;
			// The alpha plane begins right after the raw input, so compacting the grey plane in
			// place never overwrites it. For example, width 4 and height 2 put alpha at 18, with
			// each plane 10 bytes long.
			int alphaOffset = (1 + 2 * width) * height;
			int planeSize = (1 + width) * height;
			buffer = null;
			try {
				buffer = readFiltered(this, size, pool);
				GreyAlpha8To32Converter.Instance.Convert(buffer, 0, width, height);
				WriteColorInfo(writer, ColorSpace.Gray, null, compressedIccProfile, 8, renderingIntent, null);
				IFrameWriter maskWriter = writer.CreateSoftMask(8);
				using (DeflateWriteStream maskStream = new DeflateWriteStream(new DeflateOptions(8, 7, false, 2, 0u),
					maskWriter.OpenDataStream(15, width, 1, 8), false))
					maskStream.Write(buffer, alphaOffset, planeSize);
				using (DeflateWriteStream output = new DeflateWriteStream(new DeflateOptions(8, 7, false, 2, 0u),
					writer.OpenDataStream(15, width, 1, 8), false))
					output.Write(buffer, 0, planeSize);
				return;
			} finally {
				if (buffer != null) { pool.Return(buffer, false); }
			}
		}
		PaletteEntry? background = options.GetBackgroundColor();
		// A grey background, which has zero saturation, or no background at all lets the output
		// stay single-channel grey; any coloured background needs RGB output.
		if (!background.HasValue || background.GetValueOrDefault().ToHsl().GetSaturation() ==
			0) {
			PaletteAlphaConverter converter = new PaletteAlphaConverter(background.HasValue, background.GetValueOrDefault());
			int size = converter.GetStride(width) * height;
			int pixelCount = width * height;
			// The converter writes the grey bytes compacted at the start and its stencil bits from
			// 2 * pixelCount onward, past the input it has already consumed.
			int maskOffset = 2 * pixelCount;
			int dataSize = pixelCount;
			buffer = null;
			try {
				buffer = readUnfiltered(this, size, pool);
				converter.Convert(buffer, 0, width, height);
				WriteColorInfo(writer, ColorSpace.Gray, null, compressedIccProfile, 8, renderingIntent, null);
				if (converter.HasAlphaZero()) {
					IFrameWriter maskWriter = writer.CreateStencilMask();
					using (DeflateWriteStream maskStream = new DeflateWriteStream(new DeflateOptions(8, 7, false, 2,
						0u), maskWriter.OpenDataStream(1, -1, -1, -1), false))
						maskStream.Write(buffer, maskOffset, ImageMath.GetRowByteCount(1, width) * height);
				}
				using (PredictorStream output = new PredictorStream(ColorType2.PngOptimum, 1, 8, width, new
					DeflateWriteStream(new DeflateOptions(8, 7, false, 2, 0u), writer.OpenDataStream(15,
						width, 1, 8), false), false)) output.Write(buffer, 0, dataSize);
				return;
			} finally { if (buffer != null) { pool.Return(buffer, false); } }
		}
		// Expands each grey-alpha pixel to four bytes so that the RGBA flattener can blend it
		// against the coloured background.
		WriteFlattenedRgb(writer, options, pool, (decoder, minimumSize, bufferPool) => {
			byte[] data = readUnfiltered(decoder, minimumSize, bufferPool);
			PixelConverter.Gray16ToBgra32.Convert(data, 0, decoder.width, decoder.height);
			return data;
		});
	}

	/// <summary>
	/// Keeps 16 bits per channel. The filtered rows are split into a grey plane and an alpha plane,
	/// each keeping its filter bytes, and the alpha plane becomes a 16-bit soft mask.
	/// </summary>
	void WriteGreyAlpha16(IFrameWriter writer, ArrayPool<byte> pool) {
		byte[] buffer;
		int size = GreyAlpha8To16Converter.Instance.GetStride(width) * height;
		// Raw rows hold 4 bytes per pixel plus the filter byte. Each 16-bit plane holds 2 bytes
		// per pixel plus the filter byte, and the alpha plane is placed at rawSize.
		int rawSize = (1 + 4 * width) * height;
		int planeSize = (1 + 2 * width) * height;
		buffer = pool.Rent(size);
		try {
			using (Stream data = OpenImageDataStream()) { StreamExtensions2.ReadFully(data, buffer, 0, rawSize); }
			GreyAlpha8To16Converter.Instance.Convert(buffer, 0, width, height);
			WriteColorInfo(writer, ColorSpace.Gray, null, compressedIccProfile, 16, renderingIntent,
				null);
			IFrameWriter maskWriter = writer.CreateSoftMask(16);
			using (DeflateWriteStream maskStream = new DeflateWriteStream(new DeflateOptions(8, 7, false, 2, 0u),
				maskWriter.OpenDataStream(15, width, 1, 16), false))
				maskStream.Write(buffer, rawSize, planeSize);
			using (DeflateWriteStream output = new DeflateWriteStream(new DeflateOptions(8, 7, false, 2, 0u),
				writer.OpenDataStream(15, width, 1, 16), false))
				output.Write(buffer, 0, planeSize);
		} finally { pool.Return(buffer, false); }
	}

	/// <summary>
	/// With version 14 or later and transparency kept, splits 8-bit RGBA rows into an RGB plane and
	/// an alpha soft mask, both still filtered. Otherwise it flattens onto the background through
	/// WriteFlattenedRgb.
	/// </summary>
	void WriteTruecolorAlpha(IFrameWriter writer, DecoderOptions options, ArrayPool<byte> pool,
		Func<PngDecoder, int, ArrayPool<byte>, byte[]> readFiltered,
		Func<PngDecoder, int, ArrayPool<byte>, byte[]> readUnfiltered) {
		if (options.GetPdfVersion() >= 14 && options.PreservesTransparency()) {
			byte[] buffer;
			int size = Rgb8To32Converter.Instance.GetStride(width) * height;
			// The alpha plane starts after the raw RGBA input. For example, width 2 and height 3
			// put it at 27; the RGB plane takes 21 bytes and the alpha plane 9.
			int alphaOffset = (1 + 4 * width) * height;
			int colorSize = (1 + 3 * width) * height;
			int alphaSize = (1 + width) * height;
			buffer = null;
			try {
				buffer = readFiltered(this, size, pool);
				Rgb8To32Converter.Instance.Convert(buffer, 0, width, height);
				WriteColorInfo(writer, ColorSpace.Rgb, null, compressedIccProfile, 8, renderingIntent, null);
				IFrameWriter maskWriter = writer.CreateSoftMask(8);
				using (DeflateWriteStream maskStream = new DeflateWriteStream(new DeflateOptions(8, 7, false, 2, 0u),
					maskWriter.OpenDataStream(15, width, 1, 8), false))
					maskStream.Write(buffer, alphaOffset, alphaSize);
				using (DeflateWriteStream output = new DeflateWriteStream(new DeflateOptions(8, 7, false, 2, 0u),
					writer.OpenDataStream(15, width, 3, 8), false))
					output.Write(buffer, 0, colorSize);
				return;
			} finally {
				if (buffer != null) { pool.Return(buffer, false); }
			}
		}
		WriteFlattenedRgb(writer, options, pool, readUnfiltered);
	}

	/// <summary>
	/// Blends four-byte pixels from readPixels onto the configured background, writes the result as
	/// 8-bit RGB, and adds a one-bit stencil for pixels that remain transparent. The buffer
	/// returned by readPixels is handed back to the pool here.
	/// </summary>
	void WriteFlattenedRgb(IFrameWriter writer, DecoderOptions options, ArrayPool<byte> pool,
		Func<PngDecoder, int, ArrayPool<byte>, byte[]> readPixels) {
		byte[] buffer;
		RgbaFlattener flattener;
		int pixelCount;
		PaletteEntry? background = options.GetBackgroundColor();
		flattener = new RgbaFlattener(background.HasValue, background.GetValueOrDefault());
		int size = flattener.GetStride(width) * height;
		pixelCount = width * height;
		// The flattener leaves 3 RGB bytes per pixel at the start and its mask bits from 4 *
		// pixelCount onward, past the 4-byte input.
		int maskOffset = 4 * pixelCount;
		int dataSize = 3 * pixelCount;
		buffer = null;
		try {
			buffer = readPixels(this, size, pool);
			flattener.Convert(buffer, 0, width, height);
			WriteColorInfo(writer, ColorSpace.Rgb, null, compressedIccProfile, 8, renderingIntent,
				null);
			if (flattener.HasTransparency()) {
				IFrameWriter maskWriter = writer.CreateStencilMask();
				using (DeflateWriteStream maskStream = new DeflateWriteStream(new DeflateOptions(8, 7, false, 2, 0u),
					maskWriter.OpenDataStream(1, -1, -1, -1), false))
					maskStream.Write(buffer, maskOffset, ImageMath.GetRowByteCount(1, width) * height);
			}
			// The flattened pixels carry no filter bytes, so PredictorStream filters them again
			// before deflating.
			using (PredictorStream output = new PredictorStream(ColorType2.PngOptimum, 3, 8, width, new DeflateWriteStream(new
				DeflateOptions(8, 7, false, 2, 0u), writer.OpenDataStream(15, width, 3, 8),
				false), false)) output.Write(buffer, 0, dataSize);
		} finally {
			if (buffer != null) { pool.Return(buffer, false); }
		}
	}

	/// <summary>
	/// Keeps 16-bit RGBA. It splits the filtered rows into a 16-bit RGB plane and a 16-bit alpha
	/// plane, which becomes a soft mask, with each plane keeping its filter bytes.
	/// </summary>
	void WriteTruecolorAlpha16(IFrameWriter writer, ArrayPool<byte> pool) {
		byte[] buffer;
		int size = Rgba16To64Converter.Instance.GetStride(width) * height;
		int rawSize = (1 + 8 * width) * height;
		int colorSize = (1 + 6 * width) * height;
		int alphaSize = (1 + 2 * width) * height;
		buffer = pool.Rent(size);
		try {
			using (Stream data = OpenImageDataStream()) { StreamExtensions2.ReadFully(data, buffer, 0, rawSize); }
			Rgba16To64Converter.Instance.Convert(buffer, 0, width, height);
			WriteColorInfo(writer, ColorSpace.Rgb, null, compressedIccProfile, 16, renderingIntent,
				null);
			IFrameWriter maskWriter = writer.CreateSoftMask(16);
			using (DeflateWriteStream maskStream = new DeflateWriteStream(new DeflateOptions(8, 7, false, 2, 0u),
				maskWriter.OpenDataStream(15, width, 1, 16), false))
				maskStream.Write(buffer, rawSize, alphaSize);
			using (DeflateWriteStream output = new DeflateWriteStream(new DeflateOptions(8, 7, false, 2, 0u),
				writer.OpenDataStream(15, width, 3, 16), false))
				output.Write(buffer, 0, colorSize);
		} finally { pool.Return(buffer, false); }
	}

	/// <summary>
	/// Chooses the write path from the header's colour type and bit depth. Colour types and bit
	/// depths not listed here write nothing.
	/// </summary>
	void IJpegInfo.WriteFrame(IFrameWriter writer, DecoderOptions options, ArrayPool<byte> pool) {
		ColorType colorType = pixelFormat.ColorType;
		int bitDepth = pixelFormat.BitDepth;
		switch (colorType) {
			case ColorType.Greyscale:
				switch (bitDepth) {
					case 1: case 2: case 4: case 8:
						WriteGreyscale(bitDepth, writer);
						break;
					case 16:
						// When GetPdfVersion is at least 15, the 16-bit data is copied as is;
						// otherwise it is reduced to 8 bits.
						if (options.GetPdfVersion() >= 15) {
							WriteGreyscale16(writer);
						} else { WriteGreyscale16As8(writer, pool); }
						break;
				}
				break;
			case ColorType.Truecolor:
				switch (bitDepth) {
					case 8:
						WriteTruecolor(writer);
						break;
					case 16:
						if (options.GetPdfVersion() >= 15) {
							WriteTruecolor16(writer);
						} else { WriteTruecolor16As8(writer, pool); }
						break;
				}
				break;
			case ColorType.Indexed: WriteIndexed(bitDepth, writer, options, pool); break;
			case ColorType.GreyscaleWithAlpha:
				switch (bitDepth) {
					case 8:
						// First reader: filtered 8-bit grey-alpha rows straight from the inflated
						// stream. Second reader: plain pixels from the ScanlineReader, 2 bytes
						// each.
						WriteGreyAlpha(writer, options, pool, (decoder, minimumSize, bufferPool) => {
							byte[] data = bufferPool.Rent(minimumSize);
							using (Stream input = decoder.OpenImageDataStream()) {
								int rawSize = (1 + 2 * decoder.width) * decoder.height;
								StreamExtensions2.ReadFully(input, data, 0, rawSize);
							}
							return data;
						}, (decoder, minimumSize, bufferPool) => {
							byte[] data = bufferPool.Rent(minimumSize);
							using (ScanlineReader reader = decoder.CreateScanlineReader()) {
								int pixelSize = 2 * decoder.width * decoder.height;
								StreamExtensions2.ReadFully(reader, data, 0, pixelSize);
							}
							return data;
						});
						break;
					case 16:
						// At version 15 or later, 16-bit grey-alpha keeps its depth whatever
						// PreservesTransparency says.
						if (options.GetPdfVersion() >= 15) {
							WriteGreyAlpha16(writer, pool);
						} else {
							WriteGreyAlpha(writer, options, pool, (decoder, minimumSize, bufferPool) => {
								int rawSize = (1 + 4 * decoder.width) * decoder.height;
								// The 16-bit raw rows can be larger than the 8-bit size
								// WriteGreyAlpha asks for. For example, width 10 needs 41 bytes
								// per row raw against 32 for the stride, so the larger of the two
								// is rented before reducing to 8 bits.
								byte[] data = bufferPool.Rent(Math.Max(minimumSize, rawSize));
								using (Stream input = decoder.OpenImageDataStream())
								{ StreamExtensions2.ReadFully(input, data, 0, rawSize); }
								GreyAlpha16To32Converter.Instance.Convert(data, 0, decoder.width, decoder.height);
								return data;
							}, (decoder, minimumSize, bufferPool) => {
								int pixelSize = 4 * decoder.width * decoder.height;
								byte[] data = bufferPool.Rent(Math.Max(minimumSize, pixelSize));
								using (ScanlineReader reader = decoder.CreateScanlineReader()) {
									StreamExtensions2.ReadFully(reader, data, 0, pixelSize);
								}
								Rgba16To32Converter.Instance.Convert(data, 0, decoder.width, decoder.height);
								return data;
							});
						}
						break;
				}
				break;
			case ColorType.TruecolorWithAlpha:
				switch (bitDepth) {
					case 8:
						WriteTruecolorAlpha(writer, options, pool, (decoder, minimumSize, bufferPool) => {
							byte[] data = bufferPool.Rent(minimumSize);
							using (Stream input = decoder.OpenImageDataStream()) {
								int rawSize = (1 + 4 * decoder.width) * decoder.height;
								StreamExtensions2.ReadFully(input, data, 0, rawSize);
							}
							return data;
						}, (decoder, minimumSize, bufferPool) => {
							byte[] data = bufferPool.Rent(minimumSize);
							using (ScanlineReader reader = decoder.CreateScanlineReader()) {
								int pixelSize = 4 * decoder.width * decoder.height;
								StreamExtensions2.ReadFully(reader, data, 0, pixelSize);
							}
							return data;
						});
						break;
					case 16:
						// 16-bit RGBA stays at 16 bits only with version 15 or later and
						// transparency kept; otherwise it is reduced to 8 bits and goes through
						// the 8-bit RGBA route.
						if (options.GetPdfVersion() >= 15 && options.PreservesTransparency()) {
							WriteTruecolorAlpha16(writer, pool);
						} else {
							WriteTruecolorAlpha(writer, options, pool, (decoder, minimumSize, bufferPool) => {
								int rawSize = (1 + 8 * decoder.width) * decoder.height;
								byte[] data = bufferPool.Rent(Math.Max(minimumSize, rawSize));
								using (Stream input = decoder.OpenImageDataStream())
								{ StreamExtensions2.ReadFully(input, data, 0, rawSize); }
								// Keeps each row's filter byte and the high byte of each 16-bit
								// channel, so the result has the 8-bit filtered layout that
								// readFiltered must return.
								Rgba8To32Converter.Instance.Convert(data, 0, decoder.width, decoder.height);
								return data;
							}, (decoder, minimumSize, bufferPool) => {
								int pixelSize = 8 * decoder.width * decoder.height;
								byte[] data = bufferPool.Rent(Math.Max(minimumSize,
									pixelSize));
								using (ScanlineReader reader = decoder.CreateScanlineReader()) {
									StreamExtensions2.ReadFully(reader, data, 0, pixelSize);
								}
								Rgba8To32FastConverter.Instance.Convert(data, 0, decoder.width, decoder.height);
								return data;
							});
						}
						break;
				}
				break;
			default:
				break;
		}
	}

	sealed partial class GreyscaleKeyFilter : PixelConverter {

		/// <summary>
		/// Splits the 16-bit key into high and low bytes to compare against big-endian samples. For
		/// example, key 0x1234 gives 0x12 and 0x34.
		/// </summary>
		public GreyscaleKeyFilter(int key) {
			keyHigh = (byte)(key >> 8);
			keyLow = (byte)key;
		}

		public bool HasKeyMatch() { return hasMatch; }

		/// <summary>
		/// Reads unfiltered 16-bit grey with no row bytes and writes one mask bit per pixel at the
		/// same offset, setting 1 where the sample equals the key. Each row is padded before the
		/// next one starts, to match the GetRowByteCount(1, width) rows that are written out.
		/// </summary>
		public override void Convert(byte[] data, int offset, int width, int height) {
			int position = offset;
			BitCursor mask = new BitCursor(data, offset, 7);
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {
					if (data[position] == keyHigh && data[position + 1] == keyLow) {
						mask.Bit = 1;
						hasMatch = true;
					} else {
						mask.Bit = 0;
					}
					position += 2;
					mask.AdvanceBit();
				}
				mask.PadBits(1);
			}
		}

	}

	sealed partial class TruecolorKeyFilter : PixelConverter {

		/// <summary>
		/// Each of the three 16-bit key samples is split into big-endian high and low bytes.
		/// </summary>
		public TruecolorKeyFilter(int red, int green, int blue) {
			redHigh = (byte)(red >> 8);
			redLow = (byte)red;
			greenHigh = (byte)(green >> 8);
			greenLow = (byte)green;
			blueHigh = (byte)(blue >> 8);
			blueLow = (byte)blue;
		}

		public bool HasKeyMatch() { return hasMatch; }

		/// <summary>
		/// Same as the greyscale key filter, but over 6-byte pixels; all three channels must match
		/// for a mask bit of 1.
		/// </summary>
		public override void Convert(byte[] data, int offset, int width, int height) {
			int position = offset;
			BitCursor mask = new BitCursor(data, offset, 7);
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {
					if (data[position] == redHigh && data[position + 1] == redLow && data[position + 2] ==
						greenHigh && data[position + 3] == greenLow && data[position + 4] == blueHigh &&
						data[position + 5] == blueLow) {
						mask.Bit = 1;
						hasMatch = true;
					} else {
						mask.Bit = 0;
					}
					position += 6;
					mask.AdvanceBit();
				}
				mask.PadBits(1);
			}
		}

	}

	sealed partial class GreyAlpha8To32Converter : PixelConverter {

		public GreyAlpha8To32Converter() {}

		static GreyAlpha8To32Converter() {
			Instance = new GreyAlpha8To32Converter();
		}

		public override int GetStride(int width) {
			// Covers the raw input row (1 + 2 * width) plus an alpha-plane row (1 + width) placed
			// after all the raw rows.
			return 2 + 3 * width;
		}

		/// <summary>
		/// Compacts each filtered grey-alpha row in place into a grey row and copies the alpha
		/// bytes into a second plane after the raw data. Both rows keep the original filter byte.
		/// </summary>
		public override void Convert(byte[] data, int offset, int width, int height) {
			int row = 0;
			int source = offset;
			int target = offset;
			int alphaTarget = offset + (1 + 2 * width) * height;
			for (; row < height; row++) {
				byte filter = data[source++];
				data[target++] = filter;
				data[alphaTarget++] = filter;
				for (int x = 0; x < width; x++) {
					data[target] = data[source];
					data[alphaTarget] = data[source + 1];
					source += 2;
					target++;
					alphaTarget++;
				}
			}
		}

	}

	sealed partial class GreyAlpha16To32Converter : PixelConverter {

		public GreyAlpha16To32Converter() {}

		static GreyAlpha16To32Converter() {
			Instance = new GreyAlpha16To32Converter();
		}

		public override int GetStride(int width) {
			// This is the full 16-bit grey-alpha raw row; the 8-bit output of 1 + 2 * width per
			// row fits inside it.
			return 1 + 4 * width;
		}

		/// <summary>
		/// Keeps each row's filter byte and the high bytes of grey and alpha (bytes 0 and 2 of each
		/// 4-byte pixel). The result is the filtered 8-bit grey-alpha layout, in place.
		/// </summary>
		public override void Convert(byte[] data, int offset, int width, int height) {
			int row = 0;
			int source = offset;
			int target = offset;
			for (; row < height; row++) {
				data[target++] = data[source++];
				for (int x = 0; x < width; x++) {
					data[target] = data[source];
					data[target + 1] = data[source + 2];
					source += 4;
					target += 2;
				}
			}
		}

	}

	sealed partial class Rgba16To64Converter : PixelConverter {

		public Rgba16To64Converter() {}

		static Rgba16To64Converter() {
			Instance = new Rgba16To64Converter();
		}

		public override int GetStride(int width) {
			// Covers the raw row (1 + 8 * width) plus a 16-bit alpha-plane row (1 + 2 * width)
			// stored after all the raw rows.
			return 2 + 10 * width;
		}

		/// <summary>
		/// Splits filtered 16-bit RGBA rows into a 6-byte-per-pixel RGB plane compacted in place
		/// and a 2-byte alpha plane after the raw data. Each row of both planes repeats the source
		/// row's filter byte.
		/// </summary>
		public override void Convert(byte[] data, int offset, int width, int height) {
			int row = 0;
			int source = offset;
			int target = offset;
			int alphaTarget = offset + (1 + 8 * width) * height;
			for (; row < height; row++) {
				byte filter = data[source++];
				data[target++] = filter;
				data[alphaTarget++] = filter;
				for (int x = 0; x < width; x++) {
					data[target] = data[source];
					data[target + 1] = data[source + 1];
					data[target + 2] = data[source + 2];
					data[target + 3] = data[source + 3];
					data[target + 4] = data[source + 4];
					data[target + 5] = data[source + 5];
					data[alphaTarget] = data[source + 6];
					data[alphaTarget + 1] = data[source + 7];
					source += 8;
					target += 6;
					alphaTarget += 2;
				}
			}
		}

	}

	sealed partial class PaletteAlphaConverter : PixelConverter {

		/// <summary>
		/// The background is blended only when it is a pure grey (equal red, green and blue).
		/// Otherwise backgroundGrey stays at its default while blending is still enabled;
		/// WriteGreyAlpha only uses this class for no background or a zero-saturation one.
		/// </summary>
		public PaletteAlphaConverter(bool hasBackground, PaletteEntry background) {
			blendWithBackground = hasBackground;
			byte alpha, red, green, blue;
			if (hasBackground && background.TryGetComponents(out alpha, out red, out green, out blue) && red
				== green && red == blue) {
				backgroundGrey = red;
			}
		}

		public bool HasAlphaZero() { return hasTransparentPixels; }

		public override int GetStride(int width) {
			// Two input bytes per pixel, plus one row of stencil bits (one bit per pixel, rounded
			// up to whole bytes) for each row.
			return 2 * width + ImageMath.GetRowByteCount(1, width);
		}

		public override void Convert(byte[] data, int offset, int width, int height) {
			int source = offset;
			int target = offset;
			int x, y;
			byte alpha;
			double opacity, transparency;
			// Mask bits start right after the 2 * width * height input bytes, so they never
			// overlap the grey values being compacted at the front.
			BitCursor mask = new BitCursor(data, offset + 2 * width * height, 7);
			for (y = 0; y < height; y++) {
				for (x = 0; x < width; x++) {
					alpha = data[source + 1];
					// Fully transparent pixels keep their grey value and are hidden by the stencil
					// instead of being blended.
					if (alpha == 0) {
						data[target] = data[source];
						mask.Bit = 1;
						hasTransparentPixels = true;
					} else {
						if (alpha == 255) {
							data[target] = data[source];
						} else if (blendWithBackground) {
							// Blends linearly with rounding. For example, alpha 128, grey 200 and
							// background 255 give 0.498 * 255 + 0.502 * 200 + 0.5, about 227.9,
							// stored as 227.
							opacity = alpha / 255d;
							transparency = 1d - opacity;
							data[target] = (byte)(transparency * backgroundGrey + opacity * data[source] + 0.5
								);
						} else {
							data[target] = data[source];
						}
						mask.Bit = 0;
					}
					source += 2;
					target++;
					mask.AdvanceBit();
				}
				mask.PadBits(1);
			}
		}

	}

	sealed partial class Rgba16To32Converter : PixelConverter {

		public Rgba16To32Converter() {}

		static Rgba16To32Converter() {
			Instance = new Rgba16To32Converter();
		}


		public override int GetStride(int width) {
			return 4 * width;
		}

		/// <summary>
		/// Keeps the high byte of each 16-bit value in unfiltered 4-byte pixels (grey and alpha),
		/// giving 2 bytes per pixel in place with no row bytes.
		/// </summary>
		public override void Convert(byte[] data, int offset, int width, int height) {
			int row = 0;
			int source = offset;
			int target = offset;
			for (; row < height; row++) {
				for (int x = 0; x < width; x++) {
					data[target] = data[source];
					data[target + 1] = data[source + 2];
					source += 4;
					target += 2;
				}
			}
		}

	}

	sealed partial class Rgba8To32Converter : PixelConverter {

		public Rgba8To32Converter() {}

		static Rgba8To32Converter() {
			Instance = new Rgba8To32Converter();
		}

		public override int GetStride(int width) {
			return 1 + 8 * width;
		}

		/// <summary>
		/// Keeps each row's filter byte and the high byte of each of the four 16-bit channels,
		/// turning 8-byte pixels into 4-byte pixels in place.
		/// </summary>
		public override void Convert(byte[] data, int offset, int width, int height) {
			int row = 0;
			int source = offset;
			int target = offset;
			for (; row < height; row++) {
				data[target++] = data[source++];
				for (int x = 0; x < width; x++) {
					data[target] = data[source];
					data[target + 1] = data[source + 2];
					data[target + 2] = data[source + 4];
					data[target + 3] = data[source + 6];
					source += 8;
					target += 4;
				}
			}
		}

	}

	sealed partial class Greyscale16To8Converter : PixelConverter {

		public Greyscale16To8Converter() {}

		static Greyscale16To8Converter() {
			Instance = new Greyscale16To8Converter();
		}

		public override int GetStride(int width) {
			return 1 + 2 * width;
		}

		/// <summary>
		/// Keeps each row's filter byte and the high byte of each 16-bit sample. Because filters
		/// are bytewise, the result is still validly filtered 8-bit grey.
		/// </summary>
		public override void Convert(byte[] data, int offset, int width, int height) {
			int row = 0;
			int source = offset;
			int target = offset;
			for (; row < height; row++) {
				data[target++] = data[source++];
				for (int x = 0; x < width; x++) {
					data[target] = data[source];
					source += 2;
					target++;
				}
			}
		}

	}

	sealed partial class Rgb8To32Converter : PixelConverter {

		public Rgb8To32Converter() {}

		static Rgb8To32Converter() {
			Instance = new Rgb8To32Converter();
		}

		public override int GetStride(int width) {
			// Covers the raw RGBA row (1 + 4 * width) plus an alpha row (1 + width) stored after
			// all the raw rows.
			return 2 + 5 * width;
		}

		/// <summary>
		/// Splits filtered 8-bit RGBA rows into an RGB plane compacted in place and an alpha plane
		/// after the raw data. The filter byte is repeated in both.
		/// </summary>
		public override void Convert(byte[] data, int offset, int width, int height) {
			int row = 0;
			int source = offset;
			int target = offset;
			int alphaTarget = offset + (1 + 4 * width) * height;
			for (; row < height; row++) {
				byte filter = data[source++];
				data[target++] = filter;
				data[alphaTarget++] = filter;
				for (int x = 0; x < width; x++) {
					data[target] = data[source];
					data[target + 1] = data[source + 1];
					data[target + 2] = data[source + 2];
					data[alphaTarget] = data[source + 3];
					source += 4;
					target += 3;
					alphaTarget++;
				}
			}
		}

	}

	sealed partial class Rgba8To32FastConverter : PixelConverter {

		public Rgba8To32FastConverter() {}

		static Rgba8To32FastConverter() {
			Instance = new Rgba8To32FastConverter();
		}

		public override int GetStride(int width) {
			return 8 * width;
		}

		/// <summary>
		/// Same as Rgba8To32Converter but for unfiltered data, so there is no row byte to carry
		/// across.
		/// </summary>
		public override void Convert(byte[] data, int offset, int width, int height) {
			int row = 0;
			int source = offset;
			int target = offset;
			for (; row < height; row++) {
				for (int x = 0; x < width; x++) {
					data[target] = data[source];
					data[target + 1] = data[source + 2];
					data[target + 2] = data[source + 4];
					data[target + 3] = data[source + 6];
					source += 8;
					target += 4;
				}
			}
		}

	}

	sealed partial class Rgb16To8Converter : PixelConverter {

		public Rgb16To8Converter() {}

		static Rgb16To8Converter() {
			Instance = new Rgb16To8Converter();
		}

		public override int GetStride(int width) {
			return 1 + 6 * width;
		}

		/// <summary>
		/// Keeps each row's filter byte and the high byte of each 16-bit red, green and blue
		/// sample, turning 6-byte pixels into 3 bytes in place.
		/// </summary>
		public override void Convert(byte[] data, int offset, int width, int height) {
			int row = 0;
			int source = offset;
			int target = offset;
			for (; row < height; row++) {
				data[target++] = data[source++];
				for (int x = 0; x < width; x++) {
					data[target] = data[source];
					data[target + 1] = data[source + 2];
					data[target + 2] = data[source + 4];
					source += 6;
					target += 3;
				}
			}
		}

	}

	sealed partial class GreyAlpha8To16Converter : PixelConverter {

		public GreyAlpha8To16Converter() {}

		static GreyAlpha8To16Converter() {
			Instance = new GreyAlpha8To16Converter();
		}

		public override int GetStride(int width) {
			// Covers the raw 16-bit grey-alpha row (1 + 4 * width) plus a 16-bit alpha row (1 + 2
			// * width) stored after all the raw rows.
			return 2 + 6 * width;
		}

		/// <summary>
		/// Splits filtered 16-bit grey-alpha rows into a 2-byte grey plane compacted in place and a
		/// 2-byte alpha plane after the raw data. Both keep the row's filter byte.
		/// </summary>
		public override void Convert(byte[] data, int offset, int width, int height) {
			int row = 0;
			int source = offset;
			int target = offset;
			int alphaTarget = offset + (1 + 4 * width) * height;
			for (; row < height; row++) {
				byte filter = data[source++];
				data[target++] = filter;
				data[alphaTarget++] = filter;
				for (int x = 0; x < width; x++) {
					data[target] = data[source];
					data[target + 1] = data[source + 1];
					data[alphaTarget] = data[source + 2];
					data[alphaTarget + 1] = data[source + 3];
					source += 4;
					target += 2;
					alphaTarget += 2;
				}
			}
		}
	}
}
