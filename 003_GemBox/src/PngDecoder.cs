/*
 * Reads a PNG stream's chunk list once during construction, keeping the header values, palette,
 * transparency, colour profile, rendering intent and resolution, and remembering where each
 * image-data chunk sits instead of loading pixels. Decoding later inflates the remembered chunks
 * in order, undoes the per-row filters and hands rows to the base decoder's conversion maps.
 * WriteTo re-emits the same image through a PngWriter, copying the compressed data unchanged where
 * the format is kept and rebuilding rows where 16-bit samples must be narrowed or alpha must go to
 * a separate alpha image or a mask. All of these paths read from the stream captured by the base
 * class, so the stream must stay open and seekable for as long as the decoder is used.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Holds one frame only, and every frame index except 0 is ignored by the getters. The fields below
/// are filled by the constructor and then only read.
/// </summary>
internal sealed class PngDecoder : ImageDecoderBase<ColorFormat>, IImageInfo
{
	/// <summary>
	/// Maps each PNG colour type and bit depth to the pixel format a decode produces; shared by all
	/// instances.
	/// </summary>
	private static readonly IDictionary<ColorFormat, PixelFormat> formatMap;
	/// <summary>
	/// Maps target pixel formats to the PNG colour format they come from, with the filter to run on
	/// the way; several pixel formats may share one colour format.
	/// </summary>
	private static readonly BidirectionalMap<PixelFormat, ColorFormat> conversionMap;

	private int width;
	private int height;
	private double resolutionX;
	private double resolutionY;
	private ColorFormat colorFormat;
	private Color32[] palette;
	/// <summary>
	/// The iCCP payload, still deflate-compressed; null when the chunk is absent or its declared
	/// length does not fit the stream.
	/// </summary>
	private byte[] compressedProfile;
	private RenderingIntent? renderingIntent;
	/// <summary>
	/// Starts at 12 and drops to 0 when the header uses a non-zero compression, filter or interlace
	/// method.
	/// </summary>
	private int compatibilityLevel;
	/// <summary>
	/// Chunk records for the IDAT chunks, in stream order, because the compressed stream only makes
	/// sense when their data is joined in that order.
	/// </summary>
	private List<PngChunk> dataChunks;
	/// <summary>
	/// One 16-bit sample for greyscale or three for truecolour, taken from tRNS; null when there is
	/// none.
	/// </summary>
	private int[] transparentKey;
	/// <summary>
	/// Per-entry palette alphas, kept only when at least one entry is not fully opaque.
	/// </summary>
	private byte[] paletteAlpha;
	private bool hasStandardHeader;

	internal PngDecoder(Stream stream) : base(stream, ImageFormat.Png)
	{
		// NaN marks "no pHYs chunk seen"; the getters return it as is.
		resolutionX = Double.NaN;
		resolutionY = Double.NaN;
		compatibilityLevel = 12;
		dataChunks = new List<PngChunk>();
		Initialize(false);
		// Each yielded chunk leaves the stream at the first byte of its data, so every case reads
		// its fields straight from the stream; the enumerator moves to the next chunk's start
		// itself, so a case may read less than the whole chunk.
		foreach (PngChunk chunk in EnumerateChunks(stream, 0, stream.Length))
		{
			switch (chunk.GetChunkType())
			{
			case ChunkType.IHDR:
				width = StreamUtil.ReadInt32(stream);
				height = StreamUtil.ReadInt32(stream);
				// The IHDR byte after width and height is the bit depth and the next is the colour
				// type, the order this constructor expects.
				colorFormat = new ColorFormat(stream.ReadByte(), (ColorType)stream.ReadByte());
				// The three remaining IHDR bytes are compression, filter and interlace method;
				// because of the && short-circuit, reading stops at the first non-zero byte, which
				// does no harm since the enumerator repositions the stream.
				if (stream.ReadByte() == 0 && stream.ReadByte() == 0 && stream.ReadByte() == 0) { hasStandardHeader = true; }
				else { compatibilityLevel = 0; }
				break;
			case ChunkType.PLTE:
				// A PLTE in a non-indexed image is skipped. Each entry is three bytes, so a
				// 48-byte chunk gives 16 colours with alpha set to 255; a length that is not a
				// multiple of three drops the trailing bytes.
				if (colorFormat.ColorType == ColorType.Indexed)
				{
					palette = new Color32[chunk.GetLength() / 3];
					for (int index = 0; index < palette.Length; ++index) { palette[index] = new Color32(255, (byte)stream.ReadByte(), (byte)stream.ReadByte(), (byte)stream.ReadByte()); }
				}
				break;
			case ChunkType.IDAT: dataChunks.Add(chunk); break;
			case ChunkType.tRNS:
				switch (colorFormat.ColorType)
				{
				case ColorType.Greyscale: transparentKey = new int[] { StreamUtil.ReadUInt16(stream) }; break;
				case ColorType.Truecolor: transparentKey = new int[] { StreamUtil.ReadUInt16(stream), StreamUtil.ReadUInt16(stream), StreamUtil.ReadUInt16(stream) }; break;
				case ColorType.Indexed:
					// tRNS for an indexed image is ignored when no palette has been read yet.
					if (palette == null) { break; }
					bool hasAlpha = false;
					// A tRNS may list fewer alphas than palette entries; entries past its end stay
					// opaque. Example: 16 colours and a 4-byte tRNS give 4 alphas.
					paletteAlpha = new byte[Math.Min(chunk.GetLength(), palette.Length)];
					for (int i = 0; i < paletteAlpha.Length; ++i)
					{
						byte alpha = (byte)stream.ReadByte();
						paletteAlpha[i] = alpha;
						if (alpha != 255)
						{
							palette[i] = palette[i].WithAlpha(alpha);
							hasAlpha = true;
						}
					}
					// An all-opaque tRNS is treated as no transparency, so WriteIndexed takes its
					// plain copy path.
					if (!hasAlpha) { paletteAlpha = null; }
					break;
				}
				break;
			case ChunkType.iCCP:
				string profileName = StreamUtil.ReadNullTerminatedString(stream);
				stream.ReadByte();
				// Two bytes are subtracted for the name's terminating zero and the
				// compression-method byte read above. Example: a 120-byte chunk whose name has 5
				// characters leaves 113 compressed bytes.
				int profileLength = chunk.GetLength() - profileName.Length - 2;
				// A negative length or one running past the stream end leaves compressedProfile
				// null.
				if (profileLength >= 0 && profileLength <= stream.Length - stream.Position)
				{
					compressedProfile = new byte[profileLength];
					StreamUtil.ReadExactly(stream, compressedProfile);
				}
				break;
			case ChunkType.sRGB: renderingIntent = (RenderingIntent)stream.ReadByte(); break;
			case ChunkType.pHYs:
				int pixelsPerUnitX = StreamUtil.ReadInt32(stream);
				int pixelsPerUnitY = StreamUtil.ReadInt32(stream);
				double unitSize;
				switch (stream.ReadByte())
				{
				// A PNG unit byte of 0 means the unit is unknown, 1 means metre; 0.0254 is the
				// number of metres in an inch, and any other byte gets -1.
				case 0: unitSize = 0d; break;
				case 1: unitSize = 0.0254; break;
				default: unitSize = -1d; break;
				}
				ImageFrame.ConvertResolution(pixelsPerUnitX, pixelsPerUnitY, unitSize, out resolutionX, out resolutionY);
				break;
			}
		}
	}

	static PngDecoder()
	{
		// Grey-with-alpha decodes to the same four-channel formats as truecolour-with-alpha;
		// DecodePixels widens those rows afterwards with GetExpandFilter.
		formatMap = new Dictionary<ColorFormat, PixelFormat>
		{
			{ new ColorFormat(ColorType.Greyscale, 1), PixelFormat.BlackWhite },
			{ new ColorFormat(ColorType.Greyscale, 2), PixelFormat.Gray2 },
			{ new ColorFormat(ColorType.Greyscale, 4), PixelFormat.Gray4 },
			{ new ColorFormat(ColorType.Greyscale, 8), PixelFormat.Gray8 },
			{ new ColorFormat(ColorType.Greyscale, 16), PixelFormat.Gray16 },
			{ new ColorFormat(ColorType.Indexed, 1), PixelFormat.Indexed1 },
			{ new ColorFormat(ColorType.Indexed, 2), PixelFormat.Indexed2 },
			{ new ColorFormat(ColorType.Indexed, 4), PixelFormat.Indexed4 },
			{ new ColorFormat(ColorType.Indexed, 8), PixelFormat.Indexed8 },
			{ new ColorFormat(ColorType.Truecolor, 8), PixelFormat.Rgb24 },
			{ new ColorFormat(ColorType.TruecolorWithAlpha, 8), PixelFormat.Bgra32 },
			{ new ColorFormat(ColorType.Truecolor, 16), PixelFormat.Rgb48 },
			{ new ColorFormat(ColorType.TruecolorWithAlpha, 16), PixelFormat.Rgba64 },
			{ new ColorFormat(ColorType.GreyscaleWithAlpha, 8), PixelFormat.Bgra32 },
			{ new ColorFormat(ColorType.GreyscaleWithAlpha, 16), PixelFormat.Rgba64 },
		};
		BidirectionalMap<PixelFormat, ColorFormat> map = new BidirectionalMap<PixelFormat, ColorFormat>();
		map.Add(PixelFormat.BlackWhite, new ColorFormat(ColorType.Greyscale, 1));
		map.Add(PixelFormat.Gray2, new ColorFormat(ColorType.Greyscale, 2));
		map.Add(PixelFormat.Gray4, new ColorFormat(ColorType.Greyscale, 4));
		map.Add(PixelFormat.Gray8, new ColorFormat(ColorType.Greyscale, 8));
		// 16-bit PNG samples are big-endian, so 16-bit targets go through a swap filter.
		map.AddWithFilter(PixelFormat.Gray16, new ColorFormat(ColorType.Greyscale, 16), PixelFilter.SwapGray16);
		map.Add(PixelFormat.Indexed1, new ColorFormat(ColorType.Indexed, 1));
		map.Add(PixelFormat.Indexed2, new ColorFormat(ColorType.Indexed, 2));
		map.Add(PixelFormat.Indexed4, new ColorFormat(ColorType.Indexed, 4));
		map.Add(PixelFormat.Indexed8, new ColorFormat(ColorType.Indexed, 8));
		map.Add(PixelFormat.Rgb24, new ColorFormat(ColorType.Truecolor, 8));
		map.AddWithFilter(PixelFormat.Bgra32, new ColorFormat(ColorType.TruecolorWithAlpha, 8), PixelFilter.RgbaToBgra);
		// Premultiplied and CMYK targets reuse an existing colour format and differ only in the
		// filter chain applied after decoding.
		map.AddWithFilter(PixelFormat.Pbgra32, new ColorFormat(ColorType.TruecolorWithAlpha, 8), PixelFilter.Combine(PixelFilter.RgbaToBgra, PixelFilter.Premultiply));
		map.AddWithFilter(PixelFormat.Rgb48, new ColorFormat(ColorType.Truecolor, 16), PixelFilter.SwapRgb48);
		map.AddWithFilter(PixelFormat.Rgba64, new ColorFormat(ColorType.TruecolorWithAlpha, 16), PixelFilter.SwapRgba64);
		map.AddWithFilter(PixelFormat.Prgba64, new ColorFormat(ColorType.TruecolorWithAlpha, 16), PixelFilter.Combine(PixelFilter.SwapRgba64, PixelFilter.Premultiply64));
		map.AddWithFilter(PixelFormat.Cmyk32, new ColorFormat(ColorType.Truecolor, 8), PixelFilter.Combine(PixelFilter.RgbToCmyk, PixelFilter.InvertCmyk));
		conversionMap = map;
	}

	/// <summary>
	/// True only when the IHDR's compression, filter and interlace bytes were all zero; stays false
	/// when no IHDR was read.
	/// </summary>
	public bool HasStandardHeader()
	{
		return hasStandardHeader;
	}

	/// <summary>
	/// Yields chunk records between start and end if the stream at start carries the expected
	/// signature; otherwise yields nothing. As an iterator, nothing moves until the first MoveNext,
	/// and the saved position is restored only after the loop ends by itself.
	/// </summary>
	internal static IEnumerable<PngChunk> EnumerateChunks(Stream stream, long start, long end)
	{
		long savedPosition = stream.Position;
		stream.Position = start;
		if (StreamUtil.MatchesSignature(stream, ChunkNames.GetString(-1745545338), false))
		{
			long position = stream.Position;
			// Each chunk is a 4-byte length, a 4-byte type, its data and a 4-byte CRC, so the next
			// chunk starts 12 + length bytes later; a chunk of length 20 at position 33 is
			// followed by one at 65.
			while (position < end)
			{
				int length = StreamUtil.ReadInt32(stream);
				// A negative length, which an int read of a value at or above 2^31 produces, stops
				// the walk.
				if (length < 0) { break; }
				// The record keeps the chunk's start, so data begins at that position + 8; at this
				// point the stream is already there for the caller.
				yield return new PngChunk(position, length, (ChunkType)StreamUtil.ReadInt32(stream));
				position += 12 + length;
				// Seeking from the stored position keeps the walk correct no matter how far the
				// caller read into the chunk data.
				stream.Position = position;
			}
		}
		stream.Position = savedPosition;
	}

	protected override int FrameCount()
	{
		return 1;
	}

	protected override void GetDimensions(int index, out int frameWidth, out int frameHeight)
	{
		frameWidth = width;
		frameHeight = height;
	}

	protected override void GetResolution(int index, out double horizontal, out double vertical)
	{
		horizontal = resolutionX;
		vertical = resolutionY;
	}

	protected override Color32[] GetPalette(int index)
	{
		return palette;
	}

	/// <summary>
	/// Inflates the stored iCCP bytes on each call; IImageInfo.GetIccProfile returns them still
	/// compressed instead.
	/// </summary>
	protected override byte[] GetEmbeddedProfile(int index)
	{
		if (compressedProfile != null)
		{
			using (MemoryStream source = new MemoryStream(compressedProfile))
			using (InflaterStream inflater = new InflaterStream(source, false))
				return CompressionUtil.ReadAll(inflater);
		}
		return null;
	}

	internal override ThumbnailData GetThumbnail()
	{
		return null;
	}

	internal override FrameMetadata GetFrameMetadata(int index)
	{
		return null;
	}

	/// <summary>
	/// Encodes the current frame into an in-memory PNG of the requested pixel format and returns a
	/// new decoder over it; the memory stream stays undisposed because the returned decoder reads
	/// from it.
	/// </summary>
	internal override ImageFrame ConvertToPixelFormat(int index, PixelFormat pixelFormat)
	{
		MemoryStream stream = new MemoryStream();
		using (PngEncoder encoder = new PngEncoder(stream))
			encoder.Encode(GetSource().GetFrame(index), null, pixelFormat, null, null);
		stream.Position = 0L;
		return new PngDecoder(stream);
	}

	protected override IDictionary<ColorFormat, PixelFormat> GetFormatMap()
	{
		return formatMap;
	}

	protected override BidirectionalMap<PixelFormat, ColorFormat> GetConversionMap()
	{
		return conversionMap;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected override HashSet<ImageDecoderBase<ColorFormat>.Feature> UnsupportedKeys
	{
		get
		{
			// Always throws when read.
			throw new NotSupportedException();
		}
	}

	protected override int GetBitsPerPixel(ColorFormat format)
	{
		return format.GetBitsPerPixel();
	}

	protected override ColorFormat GetColorFormat(int index)
	{
		return colorFormat;
	}

	/// <summary>
	/// Direct mode unfilters rows straight into the caller's buffer; otherwise they go through a
	/// pooled buffer of stride × height bytes and PixelConverter writes the result out. In both
	/// cases grey-with-alpha rows are then widened in place.
	/// </summary>
	protected override bool DecodePixels(int index, ArraySegment<byte> pixels, ColorFormat format, DecodeOptions options, ArrayPool<byte> memoryPool)
	{
		if (options.IsDirect())
		{
			using (PngUnfilterStream data = OpenUnfilteredData())
				StreamUtil.ReadFully(data, pixels.Array, pixels.Offset, pixels.Count);
		}
		else
		{
			int size = RowLayout.GetStride(format.GetBitsPerPixel(), width) * height;
			// ArrayPool may hand back a longer array; only the first size bytes are filled and
			// read, and the array is returned without clearing.
			byte[] buffer = memoryPool.Rent(size);
			try
			{
				using (PngUnfilterStream data = OpenUnfilteredData())
					StreamUtil.ReadFully(data, buffer, 0, size);
				PixelConverter.Convert(buffer, 0, pixels.Array, pixels.Offset, width, options, format.GetBitsPerPixel());
			}
			finally
			{ memoryPool.Return(buffer, false); }
		}
		// Non-null only for grey-with-alpha at 8 or 16 bits; for every other format the bytes
		// already match the target layout.
		PixelFilter filter = GetExpandFilter(colorFormat);
		if (filter != null) { filter.Apply(pixels.Array, pixels.Offset, width, height); }
		return true;
	}

	private PngUnfilterStream OpenUnfilteredData()
	{
		// Undoes the per-row PNG filters using the channel count and bit depth, since the filter
		// step works on whole bytes per pixel.
		return new PngUnfilterStream(colorFormat.GetChannelCount(), colorFormat.BitDepth, width, OpenImageData(), false);
	}

	private Stream OpenImageData()
	{
		// Joins the IDAT data segments into one stream and inflates it; the result is still
		// filtered, with one filter-type byte before each row.
		return new InflaterStream(new ConcatenatedStream(dataChunks.ConvertAll<KeyValuePair<long, long>>(DelegateCache.Instance.GetDataSegment).ToArray(), GetStream(), true), false);
	}

	private static PixelFilter GetExpandFilter(ColorFormat format)
	{
		if (format.ColorType == ColorType.GreyscaleWithAlpha)
		{
			switch (format.BitDepth)
			{
			case 8: return PixelFilter.ExpandGrayAlpha;
			case 16: return PixelFilter.ExpandGrayAlpha16;
			}
		}
		return null;
	}

	int IImageInfo.GetCompatibilityLevel()
	{
		return compatibilityLevel;
	}

	int IImageInfo.GetWidth()
	{
		return width;
	}

	int IImageInfo.GetHeight()
	{
		return height;
	}

	double IImageInfo.GetResolutionX()
	{
		return resolutionX;
	}

	double IImageInfo.GetResolutionY()
	{
		return resolutionY;
	}

	byte[] IImageInfo.GetMetadata()
	{
		return null;
	}

	bool IImageInfo.HasFrame(int index)
	{
		return index == 0;
	}

	byte[] IImageInfo.GetIccProfile(out bool compressed)
	{
		compressed = compressedProfile != null;
		return compressedProfile;
	}

	/// <summary>
	/// Writes the colour information, bit depth, then optional sRGB and tRNS. A rendering intent is
	/// written only when there is no profile, as PNG does not allow both chunks.
	/// </summary>
	private static void WriteHeaderChunks(PngWriter writer, PngColorMode mode, Color32[] colors, byte[] profile, int bitDepth, RenderingIntent? intent, int[] key)
	{
		// The profile travels compressed, so the flag passed is simply whether one exists.
		writer.WriteColorInfo(mode, colors, profile, profile != null);
		writer.WriteBitDepth(bitDepth);
		if (intent.HasValue && profile == null) { writer.WriteRenderingIntent(intent.GetValueOrDefault()); }
		if (key != null) { writer.WriteTransparency(key); }
	}

	/// <summary>
	/// Copies the original IDAT payloads byte for byte into the writer's data stream, skipping each
	/// chunk's 8-byte length and type prefix; the header chunks must already be written.
	/// </summary>
	private void CopyImageData(PngWriter writer)
	{
		using (Stream output = writer.OpenDataStream(15, width, colorFormat.GetChannelCount(), colorFormat.BitDepth))
		{
			foreach (PngChunk chunk in dataChunks)
			{
				// The position is reset for each chunk because chunks need not be adjacent and
				// Copy leaves the stream after the bytes it moved.
				GetStream().Position = chunk.GetPosition() + 8L;
				CompressionUtil.Copy(GetStream(), output, chunk.GetLength());
			}
		}
	}

	private void WriteGray(int bitDepth, PngWriter writer)
	{
		WriteHeaderChunks(writer, PngColorMode.Gray, null, compressedProfile, bitDepth, renderingIntent, transparentKey);
		CopyImageData(writer);
	}

	private void WriteGray16(PngWriter writer)
	{
		WriteHeaderChunks(writer, PngColorMode.Gray, null, compressedProfile, 16, renderingIntent, transparentKey);
		CopyImageData(writer);
	}

	/// <summary>
	/// Rewrites 16-bit grey as 8-bit. The transparency key is not passed to the header because,
	/// when pixels match it, transparency goes out as a separate mask instead.
	/// </summary>
	private void WriteGray16As8(PngWriter writer, ArrayPool<byte> memoryPool)
	{
		WriteHeaderChunks(writer, PngColorMode.Gray, null, compressedProfile, 8, renderingIntent, null);
		// With a key the buffer holds two halves: the first keeps the inflated rows for narrowing,
		// the second gets a copy that is unfiltered and then reused for the mask.
		int size = GrayscaleFilter.Instance.GetRowBufferSize(width) * height;
		byte[] buffer = memoryPool.Rent(transparentKey == null ? size : size * 2);
		try
		{
			using (Stream data = OpenImageData())
				StreamUtil.ReadFully(data, buffer, 0, size);
			if (transparentKey != null)
			{
				// The copy must happen before unfiltering, because GrayscaleFilter later needs the
				// first half untouched.
				Buffer.BlockCopy(buffer, 0, buffer, size, size);
				PngUnfilterStream.UnfilterInPlace(buffer, size, width, height, 1, 16);
				GrayscaleKeyFilter keyFilter = new GrayscaleKeyFilter(transparentKey[0]);
				keyFilter.Apply(buffer, size, width, height);
				if (keyFilter.NeedsMask())
				{
					PngWriter maskWriter = writer.CreateMaskWriter();
					// The mask is written from the second half, one bit per pixel padded per row.
					using (ZlibWriter output = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), maskWriter.OpenDataStream(1, -1, -1, -1), false))
						output.Write(buffer, size, RowLayout.GetStride(1, width) * height);
				}
			}
			GrayscaleFilter.Instance.Apply(buffer, 0, width, height);
			using (ZlibWriter output = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), writer.OpenDataStream(15, width, 1, 8), false))
				output.Write(buffer, 0, (1 + width) * height);
		}
		finally
		{ memoryPool.Return(buffer, false); }
	}

	private void WriteRgb24(PngWriter writer)
	{
		WriteHeaderChunks(writer, PngColorMode.Rgb, null, compressedProfile, 8, renderingIntent, transparentKey);
		CopyImageData(writer);
	}

	private void WriteRgb48(PngWriter writer)
	{
		WriteHeaderChunks(writer, PngColorMode.Rgb, null, compressedProfile, 16, renderingIntent, transparentKey);
		CopyImageData(writer);
	}

	/// <summary>
	/// Same as WriteRgb48As24's grey counterpart: the key is dropped from the header and, if
	/// matched, becomes a mask built from an unfiltered copy in the buffer's second half.
	/// </summary>
	private void WriteRgb48As24(PngWriter writer, ArrayPool<byte> memoryPool)
	{
		WriteHeaderChunks(writer, PngColorMode.Rgb, null, compressedProfile, 8, renderingIntent, null);
		int size = RgbFilter.Instance.GetRowBufferSize(width) * height;
		byte[] buffer = memoryPool.Rent(transparentKey == null ? size : size * 2);
		try
		{
			using (Stream data = OpenImageData())
				StreamUtil.ReadFully(data, buffer, 0, size);
			if (transparentKey != null)
			{
				Buffer.BlockCopy(buffer, 0, buffer, size, size);
				PngUnfilterStream.UnfilterInPlace(buffer, size, width, height, 3, 16);
				// The three key samples are red, green and blue in tRNS order.
				RgbKeyFilter keyFilter = new RgbKeyFilter(transparentKey[0], transparentKey[1], transparentKey[2]);
				keyFilter.Apply(buffer, size, width, height);
				if (keyFilter.NeedsMask())
				{
					PngWriter maskWriter = writer.CreateMaskWriter();
					using (ZlibWriter output = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), maskWriter.OpenDataStream(1, -1, -1, -1), false))
						output.Write(buffer, size, RowLayout.GetStride(1, width) * height);
				}
			}
			RgbFilter.Instance.Apply(buffer, 0, width, height);
			using (ZlibWriter output = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), writer.OpenDataStream(15, width, 3, 8), false))
				output.Write(buffer, 0, (1 + 3 * width) * height);
		}
		finally
		{ memoryPool.Return(buffer, false); }
	}

	/// <summary>
	/// Index data is always copied unchanged at the end; only alpha-bearing palettes need a pass
	/// over the pixels, to build an alpha image or a mask.
	/// </summary>
	private void WriteIndexed(int bitDepth, PngWriter writer, IDecodeSettings settings, ArrayPool<byte> memoryPool)
	{
		if (paletteAlpha != null)
		{
			PixelFilter unpack;
			switch (bitDepth)
			{
			case 1: unpack = PixelFilter.Unpack1; break;
			case 2: unpack = PixelFilter.Unpack2; break;
			case 4: unpack = PixelFilter.Unpack4; break;
			default: unpack = null; break;
			}
			// The buffer holds one byte per pixel, enough for both the packed read and the
			// unpacked result.
			int size = width * height;
			byte[] buffer = memoryPool.Rent(size);
			try
			{
				using (PngUnfilterStream data = OpenUnfilteredData())
					StreamUtil.ReadFully(data, buffer, 0, RowLayout.GetStride(bitDepth, width) * height);
				if (unpack != null) { unpack.Apply(buffer, 0, width, height); }
				// Writers at version 14 or later that accept a separate alpha get the palette
				// alphas as an 8-bit alpha image; others get the transparency flattened into the
				// palette and a mask.
				if (settings.GetVersion() >= 14 && settings.SupportsSeparateAlpha())
				{
					WriteHeaderChunks(writer, PngColorMode.Indexed, palette, compressedProfile, bitDepth, renderingIntent, null);
					new AlphaPaletteEncoder(paletteAlpha).Apply(buffer, 0, width, height);
					PngWriter alphaWriter = writer.CreateAlphaWriter(8);
					using (ScanlineWriter output = new ScanlineWriter(FilterKind.All, 1, 8, width, new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), alphaWriter.OpenDataStream(15, width, 1, 8), false), false))
						output.Write(buffer, 0, size);
				}
				else
				{
					Color32? background = settings.GetBackgroundColor();
					IndexedPixelEncoder encoder = new IndexedPixelEncoder(palette, paletteAlpha, background.GetValueOrDefault(DefaultColors.Fallback));
					encoder.Apply(buffer, 0, width, height);
					// The palette written is the encoder's output only when a background colour
					// was given; otherwise the original palette is written.
					WriteHeaderChunks(writer, PngColorMode.Indexed, background.HasValue ? encoder.GetOutputPalette() : palette, compressedProfile, bitDepth, renderingIntent, null);
					if (encoder.NeedsMask())
					{
						PngWriter maskWriter = writer.CreateMaskWriter();
						using (ZlibWriter output = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), maskWriter.OpenDataStream(1, -1, -1, -1), false))
							output.Write(buffer, 0, RowLayout.GetStride(1, width) * height);
					}
				}
			}
			finally
			{ memoryPool.Return(buffer, false); }
		}
		else
		{
			WriteHeaderChunks(writer, PngColorMode.Indexed, palette, compressedProfile, bitDepth, renderingIntent, null);
		}
		CopyImageData(writer);
	}

	private void WriteGrayAlpha(PngWriter writer, IDecodeSettings settings, ArrayPool<byte> memoryPool, Func<PngDecoder, int, ArrayPool<byte>, byte[]> readPixels, Func<PngDecoder, int, ArrayPool<byte>, byte[]> readFlattened)
	{
		// state keeps readFlattened so the RGB fallback, which receives state.ReadAsRgb, can reach
		// it.
		AlphaRowState state = new AlphaRowState();
		state.ReadPixels = readFlattened;
		if (settings.GetVersion() >= 14 && settings.SupportsSeparateAlpha())
		{
			int size = GrayAlphaFilter.Instance.GetRowBufferSize(width) * height;
			// GrayAlphaFilter leaves the grey rows first and the alpha rows after the first (1 +
			// 2w)·h bytes; for w = 10, h = 2 alpha starts at 42 and each plane is 22 bytes.
			int alphaOffset = (1 + 2 * width) * height;
			int rowBytes = (1 + width) * height;
			byte[] buffer = null;
			try
			{
				buffer = readPixels(this, size, memoryPool);
				GrayAlphaFilter.Instance.Apply(buffer, 0, width, height);
				WriteHeaderChunks(writer, PngColorMode.Gray, null, compressedProfile, 8, renderingIntent, null);
				PngWriter alphaWriter = writer.CreateAlphaWriter(8);
				using (ZlibWriter output = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), alphaWriter.OpenDataStream(15, width, 1, 8), false))
					output.Write(buffer, alphaOffset, rowBytes);
				using (ZlibWriter output = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), writer.OpenDataStream(15, width, 1, 8), false))
					output.Write(buffer, 0, rowBytes);
				return;
			}
			finally
			{
				if (buffer != null) { memoryPool.Return(buffer, false); }
			}
		}
		Color32? background = settings.GetBackgroundColor();
		// Without a background, or with one whose colour space kind is 0, the output can stay
		// grey; any other background forces a flattened RGB write.
		if (!background.HasValue || (int)background.GetValueOrDefault().GetColorSpace().GetKind() == 0)
		{
			GrayKeyFilter filter = new GrayKeyFilter(background.HasValue, background.GetValueOrDefault());
			int size = filter.GetRowBufferSize(width) * height;
			int pixelCount = width * height;
			// The filter leaves grey bytes first and the 1-bit mask rows after 2·w·h bytes.
			int maskOffset = 2 * pixelCount;
			byte[] buffer = null;
			try
			{
				buffer = state.ReadPixels(this, size, memoryPool);
				filter.Apply(buffer, 0, width, height);
				WriteHeaderChunks(writer, PngColorMode.Gray, null, compressedProfile, 8, renderingIntent, null);
				if (filter.NeedsMask())
				{
					PngWriter maskWriter = writer.CreateMaskWriter();
					using (ZlibWriter output = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), maskWriter.OpenDataStream(1, -1, -1, -1), false))
						output.Write(buffer, maskOffset, RowLayout.GetStride(1, width) * height);
				}
				using (ScanlineWriter output = new ScanlineWriter(FilterKind.All, 1, 8, width, new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), writer.OpenDataStream(15, width, 1, 8), false), false))
					output.Write(buffer, 0, pixelCount);
				return;
			}
			finally
			{
				if (buffer != null) { memoryPool.Return(buffer, false); }
			}
		}
		WriteRgbaFlattened(writer, settings, memoryPool, state.ReadAsRgb);
	}

	private void WriteGrayAlpha16(PngWriter writer, ArrayPool<byte> memoryPool)
	{
		int size = GrayAlpha16Filter.Instance.GetRowBufferSize(width) * height;
		// The inflated rows hold grey and alpha at 16 bits each, so every row has 1 + 4w bytes;
		// the split planes follow at dataSize, each (1 + 2w)·h bytes.
		int dataSize = (1 + 4 * width) * height;
		int rowBytes = (1 + 2 * width) * height;
		byte[] buffer = memoryPool.Rent(size);
		try
		{
			using (Stream data = OpenImageData())
				StreamUtil.ReadFully(data, buffer, 0, dataSize);
			GrayAlpha16Filter.Instance.Apply(buffer, 0, width, height);
			WriteHeaderChunks(writer, PngColorMode.Gray, null, compressedProfile, 16, renderingIntent, null);
			PngWriter alphaWriter = writer.CreateAlphaWriter(16);
			using (ZlibWriter output = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), alphaWriter.OpenDataStream(15, width, 1, 16), false))
				output.Write(buffer, dataSize, rowBytes);
			using (ZlibWriter output = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), writer.OpenDataStream(15, width, 1, 16), false))
				output.Write(buffer, 0, rowBytes);
		}
		finally
		{ memoryPool.Return(buffer, false); }
	}

	private void WriteRgba(PngWriter writer, IDecodeSettings settings, ArrayPool<byte> memoryPool, Func<PngDecoder, int, ArrayPool<byte>, byte[]> readPixels, Func<PngDecoder, int, ArrayPool<byte>, byte[]> readFlattened)
	{
		// Version 14 or later with separate-alpha support splits colour and alpha into two 8-bit
		// images; otherwise alpha is flattened against the background.
		if (settings.GetVersion() >= 14 && settings.SupportsSeparateAlpha())
		{
			int size = RgbaFilter.Instance.GetRowBufferSize(width) * height;
			// After RgbaFilter the colour rows, (1 + 3w)·h bytes, come first and the alpha rows
			// start at (1 + 4w)·h; for w = 4, h = 1 colour takes 13 bytes and alpha 5 bytes from
			// offset 17.
			int alphaOffset = (1 + 4 * width) * height;
			int colorBytes = (1 + 3 * width) * height;
			int alphaBytes = (1 + width) * height;
			byte[] buffer = null;
			try
			{
				buffer = readPixels(this, size, memoryPool);
				RgbaFilter.Instance.Apply(buffer, 0, width, height);
				WriteHeaderChunks(writer, PngColorMode.Rgb, null, compressedProfile, 8, renderingIntent, null);
				PngWriter alphaWriter = writer.CreateAlphaWriter(8);
				using (ZlibWriter output = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), alphaWriter.OpenDataStream(15, width, 1, 8), false))
					output.Write(buffer, alphaOffset, alphaBytes);
				using (ZlibWriter output = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), writer.OpenDataStream(15, width, 3, 8), false))
					output.Write(buffer, 0, colorBytes);
				return;
			}
			finally
			{
				if (buffer != null) { memoryPool.Return(buffer, false); }
			}
		}
		WriteRgbaFlattened(writer, settings, memoryPool, readFlattened);
	}

	/// <summary>
	/// Blends pixels against the background if one is set, writes bare RGB through ScanlineWriter,
	/// and writes a mask only when the encoder reports one is needed.
	/// </summary>
	private void WriteRgbaFlattened(PngWriter writer, IDecodeSettings settings, ArrayPool<byte> memoryPool, Func<PngDecoder, int, ArrayPool<byte>, byte[]> readPixels)
	{
		Color32? background = settings.GetBackgroundColor();
		RgbKeyEncoder encoder = new RgbKeyEncoder(background.HasValue, background.GetValueOrDefault());
		int size = encoder.GetRowBufferSize(width) * height;
		int pixelCount = width * height;
		// The encoder's buffer layout puts the mask rows after 4·w·h bytes and the packed RGB in
		// the first 3·w·h bytes.
		int maskOffset = 4 * pixelCount;
		int colorBytes = 3 * pixelCount;
		byte[] buffer = null;
		try
		{
			buffer = readPixels(this, size, memoryPool);
			encoder.Apply(buffer, 0, width, height);
			WriteHeaderChunks(writer, PngColorMode.Rgb, null, compressedProfile, 8, renderingIntent, null);
			if (encoder.NeedsMask())
			{
				PngWriter maskWriter = writer.CreateMaskWriter();
				using (ZlibWriter output = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), maskWriter.OpenDataStream(1, -1, -1, -1), false))
					output.Write(buffer, maskOffset, RowLayout.GetStride(1, width) * height);
			}
			using (ScanlineWriter output = new ScanlineWriter(FilterKind.All, 3, 8, width, new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), writer.OpenDataStream(15, width, 3, 8), false), false))
				output.Write(buffer, 0, colorBytes);
		}
		finally
		{
			if (buffer != null) { memoryPool.Return(buffer, false); }
		}
	}

	private void WriteRgba64(PngWriter writer, ArrayPool<byte> memoryPool)
	{
		int size = Rgba16Filter.Instance.GetRowBufferSize(width) * height;
		// Inflated 16-bit RGBA rows are 1 + 8w bytes; the split colour (1 + 6w per row) and alpha
		// (1 + 2w per row) planes follow from dataSize.
		int dataSize = (1 + 8 * width) * height;
		int colorBytes = (1 + 6 * width) * height;
		int alphaBytes = (1 + 2 * width) * height;
		byte[] buffer = memoryPool.Rent(size);
		try
		{
			using (Stream data = OpenImageData())
				StreamUtil.ReadFully(data, buffer, 0, dataSize);
			Rgba16Filter.Instance.Apply(buffer, 0, width, height);
			WriteHeaderChunks(writer, PngColorMode.Rgb, null, compressedProfile, 16, renderingIntent, null);
			PngWriter alphaWriter = writer.CreateAlphaWriter(16);
			using (ZlibWriter output = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), alphaWriter.OpenDataStream(15, width, 1, 16), false))
				output.Write(buffer, dataSize, alphaBytes);
			using (ZlibWriter output = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), writer.OpenDataStream(15, width, 3, 16), false))
				output.Write(buffer, 0, colorBytes);
		}
		finally
		{ memoryPool.Return(buffer, false); }
	}

	/// <summary>
	/// Dispatches on colour type and bit depth; writers at version 15 or later keep 16-bit samples,
	/// earlier ones get 8-bit output. Combinations not listed write nothing.
	/// </summary>
	void IImageInfo.WriteTo(PngWriter writer, IDecodeSettings settings, ArrayPool<byte> memoryPool)
	{
		ColorType colorType = colorFormat.ColorType;
		int bitDepth = colorFormat.BitDepth;
		switch (colorType)
		{
		case ColorType.Greyscale:
			switch (bitDepth) { case 1 or 2 or 4 or 8: WriteGray(bitDepth, writer); break; case 16: if (settings.GetVersion() >= 15) { WriteGray16(writer); } else { WriteGray16As8(writer, memoryPool); } break; }
			break;
		case ColorType.Truecolor:
			switch (bitDepth) { case 8: WriteRgb24(writer); break; case 16: if (settings.GetVersion() >= 15) { WriteRgb48(writer); } else { WriteRgb48As24(writer, memoryPool); } break; }
			break;
		case ColorType.Indexed: WriteIndexed(bitDepth, writer, settings, memoryPool); break;
		case ColorType.GreyscaleWithAlpha:
			switch (bitDepth)
			{
			// 8-bit grey-with-alpha always takes WriteGrayAlpha, which still chooses between a
			// separate alpha image and a flattened write.
			case 8: WriteGrayAlpha(writer, settings, memoryPool, DelegateCache.Instance.ReadGrayAlpha8, DelegateCache.Instance.ReadGrayAlpha8Flattened); break;
			case 16: if (settings.GetVersion() >= 15) { WriteGrayAlpha16(writer, memoryPool); } else { WriteGrayAlpha(writer, settings, memoryPool, DelegateCache.Instance.ReadGrayAlpha16, DelegateCache.Instance.ReadGrayAlpha16Flattened); } break;
			}
			break;
		case ColorType.TruecolorWithAlpha:
			switch (bitDepth)
			{
			case 8: WriteRgba(writer, settings, memoryPool, DelegateCache.Instance.ReadRgba32, DelegateCache.Instance.ReadRgba32Flattened); break;
			case 16: if (settings.GetVersion() >= 15) { WriteRgba64(writer, memoryPool); } else { WriteRgba(writer, settings, memoryPool, DelegateCache.Instance.ReadRgba64, DelegateCache.Instance.ReadRgba64Flattened); } break;
			}
			break;
		}
	}

	private sealed class PassThroughFilter : PixelFilter
	{
		/// <summary>
		/// One shared instance; the class defines no members of its own beyond the base filter.
		/// </summary>
		internal static readonly PassThroughFilter Instance;

		static PassThroughFilter()
		{
			Instance = new PassThroughFilter();
		}
		public PassThroughFilter()
		{
		}
	}
	private sealed class Rgba16Filter : PixelFilter
	{
		internal static readonly Rgba16Filter Instance;

		static Rgba16Filter()
		{
			Instance = new Rgba16Filter();
		}
		public Rgba16Filter()
		{
		}
	}
	private sealed class GrayscaleFilter : PixelFilter
	{
		internal static readonly GrayscaleFilter Instance;

		static GrayscaleFilter()
		{
			Instance = new GrayscaleFilter();
		}
		public GrayscaleFilter()
		{
		}
	}
	[Serializable]
	private sealed partial class DelegateCache
	{
		/// <summary>
		/// One shared instance provides the cached delegates used by OpenImageData and WriteTo.
		/// </summary>
		internal static readonly DelegateCache Instance;

		static DelegateCache()
		{
			Instance = new DelegateCache();
		}
		public DelegateCache()
		{
		}
	}
	private sealed partial class GrayscaleKeyFilter : PixelFilter
	{
		private readonly byte keyHigh;
		private readonly byte keyLow;

		public GrayscaleKeyFilter(int key)
		{
			// The key is kept as its high and low bytes, the order in which PNG stores 16-bit
			// samples.
			keyHigh = (byte)(key >> 8);
			keyLow = (byte)key;
		}
	}
	private sealed class GrayAlphaFilter : PixelFilter
	{
		internal static readonly GrayAlphaFilter Instance;

		static GrayAlphaFilter()
		{
			Instance = new GrayAlphaFilter();
		}
		public GrayAlphaFilter()
		{
		}
	}
	private sealed partial class RgbKeyFilter : PixelFilter
	{
		private readonly byte redHigh;
		private readonly byte redLow;
		private readonly byte greenHigh;
		private readonly byte greenLow;
		private readonly byte blueHigh;
		private readonly byte blueLow;

		public RgbKeyFilter(int red, int green, int blue)
		{
			// Each 16-bit key sample is split into high and low bytes, matching PNG's big-endian
			// sample order.
			redHigh = (byte)(red >> 8);
			redLow = (byte)red;
			greenHigh = (byte)(green >> 8);
			greenLow = (byte)green;
			blueHigh = (byte)(blue >> 8);
			blueLow = (byte)blue;
		}
	}
	private sealed class RgbaFilter : PixelFilter
	{
		internal static readonly RgbaFilter Instance;

		static RgbaFilter()
		{
			Instance = new RgbaFilter();
		}
		public RgbaFilter()
		{
		}
	}
	private sealed class PaletteFilter : PixelFilter
	{
		internal static readonly PaletteFilter Instance;

		static PaletteFilter()
		{
			Instance = new PaletteFilter();
		}
		public PaletteFilter()
		{
		}
	}
	private sealed partial class AlphaRowState
	{
		/// <summary>
		/// Set once by WriteGrayAlpha before any read is made through it.
		/// </summary>
		internal Func<PngDecoder, int, ArrayPool<byte>, byte[]> ReadPixels;

		public AlphaRowState()
		{
		}
	}
	private sealed class GrayAlpha16Filter : PixelFilter
	{
		internal static readonly GrayAlpha16Filter Instance;

		static GrayAlpha16Filter()
		{
			Instance = new GrayAlpha16Filter();
		}
		public GrayAlpha16Filter()
		{
		}
	}
	private sealed class Rgb16Filter : PixelFilter
	{
		internal static readonly Rgb16Filter Instance;

		static Rgb16Filter()
		{
			Instance = new Rgb16Filter();
		}
		public Rgb16Filter()
		{
		}
	}
	private sealed partial class GrayKeyFilter : PixelFilter
	{
		private readonly bool hasBackground;
		private readonly byte backgroundGray;

		public GrayKeyFilter(bool hasBackground, Color32 background)
		{
			this.hasBackground = hasBackground;
			// The background becomes a grey level only when it yields ARGB with equal red, green
			// and blue; otherwise backgroundGray stays 0.
			if (hasBackground && background.TryGetArgb(out byte alpha, out byte red, out byte green, out byte blue) && red == green && red == blue) { backgroundGray = red; }
		}
	}
	private sealed class RgbFilter : PixelFilter
	{
		internal static readonly RgbFilter Instance;

		static RgbFilter()
		{
			Instance = new RgbFilter();
		}
		public RgbFilter()
		{
		}
	}
	private sealed class AlphaFilter16 : PixelFilter
	{
		internal static readonly AlphaFilter16 Instance;

		static AlphaFilter16()
		{
			Instance = new AlphaFilter16();
		}
		public AlphaFilter16()
		{
		}
	}
}
