/*
 * Parses a PNG stream's chunk list once in the constructor, keeping the header fields, palette,
 * transparency data, ICC profile, rendering intent and resolution, and recording only where each
 * IDAT chunk lies. Pixel work later re-reads those IDAT spans. DecodeRow decodes them into a
 * caller's buffer. WritePixels re-emits the image through an ImageWriter: it either copies the
 * IDAT payload as it is, or decodes it to split out alpha or transparency planes and to write
 * 16-bit samples at 8 bits. Two static tables, built once, link PNG color formats and pixel
 * formats in both directions.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

sealed partial class PngDecoder : DecoderBase<ColorFormat>, IImageInfo
{
	static PngDecoder()
	{
		// Maps each PNG color type and bit depth the decoder accepts to the pixel format it
		// decodes into. Greyscale-with-alpha has no entry of its own and maps to the same formats
		// as truecolor-with-alpha; DecodeRow relies on this and runs an extra alpha converter for
		// those images. Any combination not listed here has no entry.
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

		// This table works in the other direction: for a requested pixel format it gives the PNG
		// color format to decode. The ate entries also attach a converter, while the atd entries
		// attach none. Several targets share one source format. For example, Bgra32 and Pbgra32
		// both read 8-bit truecolor-with-alpha, and Pbgra32 chains gck and then gbv through gdf.
		var table = new j<PixelFormat, ColorFormat>();
		table.atd(PixelFormat.BlackWhite, new ColorFormat(ColorType.Greyscale, 1));
		table.atd(PixelFormat.Gray2, new ColorFormat(ColorType.Greyscale, 2));
		table.atd(PixelFormat.Gray4, new ColorFormat(ColorType.Greyscale, 4));
		table.atd(PixelFormat.Gray8, new ColorFormat(ColorType.Greyscale, 8));
		table.ate(PixelFormat.Gray16, new ColorFormat(ColorType.Greyscale, 16), PixelConverter.gcx);
		table.atd(PixelFormat.Indexed1, new ColorFormat(ColorType.Indexed, 1));
		table.atd(PixelFormat.Indexed2, new ColorFormat(ColorType.Indexed, 2));
		table.atd(PixelFormat.Indexed4, new ColorFormat(ColorType.Indexed, 4));
		table.atd(PixelFormat.Indexed8, new ColorFormat(ColorType.Indexed, 8));
		table.atd(PixelFormat.Rgb24, new ColorFormat(ColorType.Truecolor, 8));
		table.ate(PixelFormat.Bgra32, new ColorFormat(ColorType.TruecolorWithAlpha, 8), PixelConverter.gck);
		table.ate(PixelFormat.Pbgra32, new ColorFormat(ColorType.TruecolorWithAlpha, 8), PixelConverter.gdf(PixelConverter.gck, PixelConverter.gbv));
		table.ate(PixelFormat.Rgb48, new ColorFormat(ColorType.Truecolor, 16), PixelConverter.gcz);
		table.ate(PixelFormat.Rgba64, new ColorFormat(ColorType.TruecolorWithAlpha, 16), PixelConverter.gda);
		table.ate(PixelFormat.Prgba64, new ColorFormat(ColorType.TruecolorWithAlpha, 16), PixelConverter.gdf(PixelConverter.gda, PixelConverter.gcg));
		// Cmyk32 has no PNG color type of its own, so it is read as 8-bit truecolor and reaches
		// its target through the composed gbp and gbx converters.
		table.ate(PixelFormat.Cmyk32, new ColorFormat(ColorType.Truecolor, 8), PixelConverter.gdf(PixelConverter.gbp, PixelConverter.gbx));
		formatTable = table;
	}

	internal PngDecoder(Stream stream) : base(stream, alb.Png)
	{
		// The DPI values stay NaN unless a pHYs chunk is found, so an image without one reports no
		// resolution instead of a made-up default.
		physicalDpiX = double.NaN;
		physicalDpiY = double.NaN;
		// The constructor later sets decodeFlags to 0 when the header's last three bytes aren't
		// all zero. Otherwise the value 12 is kept.
		decodeFlags = 12;
		dataChunks = new List<ChunkInfo>();
		fmw(false);
		// Each handler below reads only the fields it needs. EnumerateChunks seeks to the next
		// chunk from its own tracked offset, so a handler that stops partway through its chunk
		// does no harm.
		foreach (ChunkInfo chunk in EnumerateChunks(stream, 0L, stream.Length))
		{
			switch (chunk.caj())
			{
				case ChunkType.IHDR:
					// IHDR stores width and height as big-endian 32-bit values, followed by the
					// bit depth and then the color type. The read order must follow that layout,
					// which is why this ColorFormat constructor takes the depth first.
					width = BigEndianReader.gpz(stream);
					height = BigEndianReader.gpz(stream);
					headerFormat = new ColorFormat(stream.ReadByte(), (ColorType)(byte)stream.ReadByte());
					// The && chain stops at the first nonzero byte, so not every byte may be read.
					// That is harmless because the next chunk is reached by seeking.
					if (stream.ReadByte() == 0 && stream.ReadByte() == 0 && stream.ReadByte() == 0)
						isStandardHeader = true;
					else
						decodeFlags = 0;
					break;

				case ChunkType.PLTE:
					if (headerFormat.eli == ColorType.Indexed)
					{
						// The entry count is capped by the bytes left in the stream, so a
						// truncated file yields a shorter palette. For example, a chunk length of
						// 768 gives 256 entries of three bytes each. A PLTE chunk in a non-indexed
						// image is ignored.
						palette = new PaletteEntry[(int)Math.Min((long)chunk.cai(), stream.Length - stream.Position) / 3];
						for (int i = 0; i < palette.Length; i++)
							palette[i] = new PaletteEntry(255, (byte)stream.ReadByte(), (byte)stream.ReadByte(), (byte)stream.ReadByte());
					}
					break;

				case ChunkType.IDAT:
					dataChunks.Add(chunk);
					break;

				case ChunkType.tRNS:
					switch (headerFormat.eli)
					{
						case ColorType.Greyscale:
							// For greyscale, tRNS holds one 16-bit sample value to treat as
							// transparent. For truecolor it holds three such values, one for each
							// channel. Other color types fall through with no key.
							transparentKeys = new[] { BigEndianReader.gpw(stream) };
							break;

						case ColorType.Truecolor:
							transparentKeys = new[] { BigEndianReader.gpw(stream), BigEndianReader.gpw(stream), BigEndianReader.gpw(stream) };
							break;

						case ColorType.Indexed:
							// A tRNS chunk that comes before any PLTE chunk is ignored for indexed
							// images, because there are no entries yet to apply alpha to.
							if (palette == null)
								break;
							bool hasTransparency = false;
							// Alpha bytes may cover fewer entries than the palette has. Entries
							// past the chunk's length are left as built from PLTE, and a longer
							// chunk is cut down to the palette's size.
							paletteAlpha = new byte[Math.Min(chunk.cai(), palette.Length)];
							for (int i = 0; i < paletteAlpha.Length; i++)
							{
								var alpha = (byte)stream.ReadByte();
								paletteAlpha[i] = alpha;
								if (alpha != 255)
								{
									palette[i] = palette[i].hag(alpha);
									hasTransparency = true;
								}
							}
							// If every alpha byte is 255, paletteAlpha is dropped. WriteIndexed
							// then takes its plain path and copies the IDAT data without building
							// any transparency planes.
							if (!hasTransparency)
								paletteAlpha = null;
							break;
					}
					break;

				case ChunkType.iCCP:
					{
						var profileName = BigEndianReader.gqg(stream);
						stream.ReadByte();
						// The chunk holds the profile name, its terminator, a compression-method
						// byte and then the profile bytes. Subtracting the name length and 2
						// leaves the byte count of the stored profile.
						var profileLength = chunk.cai() - profileName.Length - 2;
						// A negative length, or one longer than the remaining stream, leaves
						// iccProfile null, so the image is treated as having no profile.
						if (profileLength >= 0 && profileLength <= stream.Length - stream.Position)
						{
							// The stored bytes are kept exactly as they appear in the file.
							// GetIccProfileData processes them through ed each time it is called,
							// while ConfigureWriter and the IImageInfo accessor pass them on
							// unchanged.
							iccProfile = new byte[profileLength];
							BigEndianReader.gqn(stream, iccProfile);
						}
					}
					break;

				case ChunkType.sRGB:
					renderingIntent = (RenderingIntent)(byte)stream.ReadByte();
					break;

				case ChunkType.pHYs:
					{
						var pixelsPerUnitX = BigEndianReader.gpz(stream);
						var pixelsPerUnitY = BigEndianReader.gpz(stream);
						double unitSpecifier;
						// pHYs unit 1 means metres, so the factor 0.0254 is the number of metres
						// in an inch. Unit 0 passes 0, and any other unit value passes -1, leaving
						// tq.fmz to handle those cases.
						switch (stream.ReadByte())
						{
							case 0: unitSpecifier = 0; break;
							case 1: unitSpecifier = 0.0254; break;
							default: unitSpecifier = -1; break;
						}
						// The out arguments overwrite the NaN defaults that were set at the top of
						// the constructor.
						tq.fmz(pixelsPerUnitX, pixelsPerUnitY, unitSpecifier, out physicalDpiX, out physicalDpiY);
					}
					break;
			}
		}
	}

	public bool HasStandardHeader() => isStandardHeader;

	/// <summary>
	/// Because this is an iterator, nothing runs until the first MoveNext call, and the caller's
	/// position is saved at that point. Each yielded ChunkInfo records the offset of the chunk's
	/// length field, its data length and its type. The position is put back only after the walk
	/// reaches its end.
	/// </summary>
	internal static IEnumerable<ChunkInfo> EnumerateChunks(Stream stream, long start, long end)
	{
		var originalPosition = stream.Position;
		stream.Position = start;
		// Chunks are walked only when the bytes at start match the value from sh.fer. Otherwise
		// the iterator yields nothing.
		if (BigEndianReader.gqf(stream, sh.fer(-833929681), false))
		{
			var position = stream.Position;
			while (position < end)
			{
				var length = BigEndianReader.gpz(stream);
				// A negative length (high bit set) stops the walk, because the next chunk's offset
				// could not be computed from it.
				if (length < 0)
					break;
				yield return new ChunkInfo(position, length, (ChunkType)BigEndianReader.gpz(stream));
				// Every chunk takes 12 + length bytes: 4 for the length field, 4 for the type and
				// 4 for the CRC. For example, a chunk at offset 8 with length 13 is followed by
				// the next one at 33.
				position += 12 + length;
				// Seeking here undoes whatever the consumer read during the yield, so the next
				// length field is always read from its correct place.
				stream.Position = position;
			}
		}

		stream.Position = originalPosition;
	}

	/// <summary>
	/// Returns decodeFlags, which the constructor set to 12 and cleared to 0 for a header whose
	/// trailing bytes aren't all zero.
	/// </summary>
	int IImageInfo.__n6d27faabdea83c83eb909934() => decodeFlags;

	int IImageInfo.GetWidth() => width;

	int IImageInfo.GetHeight() => height;

	double IImageInfo.__nc9c831900401a02febe90a7e() => physicalDpiX;

	double IImageInfo.GetPhysicalDpiY() => physicalDpiY;

	byte[] IImageInfo.GetMetadataBlob() => null;

	/// <summary>
	/// Returns the stored profile bytes as they were read, and sets hasProfile to true only when an
	/// iCCP chunk passed the length check.
	/// </summary>
	byte[] IImageInfo.__nf18c0eed5042e25b10cbbe86(out bool hasProfile)
	{
		hasProfile = iccProfile != null;
		return iccProfile;
	}

	protected override int ChannelCount() => 1;

	/// <summary>
	/// Every index gets the same size, because the decoder keeps only one width and height.
	/// </summary>
	protected override void GetDimensions(int index, out int imageWidth, out int imageHeight)
	{
		imageWidth = width;
		imageHeight = height;
	}

	bool IImageInfo.IsFirstPass(int index) => index == 0;

	protected override void __n4e45d5ef75f500cefb87495d(int index, out double dpiX, out double dpiY)
	{
		dpiX = physicalDpiX;
		dpiY = physicalDpiY;
	}

	protected override PaletteEntry[] GetPalette(int index) => palette;

	/// <summary>
	/// The profile bytes are processed through ed and mj.dup every time this is called, so each
	/// call returns a new array. It returns null when there is no profile.
	/// </summary>
	protected override byte[] GetIccProfileData(int index)
	{
		if (iccProfile != null)
			using (var memoryStream = new MemoryStream(iccProfile))
			using (var zlibStream = new ed(memoryStream, false))
				return mj.dup(zlibStream);

		return null;
	}

	internal override aij GetExifData() => null;

	internal override oq __n26ae1fbf241f4bbca89cd8ec(int index) => null;

	/// <summary>
	/// Encodes frame index into an in-memory stream at the requested pixel format through akw. It
	/// then rewinds the stream and parses it again as a new PngDecoder, so a conversion yields a
	/// decoder over its own stream.
	/// </summary>
	internal override tq ConvertTo(int index, PixelFormat pixelFormat)
	{
		var memoryStream = new MemoryStream();
		using (var writer = new akw(memoryStream))
			writer.__n2cd193995b5d2ceb0f6643b9(fmt().fnd(index), null, pixelFormat, null, null);

		memoryStream.Position = 0;
		return new PngDecoder(memoryStream);
	}

	protected override IDictionary<ColorFormat, PixelFormat> GetFormatMap() => formatMap;

	protected override j<PixelFormat, ColorFormat> GetFormatTable() => formatTable;

	/// <summary>
	/// The getter always throws, and hiding it from the debugger stops a watch window from
	/// evaluating it and raising that exception.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected override HashSet<DecoderBase<ColorFormat>.kb> ConsumerSet
	{
		get { throw new NotSupportedException(); }
	}

	protected override int GetSampleBits(ColorFormat format) => format.ell();

	protected override ColorFormat GetHeader(int index) => headerFormat;

	protected override bool DecodeRow(int index, ArraySegment<byte> buffer, ColorFormat format, ahx layout, ArrayPool<byte> pool)
	{
		// When layout.ieo() is true, the decoded rows go straight into the caller's buffer.
		// Otherwise they are decoded into a pooled scratch array of qj.etw(bits, width) × height
		// bytes, and abw.gvs then copies them into the buffer according to layout.
		if (layout.ieo())
		{
			using (var decoder = CreateDecoder())
				BigEndianReader.gqp(decoder, buffer.Array, buffer.Offset, buffer.Count);
		}
		else
		{
			var size = qj.etw(format.ell(), width) * height;
			var array = pool.Rent(size);
			try
			{
				using (var decoder = CreateDecoder())
					BigEndianReader.gqp(decoder, array, 0, size);

				abw.gvs(array, 0, buffer.Array, buffer.Offset, width, layout, format.ell());
			}
			finally
			{
				// The rented array is returned in finally, so a decode failure doesn't leak pooled
				// memory.
				pool.Return(array);
			}
		}

		// Only greyscale-with-alpha needs this step. The format map sends those images to the
		// truecolor-with-alpha formats, so the decoded bytes are rewritten in place afterwards.
		var convertAlpha = GetAlphaConverter(headerFormat);
		if (convertAlpha != null)
			convertAlpha.__ne7913231722a96eea8a48cc4(buffer.Array, buffer.Offset, width, height);

		return true;
	}

	/// <summary>
	/// Each call builds a new decoder over a new data stream, so every read starts again from the
	/// first IDAT chunk.
	/// </summary>
	private DeflateDecoder CreateDecoder() => new DeflateDecoder(headerFormat.elk(), headerFormat.elj, width, CreateDataStream(), false);

	/// <summary>
	/// Each recorded IDAT chunk is described by its start offset and its full span of length + 12
	/// bytes over fms(), in file order.
	/// </summary>
	private Stream CreateDataStream() => new ed(new nc(dataChunks.ConvertAll(chunk => new KeyValuePair<long, long>(chunk.cah(), chunk.cai() + 12)).ToArray(), fms(), true), false);

	private static PixelConverter GetAlphaConverter(ColorFormat format)
	{
		if (format.eli == ColorType.GreyscaleWithAlpha)
		{
			switch (format.elj)
			{
				case 8: return PixelConverter.gct;
				case 16: return PixelConverter.gcv;
			}
		}

		return null;
	}

	private static void ConfigureWriter(ImageWriter writer, ColorModel colorModel, PaletteEntry[] colors, byte[] profile, int bitDepth, RenderingIntent? intent, int[] keys)
	{
		writer.__nf3e14af28e5f75d523fd5f44(colorModel, colors, profile, profile != null);
		writer.__nea54507fa0febf5bc4ce688c(bitDepth);
		// The rendering intent is written only when there is no ICC profile, so the output never
		// carries both.
		if (intent.HasValue && profile == null)
			writer.__n602d95fe7eab1aeae6c3e6ac(intent.GetValueOrDefault());

		if (keys != null)
			writer.__na4fa999ae0947b8b18656898(keys);
	}

	/// <summary>
	/// Seeks past the 8-byte length and type fields of each IDAT chunk and copies exactly its data
	/// length, so the CRC bytes are left out. Chunks are copied in the order they were recorded.
	/// </summary>
	private void CopyImageData(ImageWriter writer)
	{
		using (var stream = writer.__n0dacfdde8008065916b43f19(15, width, headerFormat.elk(), headerFormat.elj))
			foreach (var chunk in dataChunks)
			{
				fms().Position = chunk.cah() + 8;
				mj.duw(fms(), stream, chunk.cai());
			}
	}

	/// <summary>
	/// Dispatches on color type and then on bit depth. A value of 15 or more from options keeps
	/// 16-bit samples. A value of 14 or more, together with the second option flag, selects the
	/// split-alpha paths for alpha images. A type and depth pair that is not listed here writes
	/// nothing.
	/// </summary>
	void IImageInfo.WritePixels(ImageWriter writer, akd options, ArrayPool<byte> pool)
	{
		switch (headerFormat.eli)
		{
			case ColorType.Greyscale:
				switch (headerFormat.elj)
				{
					case 1:
					case 2:
					case 4:
					case 8:
						WriteGrayscale(headerFormat.elj, writer);
						break;

					case 16:
						if (options.__na9aa37d31cdd0a75673f1507() >= 15)
							WriteGray16(writer);
						else
							WriteGray16As8(writer, pool);
						break;
				}
				break;

			case ColorType.Truecolor:
				switch (headerFormat.elj)
				{
					case 8:
						WriteRgb8(writer);
						break;

					case 16:
						if (options.__na9aa37d31cdd0a75673f1507() >= 15)
							WriteRgb16(writer);
						else
							WriteRgb16As8(writer, pool);
						break;
				}
				break;

			case ColorType.Indexed:
				WriteIndexed(headerFormat.elj, writer, options, pool);
				break;

			case ColorType.GreyscaleWithAlpha:
				switch (headerFormat.elj)
				{
					case 8:
						// The two delegates choose which instance reader fills the buffer. The
						// 8-bit and 16-bit sources can then share WriteGrayAlpha, and the same
						// applies to WriteRgba below.
						WriteGrayAlpha(writer, options, pool, (e, size, arrayPool) => e.__n8aecb2b342212f095861bda8(e.width, e.height, size, arrayPool), (e, size, arrayPool) => e.__n1946d08de903cadd011adcf8(e.width, e.height, size, arrayPool));
						break;

					case 16:
						if (options.__na9aa37d31cdd0a75673f1507() >= 15)
							WriteGrayAlpha16(writer, pool);
						else
							WriteGrayAlpha(writer, options, pool, (e, size, arrayPool) => e.__n9ee6d95dcb9074da89348b68(e.width, e.height, size, arrayPool), (e, size, arrayPool) => e.__n925103971f8e1e89ffadc4dc(e.width, e.height, size, arrayPool));
						break;
				}
				break;

			case ColorType.TruecolorWithAlpha:
				switch (headerFormat.elj)
				{
					case 8:
						WriteRgba(writer, options, pool, (e, size, arrayPool) => e.__n2680244ffb6bccb1a4678de9(e.width, e.height, size, arrayPool), (e, size, arrayPool) => e.__ne8ecb8e9d8897336a8f902bf7(e.width, e.height, false, size, arrayPool));
						break;

					case 16:
						if (options.__na9aa37d31cdd0a75673f1507() >= 15)
							WriteRgba16(writer, pool);
						else
							WriteRgba(writer, options, pool, (e, size, arrayPool) => e.__ne64ce39cce55cc9eb48b7ca9(e.width, e.height, size, arrayPool), (e, size, arrayPool) => e.__n909193a5bb13edeb9ed3201d6(e.width, e.height, size, arrayPool));
						break;
				}
				break;
		}
	}

	private void WriteGrayscale(int bitDepth, ImageWriter writer)
	{
		// The bit depth and the color model match the source, so the IDAT payload can be copied
		// without decoding.
		ConfigureWriter(writer, ColorModel.Gray, null, iccProfile, bitDepth, renderingIntent, transparentKeys);
		CopyImageData(writer);
	}

	private void WriteGray16(ImageWriter writer)
	{
		ConfigureWriter(writer, ColorModel.Gray, null, iccProfile, 16, renderingIntent, transparentKeys);
		CopyImageData(writer);
	}

	private void WriteGray16As8(ImageWriter writer, ArrayPool<byte> pool)
	{
		// At 8 bits, the transparent key cannot go into the header, so null is passed here. Any
		// transparency is written instead as a separate 1-bit plane.
		ConfigureWriter(writer, ColorModel.Gray, null, iccProfile, 8, renderingIntent, null);
		var size = Rgba8Converter.Instance.__n372e6e6d56d8c8c1964aeca8(width) * height;
		// With a key present, the rental is doubled so that a second copy of the raw data can sit
		// right after the first. That copy is needed because the first half is converted in place
		// later.
		var array = pool.Rent(transparentKeys == null ? size : size * 2);
		try
		{
			using (var stream = CreateDataStream())
				BigEndianReader.gqp(stream, array, 0, size);

			if (transparentKeys != null)
			{
				// The second half gets its own copy. DeflateDecoder.eui and the key test then work
				// on it at offset size, while the first half stays intact for the 8-bit
				// conversion.
				Buffer.BlockCopy(array, 0, array, size, size);
				DeflateDecoder.eui(array, size, width, height, 1, 16);
				// The key is compared as a 16-bit value. ColorKeyConverter splits it into a high
				// and a low byte to match the big-endian sample order.
				var keyConverter = new ColorKeyConverter(transparentKeys[0]);
				keyConverter.__ne7913231722a96eea8a48cc4(array, size, width, height);
				// The transparency plane is written only if at least one pixel matched the key.
				if (keyConverter.jme())
				{
					var transparencyWriter = writer.__n47d3624072853810ea802085();
					using (var zlibStream = new jt(new tk(8, 7, false, 2, 0u), transparencyWriter.__n0dacfdde8008065916b43f19(1, -1, -1, -1), false))
						zlibStream.Write(array, size, qj.etw(1, width) * height);
				}
			}

			Rgba8Converter.Instance.__ne7913231722a96eea8a48cc4(array, 0, width, height);
			using (var zlibStream = new jt(new tk(8, 7, false, 2, 0u), writer.__n0dacfdde8008065916b43f19(15, width, 1, 8), false))
				zlibStream.Write(array, 0, (1 + width) * height);
		}
		finally
		{
			pool.Return(array);
		}
	}

	private void WriteRgb8(ImageWriter writer)
	{
		ConfigureWriter(writer, ColorModel.Rgb, null, iccProfile, 8, renderingIntent, transparentKeys);
		CopyImageData(writer);
	}

	private void WriteRgb16(ImageWriter writer)
	{
		ConfigureWriter(writer, ColorModel.Rgb, null, iccProfile, 16, renderingIntent, transparentKeys);
		CopyImageData(writer);
	}

	private void WriteRgb16As8(ImageWriter writer, ArrayPool<byte> pool)
	{
		ConfigureWriter(writer, ColorModel.Rgb, null, iccProfile, 8, renderingIntent, null);
		// This is the RGB counterpart of WriteGray16As8, using three 16-bit keys and three
		// channels. For example, width 10 writes 31 bytes per row.
		var size = Rgb16Converter.Instance.__n372e6e6d56d8c8c1964aeca8(width) * height;
		var array = pool.Rent(transparentKeys == null ? size : size * 2);
		try
		{
			using (var stream = CreateDataStream())
				BigEndianReader.gqp(stream, array, 0, size);

			if (transparentKeys != null)
			{
				Buffer.BlockCopy(array, 0, array, size, size);
				DeflateDecoder.eui(array, size, width, height, 3, 16);
				var keyConverter = new RgbKeyConverter(transparentKeys[0], transparentKeys[1], transparentKeys[2]);
				keyConverter.__ne7913231722a96eea8a48cc4(array, size, width, height);
				if (keyConverter.jmn())
				{
					var transparencyWriter = writer.__n47d3624072853810ea802085();
					using (var zlibStream = new jt(new tk(8, 7, false, 2, 0u), transparencyWriter.__n0dacfdde8008065916b43f19(1, -1, -1, -1), false))
						zlibStream.Write(array, size, qj.etw(1, width) * height);
				}
			}

			Rgb16Converter.Instance.__ne7913231722a96eea8a48cc4(array, 0, width, height);
			using (var zlibStream = new jt(new tk(8, 7, false, 2, 0u), writer.__n0dacfdde8008065916b43f19(15, width, 3, 8), false))
				zlibStream.Write(array, 0, (1 + (3 * width)) * height);
		}
		finally
		{
			pool.Return(array);
		}
	}

	private void WriteIndexed(int bitDepth, ImageWriter writer, akd options, ArrayPool<byte> pool)
	{
		// The transparency work here only adds planes. In every case the index data itself is
		// still copied unchanged by CopyImageData at the end.
		if (paletteAlpha != null)
		{
			PixelConverter unpacker;
			// Depths 1, 2 and 4 are unpacked in place to one byte per pixel. Depth 8 is already
			// one byte per pixel and needs no unpacker.
			switch (bitDepth)
			{
				case 1: unpacker = PixelConverter.gbh; break;
				case 2: unpacker = PixelConverter.gbk; break;
				case 4: unpacker = PixelConverter.gbm; break;
				default: unpacker = null; break;
			}

			var pixelCount = width * height;
			var array = pool.Rent(pixelCount);
			try
			{
				using (var decoder = CreateDecoder())
					BigEndianReader.gqp(decoder, array, 0, qj.etw(bitDepth, width) * height);

				unpacker?.__ne7913231722a96eea8a48cc4(array, 0, width, height);

				// In split mode, nn replaces each index with its palette alpha, and the result is
				// written as an 8-bit alpha plane beside the indexed image.
				if (options.__na9aa37d31cdd0a75673f1507() >= 14 && options.__n7c3284d4c48cb9c951073701())
				{
					ConfigureWriter(writer, ColorModel.Indexed, palette, iccProfile, bitDepth, renderingIntent, null);
					new nn(paletteAlpha).__ne7913231722a96eea8a48cc4(array, 0, width, height);
					var alphaWriter = writer.__na64e19ba807783e860e29ad4(8);
					using (var output = new ls(q.ImageData, 1, 8, width, new jt(new tk(8, 7, false, 2, 0u), alphaWriter.__n0dacfdde8008065916b43f19(15, width, 1, 8), false), false))
						output.Write(array, 0, pixelCount);
				}
				else
				{
					var background = options.__na9a7c85311c43e5417450ef2();
					// The background from options is used when one is given, and rw.fbw when it
					// isn't. If a background was given, the palette that aep builds replaces the
					// original palette in the writer.
					var converter = new aep(palette, paletteAlpha, background ?? rw.fbw);
					converter.__ne7913231722a96eea8a48cc4(array, 0, width, height);

					ConfigureWriter(writer, ColorModel.Indexed, background != null ? converter.hlq() : palette, iccProfile, bitDepth, renderingIntent, null);
					// The 1-bit transparency plane is written only when the converter reports that
					// one is needed.
					if (converter.hlp())
					{
						var transparencyWriter = writer.__n47d3624072853810ea802085();
						using (var zlibStream = new jt(new tk(8, 7, false, 2, 0u), transparencyWriter.__n0dacfdde8008065916b43f19(1, -1, -1, -1), false))
							zlibStream.Write(array, 0, qj.etw(1, width) * height);
					}
				}
			}
			finally
			{
				pool.Return(array);
			}
		}
		else
			ConfigureWriter(writer, ColorModel.Indexed, palette, iccProfile, bitDepth, renderingIntent, null);

		CopyImageData(writer);
	}

	private void WriteGrayAlpha(ImageWriter writer, akd options, ArrayPool<byte> pool, Func<PngDecoder, int, ArrayPool<byte>, byte[]> readSplit, Func<PngDecoder, int, ArrayPool<byte>, byte[]> readFallback)
	{
		// In the split path the alpha plane starts after the 8-bit gray-alpha data. For example,
		// width 10 and height 2 give an alphaOffset of 42 and a planeSize of 22. The alpha plane
		// is written first, then the gray plane.
		if (options.__na9aa37d31cdd0a75673f1507() >= 14 && options.__n7c3284d4c48cb9c951073701())
		{
			var size = GrayAlphaConverter.Instance.__n372e6e6d56d8c8c1964aeca8(width) * height;
			var alphaOffset = (1 + (2 * width)) * height;
			var planeSize = (1 + width) * height;
			byte[] array = null;
			try
			{
				array = readSplit(this, size, pool);
				GrayAlphaConverter.Instance.__ne7913231722a96eea8a48cc4(array, 0, width, height);
				ConfigureWriter(writer, ColorModel.Gray, null, iccProfile, 8, renderingIntent, null);
				var alphaWriter = writer.__na64e19ba807783e860e29ad4(8);
				using (var zlibStream = new jt(new tk(8, 7, false, 2, 0u), alphaWriter.__n0dacfdde8008065916b43f19(15, width, 1, 8), false))
					zlibStream.Write(array, alphaOffset, planeSize);

				using (var zlibStream = new jt(new tk(8, 7, false, 2, 0u), writer.__n0dacfdde8008065916b43f19(15, width, 1, 8), false))
					zlibStream.Write(array, 0, planeSize);

				// The return inside try still runs finally, so the rented array is released on
				// both early exits.
				return;
			}
			finally
			{
				if (array != null)
					pool.Return(array);
			}
		}

		var background = options.__na9a7c85311c43e5417450ef2();
		// The gray-only path is taken when there is no background, or when the background's gzt()
		// value is 0. Any other background falls through to the RGB path.
		if (!background.HasValue || background.GetValueOrDefault().gzt().__n54b09a847425549c17832802() == 0)
		{
			var converter = new TransparentGrayConverter(background.HasValue, background.GetValueOrDefault());
			var size = converter.__n372e6e6d56d8c8c1964aeca8(width) * height;
			var pixelCount = width * height;
			// The converter leaves the gray samples at the front of the array and the transparency
			// bits starting at twice the pixel count.
			var transparencyOffset = 2 * pixelCount;
			byte[] array = null;
			try
			{
				array = readFallback(this, size, pool);
				converter.__ne7913231722a96eea8a48cc4(array, 0, width, height);
				ConfigureWriter(writer, ColorModel.Gray, null, iccProfile, 8, renderingIntent, null);
				if (converter.jnj())
				{
					var transparencyWriter = writer.__n47d3624072853810ea802085();
					using (var zlibStream = new jt(new tk(8, 7, false, 2, 0u), transparencyWriter.__n0dacfdde8008065916b43f19(1, -1, -1, -1), false))
						zlibStream.Write(array, transparencyOffset, qj.etw(1, width) * height);
				}

				using (var output = new ls(q.ImageData, 1, 8, width, new jt(new tk(8, 7, false, 2, 0u), writer.__n0dacfdde8008065916b43f19(15, width, 1, 8), false), false))
					output.Write(array, 0, pixelCount);

				return;
			}
			finally
			{
				if (array != null)
					pool.Return(array);
			}
		}

		// A background that failed the test above leads to an RGB image, read through the same
		// fallback reader.
		WriteRgbaWithBackground(writer, options, pool, readFallback);
	}

	private void WriteGrayAlpha16(ImageWriter writer, ArrayPool<byte> pool)
	{
		var size = GrayAlpha16Converter.Instance.__n372e6e6d56d8c8c1964aeca8(width) * height;
		// The 16-bit gray-alpha source rows take 1 + 4 × width bytes. The alpha plane is placed
		// after them, with rows of 1 + 2 × width bytes. For example, width 10 and height 1 give a
		// dataSize of 41 and a planeSize of 21.
		var dataSize = (1 + (4 * width)) * height;
		var planeSize = (1 + (2 * width)) * height;
		var array = pool.Rent(size);
		try
		{
			using (var stream = CreateDataStream())
				BigEndianReader.gqp(stream, array, 0, dataSize);

			GrayAlpha16Converter.Instance.__ne7913231722a96eea8a48cc4(array, 0, width, height);
			ConfigureWriter(writer, ColorModel.Gray, null, iccProfile, 16, renderingIntent, null);

			var alphaWriter = writer.__na64e19ba807783e860e29ad4(16);
			using (var zlibStream = new jt(new tk(8, 7, false, 2, 0u), alphaWriter.__n0dacfdde8008065916b43f19(15, width, 1, 16), false))
				zlibStream.Write(array, dataSize, planeSize);

			using (var zlibStream = new jt(new tk(8, 7, false, 2, 0u), writer.__n0dacfdde8008065916b43f19(15, width, 1, 16), false))
				zlibStream.Write(array, 0, planeSize);
		}
		finally
		{
			pool.Return(array);
		}
	}

	private void WriteRgba(ImageWriter writer, akd options, ArrayPool<byte> pool, Func<PngDecoder, int, ArrayPool<byte>, byte[]> readSplit, Func<PngDecoder, int, ArrayPool<byte>, byte[]> readFallback)
	{
		if (options.__na9aa37d31cdd0a75673f1507() >= 14 && options.__n7c3284d4c48cb9c951073701())
		{
			var size = RgbaConverter.Instance.__n372e6e6d56d8c8c1964aeca8(width) * height;
			// The alpha plane starts where the 8-bit RGBA data ended. For example, width 10 and
			// height 1 give an alphaOffset of 41, a colorSize of 31 and an alphaSize of 11.
			var alphaOffset = (1 + (4 * width)) * height;
			var colorSize = (1 + (3 * width)) * height;
			var alphaSize = (1 + width) * height;
			byte[] array = null;
			try
			{
				array = readSplit(this, size, pool);
				RgbaConverter.Instance.__ne7913231722a96eea8a48cc4(array, 0, width, height);
				ConfigureWriter(writer, ColorModel.Rgb, null, iccProfile, 8, renderingIntent, null);

				var alphaWriter = writer.__na64e19ba807783e860e29ad4(8);
				using (var zlibStream = new jt(new tk(8, 7, false, 2, 0u), alphaWriter.__n0dacfdde8008065916b43f19(15, width, 1, 8), false))
					zlibStream.Write(array, alphaOffset, alphaSize);

				using (var zlibStream = new jt(new tk(8, 7, false, 2, 0u), writer.__n0dacfdde8008065916b43f19(15, width, 3, 8), false))
					zlibStream.Write(array, 0, colorSize);
			}
			finally
			{
				if (array != null)
					pool.Return(array);
			}
		}
		else
			WriteRgbaWithBackground(writer, options, pool, readFallback);
	}

	private void WriteRgbaWithBackground(ImageWriter writer, akd options, ArrayPool<byte> pool, Func<PngDecoder, int, ArrayPool<byte>, byte[]> read)
	{
		var background = options.__na9a7c85311c43e5417450ef2();
		// Whether a background was supplied is passed on along with its value, so aiw can tell a
		// missing background from a default one.
		var converter = new aiw(background.HasValue, background.GetValueOrDefault());
		var size = converter.__n372e6e6d56d8c8c1964aeca8(width) * height;
		var pixelCount = width * height;
		// After conversion, the transparency bits begin at four times the pixel count and the RGB
		// bytes take up the first three times the pixel count.
		var transparencyOffset = 4 * pixelCount;
		var colorSize = 3 * pixelCount;
		byte[] array = null;
		try
		{
			array = read(this, size, pool);
			converter.__ne7913231722a96eea8a48cc4(array, 0, width, height);
			ConfigureWriter(writer, ColorModel.Rgb, null, iccProfile, 8, renderingIntent, null);
			if (converter.imv())
			{
				var transparencyWriter = writer.__n47d3624072853810ea802085();
				using (var zlibStream = new jt(new tk(8, 7, false, 2, 0u), transparencyWriter.__n0dacfdde8008065916b43f19(1, -1, -1, -1), false))
					zlibStream.Write(array, transparencyOffset, qj.etw(1, width) * height);
			}

			using (var output = new ls(q.ImageData, 3, 8, width, new jt(new tk(8, 7, false, 2, 0u), writer.__n0dacfdde8008065916b43f19(15, width, 3, 8), false), false))
				output.Write(array, 0, colorSize);
		}
		finally
		{
			if (array != null)
				pool.Return(array);
		}
	}

	private void WriteRgba16(ImageWriter writer, ArrayPool<byte> pool)
	{
		var size = Rgb16AlphaConverter.Instance.__n372e6e6d56d8c8c1964aeca8(width) * height;
		// 16-bit RGBA rows take 1 + 8 × width bytes, and the converter places the alpha plane
		// after them. For example, width 10 and height 1 give a dataSize of 81, a colorSize of 61
		// and an alphaSize of 21.
		var dataSize = (1 + (8 * width)) * height;
		var colorSize = (1 + (6 * width)) * height;
		var alphaSize = (1 + (2 * width)) * height;
		var array = pool.Rent(size);
		try
		{
			using (var stream = CreateDataStream())
				BigEndianReader.gqp(stream, array, 0, dataSize);

			Rgb16AlphaConverter.Instance.__ne7913231722a96eea8a48cc4(array, 0, width, height);
			ConfigureWriter(writer, ColorModel.Rgb, null, iccProfile, 16, renderingIntent, null);

			var alphaWriter = writer.__na64e19ba807783e860e29ad4(16);
			using (var zlibStream = new jt(new tk(8, 7, false, 2, 0u), alphaWriter.__n0dacfdde8008065916b43f19(15, width, 1, 16), false))
				zlibStream.Write(array, dataSize, alphaSize);

			using (var zlibStream = new jt(new tk(8, 7, false, 2, 0u), writer.__n0dacfdde8008065916b43f19(15, width, 3, 16), false))
				zlibStream.Write(array, 0, colorSize);
		}
		finally
		{
			pool.Return(array);
		}
	}

	/// <summary>
	/// This class declares no state of its own, so one shared Instance is enough. The same holds
	/// for the other single-instance converters below.
	/// </summary>
	private sealed class PassThroughConverter : PixelConverter
	{
		public static readonly PassThroughConverter Instance = new PassThroughConverter();
	}

	private sealed class Rgba8Converter : PixelConverter
	{
		public static readonly Rgba8Converter Instance = new Rgba8Converter();
	}

	private sealed partial class ColorKeyConverter : PixelConverter
	{
		/// <summary>
		/// Splits the 16-bit key into its high and low bytes for comparison with big-endian
		/// samples. For example, key 300 gives 1 and 44.
		/// </summary>
		public ColorKeyConverter(int key)
		{
			jmb = (byte)(key >> 8);
			jmc = (byte)key;
		}
	}

	private sealed class GrayAlphaConverter : PixelConverter
	{
		public static readonly GrayAlphaConverter Instance = new GrayAlphaConverter();
	}

	private sealed partial class RgbKeyConverter : PixelConverter
	{
		/// <summary>
		/// Each of the three 16-bit channel keys is split into a high and a low byte, in red,
		/// green, blue order.
		/// </summary>
		public RgbKeyConverter(int red, int green, int blue)
		{
			jmg = (byte)(red >> 8);
			jmh = (byte)red;
			jmi = (byte)(green >> 8);
			jmj = (byte)green;
			jmk = (byte)(blue >> 8);
			jml = (byte)blue;
		}
	}

	private sealed class RgbaConverter : PixelConverter
	{
		public static readonly RgbaConverter Instance = new RgbaConverter();
	}

	private sealed class SecondaryConverter : PixelConverter
	{
		public static readonly SecondaryConverter Instance = new SecondaryConverter();
	}

	private sealed class GrayAlpha16Converter : PixelConverter
	{
		public static readonly GrayAlpha16Converter Instance = new GrayAlpha16Converter();
	}

	private sealed class Rgba16Converter : PixelConverter
	{
		public static readonly Rgba16Converter Instance = new Rgba16Converter();
	}

	private sealed partial class TransparentGrayConverter : PixelConverter
	{
		/// <summary>
		/// jnh is set only when the background breaks down through gzy into equal red, green and
		/// blue, that is, a neutral gray. Otherwise it keeps its default.
		/// </summary>
		public TransparentGrayConverter(bool hasBackground, PaletteEntry background)
		{
			jng = hasBackground;
			if (hasBackground && background.gzy(out var alpha, out var red, out var green, out var blue) && red == green && red == blue)
				jnh = red;
		}
	}

	private sealed class Rgb16Converter : PixelConverter
	{
		public static readonly Rgb16Converter Instance = new Rgb16Converter();
	}

	private sealed class SecondaryRgbConverter : PixelConverter
	{
		public static readonly SecondaryRgbConverter Instance = new SecondaryRgbConverter();
	}

	private sealed class Rgb16AlphaConverter : PixelConverter
	{
		public static readonly Rgb16AlphaConverter Instance = new Rgb16AlphaConverter();
	}
}
