/*
 * Parses a PNG stream's chunk list into header, palette, transparency, colour-profile and
 * resolution state, then serves that state to the shared image codec base and re-emits the image
 * through an ImageEncoder. The constructor walks the chunks once, remembering IDAT locations
 * instead of reading pixel data, so all later decoding re-reads and inflates those ranges from the
 * original stream on demand. Decoding goes through DecodeRow, and format conversion round-trips
 * through PngWriter into a fresh PngImage. Writing starts at IPngInfo.WriteChunks, which picks a
 * path by colour type, bit depth and encoder capabilities. A 16-bit image is either copied as it
 * is or split into 8-bit colour, alpha-plane or 1-bit mask streams built from pooled buffers.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal sealed partial class PngImage : ImageCodecBase<ColorKey>, IPngInfo
{
	/// <summary>
	/// Reads only metadata: IDAT chunks are just recorded, and chunks after IEND are never visited.
	/// Resolution stays NaN unless a pHYs chunk is seen. compatibilityLevel keeps its default
	/// unless the IHDR trailing bytes are non-zero.
	/// </summary>
	internal PngImage(Stream stream) : base(stream, PngFormat.Png)
	{
		horizontalResolution = double.NaN;
		verticalResolution = double.NaN;
		compatibilityLevel = 12;
		idatChunks = new List<ChunkInfo>();
		Initialize(false);
		// Each chunk is yielded with the stream placed just after its type field, so the cases
		// below read chunk data directly. The enumerator then seeks to the next chunk however many
		// bytes a case consumed.
		foreach (ChunkInfo chunk in EnumerateChunks(stream, 0L, stream.Length))
		{
			switch (chunk.GetChunkType())
			{
				case ChunkType.IHDR:
					width = ChunkReader.ReadInt32(stream);
					height = ChunkReader.ReadInt32(stream);
					// IHDR stores bit depth and then colour type after the two 32-bit dimensions,
					// which is the order read here.
					colorKey = new ColorKey(stream.ReadByte(), (ColorType)(byte)stream.ReadByte());
					// The three bytes are compression method, filter method and interlace method.
					// Only all-zero values, meaning non-interlaced with the default methods, mark
					// the image as standard. Any other value drops compatibilityLevel to 0.
					if (stream.ReadByte() == 0 && stream.ReadByte() == 0 && stream.ReadByte() == 0)
						hasStandardFormat = true;
					else
						compatibilityLevel = 0;
					break;
				case ChunkType.PLTE:
					// A PLTE in a non-indexed image is skipped. Its bytes are never read, and the
					// enumerator seeks past them.
					if (colorKey.ColorType == ColorType.Indexed)
					{
						// Integer division drops a trailing partial entry; for example, a 767-byte
						// chunk gives 255 entries. Every entry starts fully opaque and tRNS may
						// lower the alpha later.
						palette = new PaletteEntry[chunk.GetLength() / 3];
						for (int i = 0; i < palette.Length; i++)
							palette[i] = new PaletteEntry((byte)255, (byte)stream.ReadByte(), (byte)stream.ReadByte(), (byte)stream.ReadByte());
					}
					break;
				case ChunkType.IDAT:
					idatChunks.Add(chunk);
					break;
				case ChunkType.IEND:
					return;
				case ChunkType.tRNS:
					switch (colorKey.ColorType)
					{
						case ColorType.Greyscale:
							// tRNS keys are always two bytes per sample, even at lower bit depths.
							// The key filters later compare them as high and low bytes.
							transparentColor = new int[] { ChunkReader.ReadUInt16(stream) };
							break;
						case ColorType.Truecolor:
							transparentColor = new int[] { ChunkReader.ReadUInt16(stream), ChunkReader.ReadUInt16(stream), ChunkReader.ReadUInt16(stream) };
							break;
						case ColorType.Indexed:
							{
								// A tRNS seen before PLTE has nothing to attach to and is ignored.
								if (palette == null)
									break;
								bool hasAlpha = false;
								// Only as many alpha bytes are read as both the chunk and the
								// palette allow. With a 4-entry palette and a 2-byte tRNS of 0 and
								// 255, entry 0 becomes transparent and entries 2 and 3 stay
								// opaque.
								paletteAlpha = new byte[Math.Min(chunk.GetLength(), palette.Length)];
								for (int i = 0; i < paletteAlpha.Length; i++)
								{
									byte alpha = (byte)stream.ReadByte();
									paletteAlpha[i] = alpha;
									if (alpha != 255)
									{
										palette[i] = palette[i].WithAlpha(alpha);
										hasAlpha = true;
									}
								}
								// When every listed alpha is 255, paletteAlpha is cleared, so
								// WriteIndexed takes its plain copy path.
								if (!hasAlpha)
									paletteAlpha = null;
								break;
							}
					}
					break;
				case ChunkType.iCCP:
					{
						// The profile name is a null-terminated string, followed by one
						// compression-method byte that is skipped here.
						string profileName = ChunkReader.ReadString(stream);
						stream.ReadByte();
						// The 2 covers the name terminator and the compression byte. A
						// 10-character name in a 300-byte chunk leaves 288 profile bytes. A
						// negative result leaves iccProfileData null.
						int profileLength = chunk.GetLength() - profileName.Length - 2;
						if (profileLength < 0)
							break;
						// The profile is kept compressed here and is only inflated by
						// GetIccProfile.
						iccProfileData = new byte[profileLength];
						ChunkReader.ReadExactly(stream, iccProfileData);
						break;
					}
				case ChunkType.sRGB:
					renderingIntent = (RenderingIntent)(byte)stream.ReadByte();
					break;
				case ChunkType.pHYs:
					{
						int pixelsPerUnitX = ChunkReader.ReadInt32(stream);
						int pixelsPerUnitY = ChunkReader.ReadInt32(stream);
						double unitLength;
						// PNG unit specifier 1 means metres, and 0.0254 converts to metres per
						// inch. Unit 0 becomes 0 and unknown units become -1, and
						// ComputeResolution interprets both.
						switch (stream.ReadByte())
						{
							case 0:
								unitLength = 0d;
								break;
							case 1:
								unitLength = 0.0254;
								break;
							default:
								unitLength = -1d;
								break;
						}
						ImageFrame.ComputeResolution(pixelsPerUnitX, pixelsPerUnitY, unitLength, out horizontalResolution, out verticalResolution);
						break;
					}
			}
		}
	}

	static PngImage()
	{
		// Maps a PNG colour key to the pixel format a decode produces. Both grey-with-alpha depths
		// decode into the four-channel Bgra32 or Rgba64 formats, which DecodeRow fills through
		// GetAlphaExpander.
		formatLookup = new Dictionary<ColorKey, PixelFormat>
		{
			{ new ColorKey(ColorType.Greyscale, 1), PixelFormat.BlackWhite },
			{ new ColorKey(ColorType.Greyscale, 2), PixelFormat.Gray2 },
			{ new ColorKey(ColorType.Greyscale, 4), PixelFormat.Gray4 },
			{ new ColorKey(ColorType.Greyscale, 8), PixelFormat.Gray8 },
			{ new ColorKey(ColorType.Greyscale, 16), PixelFormat.Gray16 },
			{ new ColorKey(ColorType.Indexed, 1), PixelFormat.Indexed1 },
			{ new ColorKey(ColorType.Indexed, 2), PixelFormat.Indexed2 },
			{ new ColorKey(ColorType.Indexed, 4), PixelFormat.Indexed4 },
			{ new ColorKey(ColorType.Indexed, 8), PixelFormat.Indexed8 },
			{ new ColorKey(ColorType.Truecolor, 8), PixelFormat.Rgb24 },
			{ new ColorKey(ColorType.TruecolorWithAlpha, 8), PixelFormat.Bgra32 },
			{ new ColorKey(ColorType.Truecolor, 16), PixelFormat.Rgb48 },
			{ new ColorKey(ColorType.TruecolorWithAlpha, 16), PixelFormat.Rgba64 },
			{ new ColorKey(ColorType.GreyscaleWithAlpha, 8), PixelFormat.Bgra32 },
			{ new ColorKey(ColorType.GreyscaleWithAlpha, 16), PixelFormat.Rgba64 }
		};
		// Maps pixel formats to the PNG key used when encoding, with an optional converter per
		// entry. Several formats share one key, for example Bgra32 and Pbgra32, so this map is not
		// simply the reverse of formatLookup.
		PixelFormatMap<PixelFormat, ColorKey> formats = new PixelFormatMap<PixelFormat, ColorKey>();
		formats.Add(PixelFormat.BlackWhite, new ColorKey(ColorType.Greyscale, 1));
		formats.Add(PixelFormat.Gray2, new ColorKey(ColorType.Greyscale, 2));
		formats.Add(PixelFormat.Gray4, new ColorKey(ColorType.Greyscale, 4));
		formats.Add(PixelFormat.Gray8, new ColorKey(ColorType.Greyscale, 8));
		// PNG stores 16-bit samples big-endian, so the 16-bit formats swap bytes. The Bgra formats
		// swap red and blue to match PNG's RGB order, and the premultiplied formats are also
		// un-premultiplied.
		formats.Add(PixelFormat.Gray16, new ColorKey(ColorType.Greyscale, 16), PixelConverter.SwapBytes16);
		formats.Add(PixelFormat.Indexed1, new ColorKey(ColorType.Indexed, 1));
		formats.Add(PixelFormat.Indexed2, new ColorKey(ColorType.Indexed, 2));
		formats.Add(PixelFormat.Indexed4, new ColorKey(ColorType.Indexed, 4));
		formats.Add(PixelFormat.Indexed8, new ColorKey(ColorType.Indexed, 8));
		formats.Add(PixelFormat.Rgb24, new ColorKey(ColorType.Truecolor, 8));
		formats.Add(PixelFormat.Bgra32, new ColorKey(ColorType.TruecolorWithAlpha, 8), PixelConverter.SwapRedBlue);
		formats.Add(PixelFormat.Pbgra32, new ColorKey(ColorType.TruecolorWithAlpha, 8), PixelConverter.Combine(PixelConverter.SwapRedBlue, PixelConverter.Unpremultiply8));
		formats.Add(PixelFormat.Rgb48, new ColorKey(ColorType.Truecolor, 16), PixelConverter.SwapBytesRgb48);
		formats.Add(PixelFormat.Rgba64, new ColorKey(ColorType.TruecolorWithAlpha, 16), PixelConverter.SwapBytesRgba64);
		formats.Add(PixelFormat.Prgba64, new ColorKey(ColorType.TruecolorWithAlpha, 16), PixelConverter.Combine(PixelConverter.SwapBytesRgba64, PixelConverter.Unpremultiply16));
		formats.Add(PixelFormat.Cmyk32, new ColorKey(ColorType.Truecolor, 8), PixelConverter.Combine(PixelConverter.InvertCmyk, PixelConverter.CmykToRgb));
		formatTable = formats;
	}

	public bool HasStandardFormat()
	{
		return hasStandardFormat;
	}

	/// <summary>
	/// Yields a chunk only when the stream at start matches the expected signature; otherwise it
	/// yields nothing. Each ChunkInfo records the offset of the chunk's length field, not its data.
	/// </summary>
	internal static IEnumerable<ChunkInfo> EnumerateChunks(Stream stream, long start, long end)
	{
		long savedPosition = stream.Position;
		stream.Position = start;
		if (ChunkReader.MatchSignature(stream, ChunkSignature.Get(919105180), false))
		{
			long position = stream.Position;
			while (position < end)
			{
				int length = ChunkReader.ReadInt32(stream);
				// Stops at a negative length or one whose data would run past end after the 8-byte
				// length and type header.
				if (length < 0 || length > end - position - 8)
					break;
				yield return new ChunkInfo(position, length, (ChunkType)ChunkReader.ReadInt32(stream));
				// 12 counts the length, type and CRC fields around the chunk data.
				position += 12 + length;
				stream.Position = position;
			}
		}
		// This restore runs only when the loop ends by itself. A caller that stops enumerating
		// early, as the constructor does at IEND, leaves the stream wherever its last read ended.
		stream.Position = savedPosition;
	}

	protected override int GetFrameCount()
	{
		return 1;
	}

	protected override void GetDimensions(int frameIndex, out int frameWidth, out int frameHeight)
	{
		frameWidth = width;
		frameHeight = height;
	}

	protected override void GetResolution(int frameIndex, out double horizontal, out double vertical)
	{
		horizontal = horizontalResolution;
		vertical = verticalResolution;
	}

	protected override PaletteEntry[] GetPalette(int frameIndex)
	{
		return palette;
	}

	protected override byte[] GetIccProfile(int frameIndex)
	{
		// Inflates the stored profile again on every call, returning a new array each time.
		if (iccProfileData != null)
		{
			using (MemoryStream compressed = new MemoryStream(iccProfileData))
			using (InflateStream inflater = new InflateStream(compressed, false))
				return Inflater.ReadAll(inflater);
		}
		return null;
	}

	internal override ImageMetadata GetMetadata()
	{
		return null;
	}

	internal override MetadataBlock GetThumbnail(int frameIndex)
	{
		return null;
	}

	internal override ImageFrame ConvertFormat(int frameIndex, PixelFormat pixelFormat)
	{
		// The stream is not disposed because the new PngImage keeps it and reads its IDAT data
		// from it later.
		MemoryStream output = new MemoryStream();
		using (PngWriter writer = new PngWriter(output))
			writer.Write(GetImage().GetFrame(frameIndex), null, pixelFormat, null, null);
		output.Position = 0L;
		// The converted frame is parsed back as a PNG, so the result supports the same operations
		// as this image.
		return new PngImage(output);
	}

	protected override IDictionary<ColorKey, PixelFormat> GetFormatLookup()
	{
		return formatLookup;
	}

	protected override PixelFormatMap<PixelFormat, ColorKey> GetFormatTable()
	{
		return formatTable;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected override HashSet<ImageCodecBase<ColorKey>.Capability> RowCache
	{
		get
		{
			throw new NotSupportedException();
		}
	}

	protected override int GetBitsPerPixel(ColorKey key)
	{
		return key.GetBitsPerPixel();
	}

	protected override ColorKey GetColorKey(int frameIndex)
	{
		return colorKey;
	}

	/// <summary>
	/// Fills target with the whole image, not a single row. With native flags the unfiltered
	/// scanlines go straight into target. Otherwise they are staged in a pooled buffer and
	/// converted by PixelRowConverter.
	/// </summary>
	protected override bool DecodeRow(int frameIndex, ArraySegment<byte> target, ColorKey key, RowFlags flags, ArrayPool<byte> pool)
	{
		if (flags.IsNative())
		{
			using (ScanlineReader reader = CreateScanlineReader())
				ChunkReader.ReadExactly(reader, target.Array, target.Offset, target.Count);
		}
		else
		{
			// Only size bytes of the rented buffer are used, because the pool may hand back a
			// larger array.
			int size = ImageMath.GetStride(key.GetBitsPerPixel(), width) * height;
			byte[] buffer = pool.Rent(size);
			try
			{
				using (ScanlineReader reader = CreateScanlineReader())
					ChunkReader.ReadExactly(reader, buffer, 0, size);
				PixelRowConverter.Convert(buffer, 0, target.Array, target.Offset, width, flags, key.GetBitsPerPixel());
			}
			finally
			{
				pool.Return(buffer, false);
			}
		}
		// Grey-with-alpha samples are widened in place to the four-channel layout chosen in
		// formatLookup, so target must already have room for the wider format.
		PixelConverter converter = GetAlphaExpander(colorKey);
		if (converter != null)
			converter.Apply(target.Array, target.Offset, width, height);
		return true;
	}

	private ScanlineReader CreateScanlineReader()
	{
		return new ScanlineReader(colorKey.GetChannelCount(), colorKey.BitDepth, width, OpenImageData(), false);
	}

	private Stream OpenImageData()
	{
		// Each call opens a new inflater over the IDAT ranges joined in file order, so every read
		// starts again from the first pixel.
		return new InflateStream(new SegmentedStream(idatChunks.ConvertAll<KeyValuePair<long, long>>(FilterFactories.Instance.ToRange).ToArray(), GetStream(), true), false);
	}

	private static PixelConverter GetAlphaExpander(ColorKey key)
	{
		if (key.ColorType == ColorType.GreyscaleWithAlpha)
		{
			switch (key.BitDepth)
			{
				case 8:
					return PixelConverter.ExpandGrayAlpha8;
				case 16:
					return PixelConverter.ExpandGrayAlpha16;
			}
		}
		return null;
	}

	int IPngInfo.GetCompatibilityLevel()
	{
		return compatibilityLevel;
	}

	int IPngInfo.GetWidth()
	{
		return width;
	}

	int IPngInfo.GetHeight()
	{
		return height;
	}

	double IPngInfo.GetHorizontalResolution()
	{
		return horizontalResolution;
	}

	double IPngInfo.GetVerticalResolution()
	{
		return verticalResolution;
	}

	byte[] IPngInfo.GetExifData()
	{
		return null;
	}

	bool IPngInfo.IsFrameAvailable(int frameIndex, out bool outOfRange)
	{
		outOfRange = frameIndex != 0;
		return !outOfRange;
	}

	private static void WriteHeader(ImageEncoder encoder, PngColorMode colorMode, PaletteEntry[] entries, byte[] iccProfile, int bitDepth, RenderingIntent? intent, int[] transparency)
	{
		// The last argument tells the encoder whether a profile is present.
		encoder.WriteColorInfo(colorMode, entries, iccProfile, iccProfile != null);
		encoder.SetBitDepth(bitDepth);
		// sRGB and iCCP are not written together: the rendering intent is dropped whenever an ICC
		// profile is written.
		if (intent.HasValue && iccProfile == null)
			encoder.WriteRenderingIntent(intent.GetValueOrDefault());
		if (transparency != null)
			encoder.WriteTransparency(transparency);
	}

	private void CopyImageData(ImageEncoder encoder)
	{
		// Copies each IDAT's data, skipping the 8-byte length and type header, into one encoder
		// data stream. Chunk order is kept, because the data continues across chunks.
		using (Stream output = encoder.OpenDataStream(15, width, colorKey.GetChannelCount(), colorKey.BitDepth))
		{
			foreach (ChunkInfo chunk in idatChunks)
			{
				GetStream().Position = chunk.GetOffset() + 8L;
				Inflater.Copy(GetStream(), output, chunk.GetLength());
			}
		}
	}

	private void WriteGray(int bitDepth, ImageEncoder encoder)
	{
		WriteHeader(encoder, PngColorMode.Gray, null, iccProfileData, bitDepth, renderingIntent, transparentColor);
		CopyImageData(encoder);
	}

	private void WriteGray16(ImageEncoder encoder)
	{
		WriteHeader(encoder, PngColorMode.Gray, null, iccProfileData, 16, renderingIntent, transparentColor);
		CopyImageData(encoder);
	}

	private void WriteGray16AsGray8(ImageEncoder encoder, ArrayPool<byte> pool)
	{
		// The tRNS key is not passed on: a 16-bit key cannot be kept once samples are reduced to 8
		// bits, so key matches go into a separate mask.
		WriteHeader(encoder, PngColorMode.Gray, null, iccProfileData, 8, renderingIntent, null);
		int size = Gray8Filter.Instance.GetRowSize(width) * height;
		// With a key, the buffer is doubled. The first half keeps the filtered 16-bit data for
		// down-conversion, and the second half is unfiltered and turned into the mask.
		byte[] buffer = pool.Rent(transparentColor == null ? size : size * 2);
		try
		{
			using (Stream data = OpenImageData())
				ChunkReader.ReadExactly(data, buffer, 0, size);
			if (transparentColor != null)
			{
				Buffer.BlockCopy(buffer, 0, buffer, size, size);
				// Unfiltering works on the copy at offset size, so the first half stays filtered
				// as Gray8Filter expects.
				ScanlineReader.Unfilter(buffer, size, width, height, 1, 16);
				GrayKeyFilter keyFilter = new GrayKeyFilter(transparentColor[0]);
				keyFilter.Apply(buffer, size, width, height);
				if (keyFilter.HasTransparency())
				{
					ImageEncoder maskEncoder = encoder.CreateMaskEncoder();
					using (ZlibWriter maskWriter = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), maskEncoder.OpenDataStream(1, -1, -1, -1), false))
						maskWriter.Write(buffer, size, ImageMath.GetStride(1, width) * height);
				}
			}
			// Gray8Filter turns the first half into 8-bit rows that each carry a filter byte. That
			// is why one plus width bytes per row are written; a width of 100 and a height of 2
			// gives 202 bytes.
			Gray8Filter.Instance.Apply(buffer, 0, width, height);
			using (ZlibWriter writer = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), encoder.OpenDataStream(15, width, 1, 8), false))
				writer.Write(buffer, 0, (1 + width) * height);
		}
		finally
		{
			pool.Return(buffer, false);
		}
	}

	private void WriteRgb8(ImageEncoder encoder)
	{
		WriteHeader(encoder, PngColorMode.Rgb, null, iccProfileData, 8, renderingIntent, transparentColor);
		CopyImageData(encoder);
	}

	private void WriteRgb16(ImageEncoder encoder)
	{
		WriteHeader(encoder, PngColorMode.Rgb, null, iccProfileData, 16, renderingIntent, transparentColor);
		CopyImageData(encoder);
	}

	private void WriteRgb16AsRgb8(ImageEncoder encoder, ArrayPool<byte> pool)
	{
		WriteHeader(encoder, PngColorMode.Rgb, null, iccProfileData, 8, renderingIntent, null);
		int size = Rgb8Filter.Instance.GetRowSize(width) * height;
		byte[] buffer = pool.Rent(transparentColor == null ? size : size * 2);
		try
		{
			using (Stream data = OpenImageData())
				ChunkReader.ReadExactly(data, buffer, 0, size);
			if (transparentColor != null)
			{
				Buffer.BlockCopy(buffer, 0, buffer, size, size);
				ScanlineReader.Unfilter(buffer, size, width, height, 3, 16);
				RgbKeyFilter keyFilter = new RgbKeyFilter(transparentColor[0], transparentColor[1], transparentColor[2]);
				keyFilter.Apply(buffer, size, width, height);
				if (keyFilter.HasTransparency())
				{
					ImageEncoder maskEncoder = encoder.CreateMaskEncoder();
					using (ZlibWriter maskWriter = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), maskEncoder.OpenDataStream(1, -1, -1, -1), false))
						maskWriter.Write(buffer, size, ImageMath.GetStride(1, width) * height);
				}
			}
			Rgb8Filter.Instance.Apply(buffer, 0, width, height);
			using (ZlibWriter writer = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), encoder.OpenDataStream(15, width, 3, 8), false))
				writer.Write(buffer, 0, (1 + 3 * width) * height);
		}
		finally
		{
			pool.Return(buffer, false);
		}
	}

	private void WriteIndexed(int bitDepth, ImageEncoder encoder, EncoderCapabilities capabilities, ArrayPool<byte> pool)
	{
		// Only indices whose palette alpha is below 255 need extra output. Otherwise the original
		// indexed data is copied unchanged.
		if (paletteAlpha != null)
		{
			PixelConverter unpacker;
			switch (bitDepth)
			{
				case 1:
					unpacker = PixelConverter.Unpack1;
					break;
				case 2:
					unpacker = PixelConverter.Unpack2;
					break;
				case 4:
					unpacker = PixelConverter.Unpack4;
					break;
				default:
					unpacker = null;
					break;
			}
			// One byte per pixel is reserved so that 1, 2 and 4-bit indices can be unpacked in
			// place. 8-bit indices need no unpacking.
			int size = width * height;
			byte[] buffer = pool.Rent(size);
			try
			{
				using (ScanlineReader reader = CreateScanlineReader())
					ChunkReader.ReadExactly(reader, buffer, 0, ImageMath.GetStride(bitDepth, width) * height);
				if (unpacker != null)
					unpacker.Apply(buffer, 0, width, height);
				// With alpha-channel support, PaletteAlphaFilter replaces each index in the buffer
				// with its alpha value, which is written as an 8-bit alpha plane.
				if (capabilities.GetVersion() >= 14 && capabilities.SupportsAlphaChannel())
				{
					WriteHeader(encoder, PngColorMode.Indexed, palette, iccProfileData, bitDepth, renderingIntent, null);
					new PaletteAlphaFilter(paletteAlpha).Apply(buffer, 0, width, height);
					ImageEncoder alphaEncoder = encoder.CreateAlphaEncoder(8);
					using (IdatWriter alphaWriter = new IdatWriter(FilterMode.All, 1, 8, width, new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), alphaEncoder.OpenDataStream(15, width, 1, 8), false), false))
						alphaWriter.Write(buffer, 0, size);
				}
				else
				{
					PaletteEntry? background = capabilities.GetBackgroundColor();
					// Without alpha support, transparency becomes a 1-bit mask. The palette is
					// swapped for the row encoder's palette only when the encoder supplies a
					// background colour.
					IndexedRowEncoder rowEncoder = new IndexedRowEncoder(palette, paletteAlpha, background.GetValueOrDefault(DefaultColors.Background));
					rowEncoder.Apply(buffer, 0, width, height);
					WriteHeader(encoder, PngColorMode.Indexed, background.HasValue ? rowEncoder.GetPalette() : palette, iccProfileData, bitDepth, renderingIntent, null);
					if (rowEncoder.HasTransparency())
					{
						ImageEncoder maskEncoder = encoder.CreateMaskEncoder();
						using (ZlibWriter maskWriter = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), maskEncoder.OpenDataStream(1, -1, -1, -1), false))
							maskWriter.Write(buffer, 0, ImageMath.GetStride(1, width) * height);
					}
				}
			}
			finally
			{
				pool.Return(buffer, false);
			}
		}
		else
		{
			WriteHeader(encoder, PngColorMode.Indexed, palette, iccProfileData, bitDepth, renderingIntent, null);
		}
		// The buffer changes only the alpha or mask output. The colour data always comes from the
		// stored IDAT bytes.
		CopyImageData(encoder);
	}

	private void WriteGrayAlphaAsGray(ImageEncoder encoder, EncoderCapabilities capabilities, ArrayPool<byte> pool, Func<PngImage, int, ArrayPool<byte>, byte[]> readForAlpha, Func<PngImage, int, ArrayPool<byte>, byte[]> readForMask)
	{
		FilterSelector selector = new FilterSelector();
		// readForMask is stored on the selector so the RGB fallback below reads through the same
		// function as the grey mask path.
		selector.ReadRows = readForMask;
		if (capabilities.GetVersion() >= 14 && capabilities.SupportsAlphaChannel())
		{
			int bufferSize = Gray16Filter.Instance.GetRowSize(width) * height;
			// Gray16Filter splits the samples into a grey plane at the start and an alpha plane at
			// alphaOffset, each with a filter byte per row. With a width of 4 and a height of 2,
			// each plane is 10 bytes and alpha starts at byte 18.
			int alphaOffset = (1 + 2 * width) * height;
			int planeSize = (1 + width) * height;
			byte[] buffer = null;
			try
			{
				buffer = readForAlpha(this, bufferSize, pool);
				Gray16Filter.Instance.Apply(buffer, 0, width, height);
				WriteHeader(encoder, PngColorMode.Gray, null, iccProfileData, 8, renderingIntent, null);
				ImageEncoder alphaEncoder = encoder.CreateAlphaEncoder(8);
				using (ZlibWriter alphaWriter = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), alphaEncoder.OpenDataStream(15, width, 1, 8), false))
					alphaWriter.Write(buffer, alphaOffset, planeSize);
				using (ZlibWriter writer = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), encoder.OpenDataStream(15, width, 1, 8), false))
					writer.Write(buffer, 0, planeSize);
				return;
			}
			finally
			{
				if (buffer != null)
					pool.Return(buffer, false);
			}
		}
		PaletteEntry? background = capabilities.GetBackgroundColor();
		// A grey mask is used when there is no background colour or the background's colour-space
		// kind is 0. Any other background sends the image through the RGB transparency path.
		if (!background.HasValue || background.GetValueOrDefault().GetColorSpace().GetKind() == 0)
		{
			GrayTransparencyFilter filter = new GrayTransparencyFilter(background.HasValue, background.GetValueOrDefault());
			int bufferSize = filter.GetRowSize(width) * height;
			int pixelCount = width * height;
			// The filter leaves one byte per pixel of grey at the start and the 1-bit mask at
			// twice the pixel count.
			int maskOffset = 2 * pixelCount;
			byte[] buffer = null;
			try
			{
				buffer = selector.ReadRows(this, bufferSize, pool);
				filter.Apply(buffer, 0, width, height);
				WriteHeader(encoder, PngColorMode.Gray, null, iccProfileData, 8, renderingIntent, null);
				if (filter.HasTransparency())
				{
					ImageEncoder maskEncoder = encoder.CreateMaskEncoder();
					using (ZlibWriter maskWriter = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), maskEncoder.OpenDataStream(1, -1, -1, -1), false))
						maskWriter.Write(buffer, maskOffset, ImageMath.GetStride(1, width) * height);
				}
				// IdatWriter is given bytes without filter bytes and applies its own row
				// filtering, unlike the direct ZlibWriter paths, whose lengths include one filter
				// byte per row.
				using (IdatWriter writer = new IdatWriter(FilterMode.All, 1, 8, width, new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), encoder.OpenDataStream(15, width, 1, 8), false), false))
					writer.Write(buffer, 0, pixelCount);
				return;
			}
			finally
			{
				if (buffer != null)
					pool.Return(buffer, false);
			}
		}
		WriteRgbaWithTransparency(encoder, capabilities, pool, new Func<PngImage, int, ArrayPool<byte>, byte[]>(selector.ReadFallback));
	}

	private void WriteGrayAlpha16(ImageEncoder encoder, ArrayPool<byte> pool)
	{
		int bufferSize = GrayAlpha8Filter.Instance.GetRowSize(width) * height;
		// dataSize is the size of the filtered 16-bit grey-alpha scanlines, four bytes per pixel
		// plus one per row. The split grey and alpha planes are each two bytes per pixel plus one
		// per row; a width of 3 and a height of 2 gives 26 and 14 bytes.
		int dataSize = (1 + 4 * width) * height;
		int planeSize = (1 + 2 * width) * height;
		byte[] buffer = pool.Rent(bufferSize);
		try
		{
			using (Stream data = OpenImageData())
				ChunkReader.ReadExactly(data, buffer, 0, dataSize);
			GrayAlpha8Filter.Instance.Apply(buffer, 0, width, height);
			WriteHeader(encoder, PngColorMode.Gray, null, iccProfileData, 16, renderingIntent, null);
			ImageEncoder alphaEncoder = encoder.CreateAlphaEncoder(16);
			using (ZlibWriter alphaWriter = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), alphaEncoder.OpenDataStream(15, width, 1, 16), false))
				alphaWriter.Write(buffer, dataSize, planeSize);
			using (ZlibWriter writer = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), encoder.OpenDataStream(15, width, 1, 16), false))
				writer.Write(buffer, 0, planeSize);
		}
		finally
		{
			pool.Return(buffer, false);
		}
	}

	private void WriteRgbaAsRgb(ImageEncoder encoder, EncoderCapabilities capabilities, ArrayPool<byte> pool, Func<PngImage, int, ArrayPool<byte>, byte[]> readForAlpha, Func<PngImage, int, ArrayPool<byte>, byte[]> readForMask)
	{
		if (capabilities.GetVersion() >= 14 && capabilities.SupportsAlphaChannel())
		{
			int bufferSize = Rgba8Filter.Instance.GetRowSize(width) * height;
			// Rgba8Filter leaves filtered RGB rows at the start and filtered alpha rows at
			// alphaOffset. With a width of 2 and a height of 1, the colour plane is 7 bytes and
			// the 3 alpha bytes start at byte 9.
			int alphaOffset = (1 + 4 * width) * height;
			int colorSize = (1 + 3 * width) * height;
			int alphaSize = (1 + width) * height;
			byte[] buffer = null;
			try
			{
				buffer = readForAlpha(this, bufferSize, pool);
				Rgba8Filter.Instance.Apply(buffer, 0, width, height);
				WriteHeader(encoder, PngColorMode.Rgb, null, iccProfileData, 8, renderingIntent, null);
				ImageEncoder alphaEncoder = encoder.CreateAlphaEncoder(8);
				using (ZlibWriter alphaWriter = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), alphaEncoder.OpenDataStream(15, width, 1, 8), false))
					alphaWriter.Write(buffer, alphaOffset, alphaSize);
				using (ZlibWriter writer = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), encoder.OpenDataStream(15, width, 3, 8), false))
					writer.Write(buffer, 0, colorSize);
				return;
			}
			finally
			{
				if (buffer != null)
					pool.Return(buffer, false);
			}
		}
		WriteRgbaWithTransparency(encoder, capabilities, pool, readForMask);
	}

	private void WriteRgbaWithTransparency(ImageEncoder encoder, EncoderCapabilities capabilities, ArrayPool<byte> pool, Func<PngImage, int, ArrayPool<byte>, byte[]> read)
	{
		PaletteEntry? background = capabilities.GetBackgroundColor();
		// With a background colour, the filter can blend against it; without one, the flag tells
		// it no colour was given.
		RgbTransparencyWriter filter = new RgbTransparencyWriter(background.HasValue, background.GetValueOrDefault());
		int bufferSize = filter.GetRowSize(width) * height;
		int pixelCount = width * height;
		// After the filter runs, the buffer holds three bytes of RGB per pixel at the start and
		// the 1-bit mask at four times the pixel count. With 100 pixels, colour fills bytes 0 to
		// 299 and the mask starts at 400.
		int maskOffset = 4 * pixelCount;
		int colorSize = 3 * pixelCount;
		byte[] buffer = null;
		try
		{
			buffer = read(this, bufferSize, pool);
			filter.Apply(buffer, 0, width, height);
			WriteHeader(encoder, PngColorMode.Rgb, null, iccProfileData, 8, renderingIntent, null);
			if (filter.HasTransparency())
			{
				ImageEncoder maskEncoder = encoder.CreateMaskEncoder();
				using (ZlibWriter maskWriter = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), maskEncoder.OpenDataStream(1, -1, -1, -1), false))
					maskWriter.Write(buffer, maskOffset, ImageMath.GetStride(1, width) * height);
			}
			using (IdatWriter writer = new IdatWriter(FilterMode.All, 3, 8, width, new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), encoder.OpenDataStream(15, width, 3, 8), false), false))
				writer.Write(buffer, 0, colorSize);
		}
		finally
		{
			if (buffer != null)
				pool.Return(buffer, false);
		}
	}

	private void WriteRgba16(ImageEncoder encoder, ArrayPool<byte> pool)
	{
		int bufferSize = Rgb16Filter.Instance.GetRowSize(width) * height;
		// The filtered 16-bit RGBA scanlines take eight bytes per pixel plus a filter byte per
		// row. Rgb16Filter splits them into a colour plane at the start and an alpha plane at
		// dataSize.
		int dataSize = (1 + 8 * width) * height;
		int colorSize = (1 + 6 * width) * height;
		int alphaSize = (1 + 2 * width) * height;
		byte[] buffer = pool.Rent(bufferSize);
		try
		{
			using (Stream data = OpenImageData())
				ChunkReader.ReadExactly(data, buffer, 0, dataSize);
			Rgb16Filter.Instance.Apply(buffer, 0, width, height);
			WriteHeader(encoder, PngColorMode.Rgb, null, iccProfileData, 16, renderingIntent, null);
			ImageEncoder alphaEncoder = encoder.CreateAlphaEncoder(16);
			using (ZlibWriter alphaWriter = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), alphaEncoder.OpenDataStream(15, width, 1, 16), false))
				alphaWriter.Write(buffer, dataSize, alphaSize);
			using (ZlibWriter writer = new ZlibWriter(new ZlibOptions(8, 7, false, 2, 0u), encoder.OpenDataStream(15, width, 3, 16), false))
				writer.Write(buffer, 0, colorSize);
		}
		finally
		{
			pool.Return(buffer, false);
		}
	}

	void IPngInfo.WriteChunks(ImageEncoder encoder, EncoderCapabilities capabilities, ArrayPool<byte> pool)
	{
		// Chooses a writer by colour type and bit depth. 16-bit data is kept as it is only when
		// the encoder reports version 15 or later; otherwise it is reduced to 8 bits. A depth not
		// listed for a colour type returns without writing anything.
		ColorType colorType = colorKey.ColorType;
		int bitDepth = colorKey.BitDepth;
		switch (colorType)
		{
			case ColorType.Greyscale:
				switch (bitDepth)
				{
					case 1:
					case 2:
					case 4:
					case 8:
						WriteGray(bitDepth, encoder);
						return;
					case 16:
						if (capabilities.GetVersion() >= 15)
						{
							WriteGray16(encoder);
							return;
						}
						WriteGray16AsGray8(encoder, pool);
						return;
				}
				return;
			case ColorType.Truecolor:
				switch (bitDepth)
				{
					case 8:
						WriteRgb8(encoder);
						return;
					case 16:
						if (capabilities.GetVersion() >= 15)
						{
							WriteRgb16(encoder);
							return;
						}
						WriteRgb16AsRgb8(encoder, pool);
						return;
				}
				return;
			case ColorType.Indexed:
				WriteIndexed(bitDepth, encoder, capabilities, pool);
				return;
			case ColorType.GreyscaleWithAlpha:
				switch (bitDepth)
				{
					case 8:
						// The two reader functions give the alpha path and the mask path each the
						// buffer layout it expects.
						WriteGrayAlphaAsGray(encoder, capabilities, pool, FilterFactories.Instance.ReadGrayAlpha8ForAlpha, FilterFactories.Instance.ReadGrayAlpha8ForMask);
						return;
					case 16:
						if (capabilities.GetVersion() >= 15)
						{
							WriteGrayAlpha16(encoder, pool);
							return;
						}
						WriteGrayAlphaAsGray(encoder, capabilities, pool, FilterFactories.Instance.ReadGrayAlpha16ForAlpha, FilterFactories.Instance.ReadGrayAlpha16ForMask);
						return;
				}
				return;
			case ColorType.TruecolorWithAlpha:
				switch (bitDepth)
				{
					case 8:
						WriteRgbaAsRgb(encoder, capabilities, pool, FilterFactories.Instance.ReadRgba8ForAlpha, FilterFactories.Instance.ReadRgba8ForMask);
						return;
					case 16:
						if (capabilities.GetVersion() >= 15)
						{
							WriteRgba16(encoder, pool);
							return;
						}
						WriteRgbaAsRgb(encoder, capabilities, pool, FilterFactories.Instance.ReadRgba16ForAlpha, FilterFactories.Instance.ReadRgba16ForMask);
						return;
				}
				return;
		}
	}

	private sealed partial class GrayPassFilter : PixelConverter
	{
		static GrayPassFilter()
		{
			// Each filter's static constructor creates a single shared instance. The write paths
			// call it through Instance rather than making new objects.
			Instance = new GrayPassFilter();
		}
	}

	private sealed partial class Gray8Filter : PixelConverter
	{
		static Gray8Filter()
		{
			Instance = new Gray8Filter();
		}
	}

	private sealed partial class GrayKeyFilter : PixelConverter
	{
		public GrayKeyFilter(int key)
		{
			// The 16-bit key is split so it can be compared against big-endian sample bytes; for
			// example, a key of 0x0102 gives a high byte of 1 and a low byte of 2.
			keyHigh = (byte)(key >> 8);
			keyLow = (byte)key;
		}
	}

	private sealed partial class Gray16Filter : PixelConverter
	{
		static Gray16Filter()
		{
			Instance = new Gray16Filter();
		}
	}

	private sealed partial class RgbKeyFilter : PixelConverter
	{
		public RgbKeyFilter(int red, int green, int blue)
		{
			// Each 16-bit channel key is split into big-endian high and low bytes, as
			// GrayKeyFilter does for grey.
			redHigh = (byte)(red >> 8);
			redLow = (byte)red;
			greenHigh = (byte)(green >> 8);
			greenLow = (byte)green;
			blueHigh = (byte)(blue >> 8);
			blueLow = (byte)blue;
		}
	}

	private sealed partial class Rgba8Filter : PixelConverter
	{
		static Rgba8Filter()
		{
			Instance = new Rgba8Filter();
		}
	}

	[Serializable]
	private sealed partial class FilterFactories
	{
		static FilterFactories()
		{
			// A single instance supplies the reader functions and the range conversion used by
			// OpenImageData.
			Instance = new FilterFactories();
		}
	}

	private sealed partial class Indexed8Filter : PixelConverter
	{
		static Indexed8Filter()
		{
			Instance = new Indexed8Filter();
		}
	}

	private sealed partial class FilterSelector
	{
	}

	private sealed partial class GrayAlpha8Filter : PixelConverter
	{
		static GrayAlpha8Filter()
		{
			Instance = new GrayAlpha8Filter();
		}
	}

	private sealed partial class Rgba16Filter : PixelConverter
	{
		static Rgba16Filter()
		{
			Instance = new Rgba16Filter();
		}
	}

	private sealed partial class GrayTransparencyFilter : PixelConverter
	{
		public GrayTransparencyFilter(bool hasBackground, PaletteEntry background)
		{
			this.hasBackground = hasBackground;
			byte alpha, red, green, blue;
			// A background grey level is taken only when the background has equal red, green and
			// blue. Otherwise backgroundGray keeps its default value.
			if (hasBackground && background.TryGetComponents(out alpha, out red, out green, out blue) && red == green && red == blue)
				backgroundGray = red;
		}
	}

	private sealed partial class Rgb8Filter : PixelConverter
	{
		static Rgb8Filter()
		{
			// Creates the shared instance that WriteRgb16AsRgb8 uses to reduce 16-bit RGB rows to
			// 8 bits.
			Instance = new Rgb8Filter();
		}
	}

	private sealed partial class GrayAlpha16Filter : PixelConverter
	{
		static GrayAlpha16Filter()
		{
			Instance = new GrayAlpha16Filter();
		}
	}

	private sealed partial class Rgb16Filter : PixelConverter
	{
		static Rgb16Filter()
		{
			// Creates the shared instance that WriteRgba16 uses to split RGBA rows into colour and
			// alpha planes.
			Instance = new Rgb16Filter();
		}
	}
}
