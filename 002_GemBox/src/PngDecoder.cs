/*
 * Parses a PNG stream's chunks once, in the constructor. It records the header, palette,
 * transparency, compressed ICC profile, rendering intent, resolution, EXIF location and the
 * image-data chunk positions, without inflating any pixels. TryDecodeInto later inflates and
 * unfilters pixels. WriteScanlines hands the image to a graphics context, copying compressed
 * chunks unchanged where possible and otherwise repacking rows with the nested converters. 16-bit
 * data passes through at conformance major version 15 or later and is cut to 8 bits below that.
 * Alpha becomes a separate plane, or a flattened image with a 1-bit mask.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;

internal sealed partial class PngDecoder : PixelFormatDecoder<PixelDescriptor>, ImageDecoder
{
	/// <summary>
	/// Maps each PNG color type and bit depth to the decoded pixel format. Gray with alpha maps to
	/// Bgra32 or Rgba64 because TryDecodeInto expands those pixels after decoding.
	/// </summary>
	static PngDecoder() {
		PixelFormatsByHeader = new Dictionary<PixelDescriptor, PixelFormat3>() {
			{ new PixelDescriptor(ColorType2.Greyscale, 1), PixelFormat3.BlackWhite },
			{ new PixelDescriptor(ColorType2.Greyscale, 2), PixelFormat3.Gray2 },
			{ new PixelDescriptor(ColorType2.Greyscale, 4), PixelFormat3.Gray4 },
			{ new PixelDescriptor(ColorType2.Greyscale, 8), PixelFormat3.Gray8 },
			{ new PixelDescriptor(ColorType2.Greyscale, 16), PixelFormat3.Gray16 },
			{ new PixelDescriptor(ColorType2.Indexed, 1), PixelFormat3.Indexed1 },
			{ new PixelDescriptor(ColorType2.Indexed, 2), PixelFormat3.Indexed2 },
			{ new PixelDescriptor(ColorType2.Indexed, 4), PixelFormat3.Indexed4 },
			{ new PixelDescriptor(ColorType2.Indexed, 8), PixelFormat3.Indexed8 },
			{ new PixelDescriptor(ColorType2.Truecolor, 8), PixelFormat3.Rgb24 },
			{ new PixelDescriptor(ColorType2.TruecolorWithAlpha, 8), PixelFormat3.Bgra32 },
			{ new PixelDescriptor(ColorType2.Truecolor, 16), PixelFormat3.Rgb48 },
			{ new PixelDescriptor(ColorType2.TruecolorWithAlpha, 16), PixelFormat3.Rgba64 },
			{ new PixelDescriptor(ColorType2.GreyscaleWithAlpha, 8), PixelFormat3.Bgra32 },
			{ new PixelDescriptor(ColorType2.GreyscaleWithAlpha, 16), PixelFormat3.Rgba64 }
		};
		// Reverse table from pixel format to PNG header, with an optional converter. Pbgra32 and
		// Prgba64 share the Bgra32 and Rgba64 headers and add an unpremultiply step. Cmyk32 uses
		// the 8-bit truecolor header through a CMYK-to-RGBA-to-RGB chain.
		ResourceMap<PixelFormat3, PixelDescriptor> map = new ResourceMap<PixelFormat3, PixelDescriptor>();
		map.AddEntry(PixelFormat3.BlackWhite, new PixelDescriptor(ColorType2.Greyscale, 1));
		map.AddEntry(PixelFormat3.Gray2, new PixelDescriptor(ColorType2.Greyscale, 2));
		map.AddEntry(PixelFormat3.Gray4, new PixelDescriptor(ColorType2.Greyscale, 4));
		map.AddEntry(PixelFormat3.Gray8, new PixelDescriptor(ColorType2.Greyscale, 8));
		map.AddEntry(PixelFormat3.Gray16, new PixelDescriptor(ColorType2.Greyscale, 16), PixelConverter2.SwapGray16);
		map.AddEntry(PixelFormat3.Indexed1, new PixelDescriptor(ColorType2.Indexed, 1));
		map.AddEntry(PixelFormat3.Indexed2, new PixelDescriptor(ColorType2.Indexed, 2));
		map.AddEntry(PixelFormat3.Indexed4, new PixelDescriptor(ColorType2.Indexed, 4));
		map.AddEntry(PixelFormat3.Indexed8, new PixelDescriptor(ColorType2.Indexed, 8));
		map.AddEntry(PixelFormat3.Rgb24, new PixelDescriptor(ColorType2.Truecolor, 8));
		map.AddEntry(PixelFormat3.Bgra32, new PixelDescriptor(ColorType2.TruecolorWithAlpha, 8), PixelConverter2.SwapBgra32);
		map.AddEntry(PixelFormat3.Pbgra32, new PixelDescriptor(ColorType2.TruecolorWithAlpha, 8), PixelConverter2.Chain(PixelConverter2.SwapBgra32, PixelConverter2.Unpremultiply32));
		map.AddEntry(PixelFormat3.Rgb48, new PixelDescriptor(ColorType2.Truecolor, 16), PixelConverter2.SwapRgb48);
		map.AddEntry(PixelFormat3.Rgba64, new PixelDescriptor(ColorType2.TruecolorWithAlpha, 16), PixelConverter2.SwapRgba64);
		map.AddEntry(PixelFormat3.Prgba64, new PixelDescriptor(ColorType2.TruecolorWithAlpha, 16), PixelConverter2.Chain(PixelConverter2.SwapRgba64, PixelConverter2.Unpremultiply64));
		map.AddEntry(PixelFormat3.Cmyk32, new PixelDescriptor(ColorType2.Truecolor, 8), PixelConverter2.Chain(PixelConverter2.CmykToRgba, PixelConverter2.RgbaToRgb));
		HeaderByPixelFormat = map;
	}

	internal PngDecoder(Stream stream)
		: base(stream, ImageFormat3.Png)
	{
		// NaN marks the resolution as unknown until a pHYs chunk is read.
		PixelsPerUnitX = double.NaN;
		PixelsPerUnitY = double.NaN;
		// Rating stays 12 unless the IHDR checks below fail.
		Rating = 12;
		DataChunks = new List<TimestampedKind>();
		SetInitialized(false);
		// The enumerator leaves the stream at each chunk's data when it yields and seeks to the
		// next chunk itself when resumed, so each case reads only from the current position and
		// need not consume the whole chunk.
		foreach (TimestampedKind chunk in EnumerateChunks(stream, 0L, stream.Length)) {
			switch (chunk.GetKind()) {
				case ChunkType.IHDR:
					Width = StreamExtensions2.ReadInt32BigEndian(stream);
					Height = StreamExtensions2.ReadInt32BigEndian(stream);
					int bitDepth = stream.ReadByte();
					ColorType2 colorType = (ColorType2)(byte)stream.ReadByte();
					Header = new PixelDescriptor(colorType, bitDepth);
					// Positive width and height and three zero bytes after the color type are
					// required; otherwise the rating drops to 0. A non-positive size skips those
					// reads, which is harmless because the enumerator reseeks.
					if (Width > 0 && Height > 0 && stream.ReadByte() == 0 && stream.ReadByte() == 0 && stream.ReadByte() == 0) {
						HeaderValid = true;
					} else {
						Rating = 0;
					}
					break;
				case ChunkType.PLTE:
					// Depends on IHDR having come first. Each entry takes three bytes and is
					// opaque, so a 10-byte chunk yields 3 entries and the extra byte is ignored.
					if (Header.Format == ColorType2.Indexed) {
						Palette = new Brush4[chunk.GetSequence() / 3];
						for (int index = 0; index < Palette.Length; index++) {
							Palette[index] = new Brush4(byte.MaxValue, (byte)stream.ReadByte(), (byte)stream.ReadByte(), (byte)stream.ReadByte());
						}
					}
					break;
				case ChunkType.IDAT:
					// Only position and length are kept. The data is later inflated by
					// OpenDataStream or copied raw by CopyRawData, in the order the chunks appear.
					DataChunks.Add(chunk);
					break;
				case ChunkType.IEND:
					// Returning ends the scan, so chunks after IEND are never read.
					return;
				case ChunkType.tRNS:
					switch (Header.Format) {
						case ColorType2.Greyscale:
							// Grayscale and truecolor keys are 16-bit big-endian values, one or
							// three of them.
							TransparentColorKeys = new int[1] { StreamExtensions2.ReadUInt16BigEndian(stream) };
							break;
						case ColorType2.Truecolor:
							TransparentColorKeys = new int[3] {
								StreamExtensions2.ReadUInt16BigEndian(stream),
								StreamExtensions2.ReadUInt16BigEndian(stream),
								StreamExtensions2.ReadUInt16BigEndian(stream)
							};
							break;
						case ColorType2.Indexed: {
							bool hasTransparency = false;
							// Needs the palette from PLTE. Alpha values beyond the palette size
							// are ignored, and palette entries without one stay opaque.
							PaletteAlpha = new byte[Math.Min(chunk.GetSequence(), Palette.Length)];
							for (int index = 0; index < PaletteAlpha.Length; index++) {
								byte alpha = (byte)stream.ReadByte();
								PaletteAlpha[index] = alpha;
								if (alpha != byte.MaxValue) {
									Palette[index] = Palette[index].WithAlpha(alpha);
									hasTransparency = true;
								}
							}
							// An all-opaque table is dropped, so WriteIndexed takes its plain
							// path.
							if (!hasTransparency) {
								PaletteAlpha = null;
							}
							break;
						}
					}
					break;
				case ChunkType.iCCP: {
					string profileName = StreamExtensions2.ReadNullTerminatedString(stream);
					stream.ReadByte();
					// Subtracts the name, its terminator and the compression-method byte. A
					// 100-byte chunk with a 3-character name leaves 95 profile bytes, which stay
					// compressed until GetFrameBytes inflates them.
					int profileLength = chunk.GetSequence() - profileName.Length - 2;
					if (profileLength >= 0) {
						IccProfile = new byte[profileLength];
						StreamExtensions2.ReadBlock(stream, IccProfile);
					}
					break;
				}
				case ChunkType.sRGB:
					// WriteHeaderSection applies this only when no ICC profile is present.
					RenderingIntentSetting = (ColorKeyValue)(byte)stream.ReadByte();
					break;
				case ChunkType.pHYs: {
					int unitsX = StreamExtensions2.ReadInt32BigEndian(stream);
					int unitsY = StreamExtensions2.ReadInt32BigEndian(stream);
					double unitScale;
					// Unit 1 means per metre, and 0.0254 is metres per inch, so 2835 per metre is
					// about 72 per inch. Unit 0 gives 0 and any other unit -1, and
					// ComputeResolution decides what those mean.
					switch (stream.ReadByte()) {
						case 0:
							unitScale = 0.0;
							break;
						case 1:
							unitScale = 0.0254;
							break;
						default:
							unitScale = -1.0;
							break;
					}
					ImageDecoder3.ComputeResolution(unitsX, unitsY, unitScale, out PixelsPerUnitX, out PixelsPerUnitY);
					break;
				}
				case ChunkType.eXIf:
					// Only the location is kept; TryGetExifOrientation reads the block on demand.
					ExifOffset = stream.Position;
					ExifLength = chunk.GetSequence();
					break;
			}
		}
	}

	public bool IsHeaderValid()
	{
		return HeaderValid;
	}

	/// <summary>
	/// Lazily yields each chunk as start position, data length and type, with the stream left at
	/// the chunk's data. If the signature string is not found at start, the position is restored
	/// and nothing is yielded.
	/// </summary>
	internal static IEnumerable<TimestampedKind> EnumerateChunks(Stream stream, long start, long end)
	{
		long originalPosition = stream.Position;
		stream.Position = start;
		if (!StreamExtensions2.TryReadMatchingString(stream, ResourceStrings.ResolveString(1898298905), false)) {
			stream.Position = originalPosition;
			yield break;
		}
		long position = stream.Position;
		while (position < end) {
			int length = StreamExtensions2.ReadInt32BigEndian(stream);
			// A negative length, or one whose data would not fit before end, ends the scan, so a
			// truncated file keeps the chunks found so far.
			if (length < 0 || length > end - position - 8) {
				break;
			}
			yield return new TimestampedKind(position, length, (ChunkType)StreamExtensions2.ReadInt32BigEndian(stream));
			// Each chunk takes 12 bytes besides its data (length, type and CRC), and the CRC is
			// not read. A 13-byte chunk starting at 8 has its data at 16, and the next chunk
			// starts at 33.
			position += 12 + length;
			stream.Position = position;
		}
		stream.Position = originalPosition;
	}

	/// <summary>
	/// Parses the stored EXIF block and looks up the Orientation entry. On success, offset is the
	/// absolute stream position of the entries (ExifOffset plus their offset inside the block),
	/// returned with the entry index and the byte order. Any failure returns false, orientation 0,
	/// index -1 and offset -1.
	/// </summary>
	internal bool TryGetExifOrientation(out ushort orientation, out long offset, out int index, out bool isLittleEndian)
	{
		offset = -1L;
		if (ExifLength <= 0) {
			orientation = 0;
			index = -1;
			isLittleEndian = false;
			return false;
		}
		byte[] data = new byte[ExifLength];
		GetStream().Position = ExifOffset;
		StreamExtensions2.ReadBlock(GetStream(), data);
		List<ImageFileDirectoryEntry> entries = new List<ImageFileDirectoryEntry>();
		uint entriesOffset;
		if (ImageFileDirectoryEntry.TryReadEntries(data, entries, out isLittleEndian, out entriesOffset) && ListSearch.TryFindIndex<ImageFileDirectoryEntry, ExifTag>(entries, ExifTag.Orientation, out index) && entries[index].TryGetShort(out orientation)) {
			offset = ExifOffset + entriesOffset;
			return true;
		}
		orientation = 0;
		index = -1;
		return false;
	}

	protected override int GetFrameCount2()
	{
		return 1;
	}

	protected override void GetFrameSize(int frame, out int width, out int height)
	{
		width = Width;
		height = Height;
	}

	protected override void ReadRange(int frame, out double resolutionX, out double resolutionY)
	{
		resolutionX = PixelsPerUnitX;
		resolutionY = PixelsPerUnitY;
	}

	protected override Brush4[] GetPalette(int frame)
	{
		return Palette;
	}

	protected override byte[] GetFrameBytes(int frame)
	{
		// Inflates the stored profile on every call, and returns null when the file had no iCCP
		// chunk.
		if (IccProfile != null) {
			using MemoryStream compressed = new MemoryStream(IccProfile);
			using InflateStreamFactory inflate = new InflateStreamFactory(compressed, false);
			return StreamExtensions3.ReadAllBytes(inflate);
		}
		return null;
	}

	internal byte[] GetIccProfile()
	{
		return GetFrameBytes(0);
	}

	internal override DocumentProperties GetProperties()
	{
		return null;
	}

	internal override ResourceHolder2 GetFrameProperties(int frame)
	{
		return null;
	}

	internal override ImageDecoder3 CreateView(int frame, PixelFormat3 format)
	{
		// Re-encodes the frame as PNG in the requested format and parses the result with a new
		// decoder. The writer is disposed before the stream is rewound.
		MemoryStream memoryStream = new MemoryStream();
		using (PngImageWriter writer = new PngImageWriter(memoryStream)) {
			writer.Write(GetFrames().GetFrame(frame), null, format, null, null);
		}
		memoryStream.Position = 0L;
		return new PngDecoder(memoryStream);
	}

	protected override IDictionary<PixelDescriptor, PixelFormat3> ConversionTable()
	{
		return PixelFormatsByHeader;
	}

	protected override ResourceMap<PixelFormat3, PixelDescriptor> ReverseConversionTable()
	{
		return HeaderByPixelFormat;
	}

	/// <summary>
	/// Any access throws.
	/// </summary>
	protected override HashSet<ConversionKey> PendingRequests => throw new NotSupportedException();

	protected override int GetPixelSize(PixelDescriptor format)
	{
		return format.GetBitsPerPixel();
	}

	protected override PixelDescriptor GetNativeFormat(int frame)
	{
		return Header;
	}

	/// <summary>
	/// Direct mode reads unfiltered rows straight into the target. Otherwise rows are read at PNG
	/// stride into a pooled buffer and copied by BitmapCopier. Afterwards gray-with-alpha pixels
	/// are expanded in place to the Bgra32 or Rgba64 layout listed in PixelFormatsByHeader, so the
	/// target must already be sized for that format. Always returns true.
	/// </summary>
	protected override bool TryDecodeInto(int frame, ArraySegment<byte> target, PixelDescriptor format, DecodeOptions options, ArrayPool<byte> pool)
	{
		if (options.IsDirect()) {
			using DecompressStream stream = CreateDecompressStream();
			StreamExtensions2.ReadBlock(stream, target.Array, target.Offset, target.Count);
		} else {
			int length = PixelFormatExtensions.ComputeStride(format.GetBitsPerPixel(), Width) * Height;
			byte[] buffer = pool.Rent(length);
			try {
				using (DecompressStream stream = CreateDecompressStream()) {
					StreamExtensions2.ReadBlock(stream, buffer, 0, length);
				}
				BitmapCopier.Copy(buffer, 0, target.Array, target.Offset, Width, options, format.GetBitsPerPixel());
			} finally {
				pool.Return(buffer, clearArray: false);
			}
		}
		if (GetAlphaConverter(Header) is PixelConverter2 converter) {
			converter.Decode(target.Array, target.Offset, Width, Height);
		}
		return true;
	}

	private DecompressStream CreateDecompressStream()
	{
		// The resulting rows have their filter bytes removed, so readers size their reads without
		// them, for example 2·w·h for 8-bit gray with alpha.
		return new DecompressStream(Header.GetChannelCount(), Header.Bits, Width, OpenDataStream(), false);
	}

	private Stream OpenDataStream()
	{
		// Joins the data part of every IDAT chunk (start + 8, length) in file order into one
		// inflated stream. Its rows still begin with the PNG filter byte.
		return new InflateStreamFactory(new SegmentedStream2(DataChunks.ConvertAll((TimestampedKind chunk) => new KeyValuePair<long, long>(chunk.GetTicks() + 8, chunk.GetSequence())).ToArray(), GetStream(), true), false);
	}

	private static PixelConverter2 GetAlphaConverter(PixelDescriptor format)
	{
		// Only gray with alpha needs a step after decoding.
		if (format.Format == ColorType2.GreyscaleWithAlpha) {
			switch (format.Bits) {
				case 16:
					return PixelConverter2.GrayAlpha16ToRgba64;
				case 8:
					return PixelConverter2.GrayAlpha8ToBgra32;
			}
		}
		return null;
	}

	int ImageDecoder.GetRating()
	{
		return Rating;
	}

	int ImageDecoder.GetWidth()
	{
		return Width;
	}

	int ImageDecoder.GetHeight()
	{
		return Height;
	}

	double ImageDecoder.GetPixelsPerUnitX()
	{
		return PixelsPerUnitX;
	}

	double ImageDecoder.GetPixelsPerUnitY()
	{
		return PixelsPerUnitY;
	}

	ImageTransform ImageDecoder.GetOrientation()
	{
		// EXIF orientation counts from 1 and the enum from 0, so orientation 6 becomes value 5.
		// With no orientation entry the image is untransformed.
		if (!TryGetExifOrientation(out var orientation, out var _, out var _, out var _)) {
			return ImageTransform.RotateNoneFlipNone;
		}
		return (ImageTransform)(orientation - 1);
	}

	byte[] ImageDecoder.GetExifData()
	{
		return null;
	}

	bool ImageDecoder.TryGetAnimationFlag(int frame, out bool animated)
	{
		// Frame 0 reports not animated and returns true; any other frame returns false.
		animated = frame != 0;
		return !animated;
	}

	/// <summary>
	/// The rendering intent is written only when there is no ICC profile. tRNS key values, when
	/// given, go to SetDashArray.
	/// </summary>
	private static void WriteHeaderSection(IGraphicsContext context, ColorSpaceKind2 colorSpace, Brush4[] palette, byte[] iccProfile, int bitsPerComponent, ColorKeyValue? renderingIntent, int[] colorKey)
	{
		context.WritePixels(colorSpace, palette, iccProfile, iccProfile != null);
		context.SetMode(bitsPerComponent);
		if (renderingIntent.HasValue && iccProfile == null) {
			context.SetRenderingIntent(renderingIntent.GetValueOrDefault());
		}
		if (colorKey != null) {
			context.SetDashArray(colorKey);
		}
	}

	private void CopyRawData(IGraphicsContext context)
	{
		using Stream stream = context.OpenRegionStream(15, Width, Header.GetChannelCount(), Header.Bits);
		foreach (TimestampedKind chunk in DataChunks) {
			GetStream().Position = chunk.GetTicks() + 8;
			StreamExtensions3.CopyBytesTo(GetStream(), stream, chunk.GetSequence());
		}
	}

	private void WriteGray(int bits, IGraphicsContext context)
	{
		// Depths up to 8 pass through unchanged together with the tRNS key.
		WriteHeaderSection(context, ColorSpaceKind2.Gray, null, IccProfile, bits, RenderingIntentSetting, TransparentColorKeys);
		CopyRawData(context);
	}

	private void WriteGray16(IGraphicsContext context)
	{
		WriteHeaderSection(context, ColorSpaceKind2.Gray, null, IccProfile, 16, RenderingIntentSetting, TransparentColorKeys);
		CopyRawData(context);
	}

	private void WriteGray16As8(IGraphicsContext context, ArrayPool<byte> pool)
	{
		// No key is passed here, because a matching key becomes a 1-bit mask instead.
		WriteHeaderSection(context, ColorSpaceKind2.Gray, null, IccProfile, 8, RenderingIntentSetting, null);
		// Filtered 16-bit gray takes 1 + 2w bytes per row. When there is a key, the buffer is
		// doubled to hold a second copy.
		int length = GrayPacker.Instance.GetRowSize(Width) * Height;
		byte[] buffer = pool.Rent(((TransparentColorKeys == null) ? length : (length * 2)));
		try {
			using (Stream stream = OpenDataStream()) {
				StreamExtensions2.ReadBlock(stream, buffer, 0, length);
			}
			if (TransparentColorKeys != null) {
				// The copy in the second half is unfiltered for key matching, while the first half
				// keeps its filter bytes for GrayPacker. The matcher then writes its mask over the
				// start of that copy.
				Buffer.BlockCopy(buffer, 0, buffer, length, length);
				DecompressStream.ReversePredictor(buffer, length, Width, Height, 1, 16);
				TransparentGrayMatcher matcher = new TransparentGrayMatcher(TransparentColorKeys[0]);
				matcher.Decode(buffer, length, Width, Height);
				// The mask goes to a cloned context, and only when some pixel matched the key.
				if (matcher.HasMatch()) {
					IGraphicsContext maskContext = context.Clone3();
					using DeflateEncoderStream maskStream = new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), maskContext.OpenRegionStream(1, -1, -1, -1), false);
					maskStream.Write(buffer, length, PixelFormatExtensions.ComputeStride(1, Width) * Height);
				}
			}
			// Shrinks rows in place to 1 + w bytes; width 3 and height 2 turn 14 bytes into 8.
			GrayPacker.Instance.Decode(buffer, 0, Width, Height);
			using DeflateEncoderStream output = new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), context.OpenRegionStream(15, Width, 1, 8), false);
			output.Write(buffer, 0, (1 + Width) * Height);
		} finally {
			pool.Return(buffer, clearArray: false);
		}
	}

	private void WriteRgb(IGraphicsContext context)
	{
		WriteHeaderSection(context, ColorSpaceKind2.Rgb, null, IccProfile, 8, RenderingIntentSetting, TransparentColorKeys);
		CopyRawData(context);
	}

	private void WriteRgb48(IGraphicsContext context)
	{
		WriteHeaderSection(context, ColorSpaceKind2.Rgb, null, IccProfile, 16, RenderingIntentSetting, TransparentColorKeys);
		CopyRawData(context);
	}

	private void WriteRgb48As24(IGraphicsContext context, ArrayPool<byte> pool)
	{
		// Same flow as WriteGray16As8, with three channels and a three-value key.
		WriteHeaderSection(context, ColorSpaceKind2.Rgb, null, IccProfile, 8, RenderingIntentSetting, null);
		int length = Rgb16Packer.Instance.GetRowSize(Width) * Height;
		byte[] buffer = pool.Rent(((TransparentColorKeys == null) ? length : (length * 2)));
		try {
			using (Stream stream = OpenDataStream()) {
				StreamExtensions2.ReadBlock(stream, buffer, 0, length);
			}
			if (TransparentColorKeys != null) {
				Buffer.BlockCopy(buffer, 0, buffer, length, length);
				DecompressStream.ReversePredictor(buffer, length, Width, Height, 3, 16);
				Rgb48KeyMatcher matcher = new Rgb48KeyMatcher(TransparentColorKeys[0], TransparentColorKeys[1], TransparentColorKeys[2]);
				matcher.Decode(buffer, length, Width, Height);
				if (matcher.HasMatch()) {
					IGraphicsContext maskContext = context.Clone3();
					using DeflateEncoderStream maskStream = new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), maskContext.OpenRegionStream(1, -1, -1, -1), false);
					maskStream.Write(buffer, length, PixelFormatExtensions.ComputeStride(1, Width) * Height);
				}
			}
			// Rows shrink from 1 + 6w to 1 + 3w bytes, so width 2 turns 13 bytes into 7 per row.
			Rgb16Packer.Instance.Decode(buffer, 0, Width, Height);
			using DeflateEncoderStream output = new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), context.OpenRegionStream(15, Width, 3, 8), false);
			output.Write(buffer, 0, (1 + 3 * Width) * Height);
		} finally {
			pool.Return(buffer, clearArray: false);
		}
	}

	private void WriteIndexed(int bits, IGraphicsContext context, IPdfAConformance conformance, ArrayPool<byte> pool)
	{
		// With an alpha table, indices are decoded to one byte per pixel so that alpha or a mask
		// can be derived from them. Without one, only the header and the raw data are written.
		if (PaletteAlpha != null) {
			PixelConverter2 unpacker = bits switch {
				1 => PixelConverter2.Unpack1,
				2 => PixelConverter2.Unpack2,
				4 => PixelConverter2.Unpack4,
				_ => null,
			};
			int length = Width * Height;
			byte[] buffer = pool.Rent(length);
			try {
				using (DecompressStream stream = CreateDecompressStream()) {
					// Reads only the packed size. Unpack1, Unpack2 and Unpack4 then widen indices
					// to one byte per pixel, and 8-bit indices need no unpacker.
					int packedLength = PixelFormatExtensions.ComputeStride(bits, Width) * Height;
					StreamExtensions2.ReadBlock(stream, buffer, 0, packedLength);
				}
				unpacker?.Decode(buffer, 0, Width, Height);
				// For conformant version 14 or later, the palette is kept and AlphaUnpacker
				// replaces each index with its alpha. That alpha is filtered, compressed and
				// written as an 8-bit plane through Slice(8).
				if (conformance.GetMajorVersion() >= 14 && conformance.IsConformant()) {
					WriteHeaderSection(context, ColorSpaceKind2.Indexed, Palette, IccProfile, bits, RenderingIntentSetting, null);
					new AlphaUnpacker(PaletteAlpha).Decode(buffer, 0, Width, Height);
					using PngPredictorEncoder encoder = new PngPredictorEncoder(PngFilterType.Default, 1, 8, Width, new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), context.Slice(8).OpenRegionStream(15, Width, 1, 8), false), false);
					encoder.Write(buffer, 0, length);
				} else {
					// Otherwise IndexedDecoder works in place with the palette alpha and the
					// background (AllInk when there is none). The 1-bit mask it leaves at the
					// buffer start is written only if HasUnmapped. When a background exists, the
					// header uses decoder.ToFilters() instead of the palette.
					int maskLength = PixelFormatExtensions.ComputeStride(1, Width) * Height;
					Brush4? background = conformance.GetConformanceLevel();
					IndexedDecoder decoder = new IndexedDecoder(Palette, PaletteAlpha, background ?? PresetColors.AllInk);
					decoder.Decode(buffer, 0, Width, Height);
					WriteHeaderSection(context, ColorSpaceKind2.Indexed, (!background.HasValue) ? Palette : decoder.ToFilters(), IccProfile, bits, RenderingIntentSetting, null);
					if (decoder.HasUnmapped()) {
						using DeflateEncoderStream maskStream = new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), context.Clone3().OpenRegionStream(1, -1, -1, -1), false);
						maskStream.Write(buffer, 0, maskLength);
					}
				}
			} finally {
				pool.Return(buffer, clearArray: false);
			}
		} else {
			WriteHeaderSection(context, ColorSpaceKind2.Indexed, Palette, IccProfile, bits, RenderingIntentSetting, null);
		}
		// In every branch, the original compressed indices are copied unchanged after the header.
		CopyRawData(context);
	}

	/// <summary>
	/// readPlanes returns filtered 8-bit gray/alpha rows of 1 + 2w bytes, and readPixels returns
	/// unfiltered 2-byte pixels. Each comes in a pooled buffer at least as large as requested,
	/// which this method returns to the pool.
	/// </summary>
	private void WriteGrayAlpha(IGraphicsContext context, IPdfAConformance conformance, ArrayPool<byte> pool, Func<PngDecoder, int, ArrayPool<byte>, byte[]> readPlanes, Func<PngDecoder, int, ArrayPool<byte>, byte[]> readPixels)
	{
		// Split path: gray and alpha become separate planes, and the alpha plane is written
		// through Slice(8) before the gray data.
		if (conformance.GetMajorVersion() >= 14 && conformance.IsConformant()) {
			int size = Rgb24Packer.Instance.GetRowSize(Width) * Height;
			int alphaOffset = (1 + 2 * Width) * Height;
			int planeLength = (1 + Width) * Height;
			byte[] buffer = null;
			try {
				buffer = readPlanes.Invoke(this, size, pool);
				Rgb24Packer.Instance.Decode(buffer, 0, Width, Height);
				WriteHeaderSection(context, ColorSpaceKind2.Gray, null, IccProfile, 8, RenderingIntentSetting, null);
				using (DeflateEncoderStream alphaStream = new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), context.Slice(8).OpenRegionStream(15, Width, 1, 8), false)) {
					alphaStream.Write(buffer, alphaOffset, planeLength);
				}
				using DeflateEncoderStream output = new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), context.OpenRegionStream(15, Width, 1, 8), false);
				output.Write(buffer, 0, planeLength);
				// Returning here still runs the finally block, so the buffer goes back to the
				// pool.
				return;
			} finally {
				if (buffer != null) {
					pool.Return(buffer, clearArray: false);
				}
			}
		}
		Brush4? background = conformance.GetConformanceLevel();
		// Flattens as gray when there is no background or its color-space kind is 0. Any other
		// background goes through the RGB path after the pixels are expanded to BGRA32.
		if (!background.HasValue || (int)background.GetValueOrDefault().GetColorSpace().GetKind() == 0) {
			AlphaFlattener flattener = new AlphaFlattener(background.HasValue, background.GetValueOrDefault());
			int size = flattener.GetRowSize(Width) * Height;
			int pixelCount = Width * Height;
			// AlphaFlattener leaves w·h gray bytes at the start and the mask at 2·w·h.
			int maskOffset = 2 * pixelCount;
			int grayLength = pixelCount;
			byte[] pixels = null;
			try {
				pixels = readPixels.Invoke(this, size, pool);
				flattener.Decode(pixels, 0, Width, Height);
				WriteHeaderSection(context, ColorSpaceKind2.Gray, null, IccProfile, 8, RenderingIntentSetting, null);
				if (flattener.HasTransparentPixels()) {
					using DeflateEncoderStream maskStream = new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), context.Clone3().OpenRegionStream(1, -1, -1, -1), false);
					maskStream.Write(pixels, maskOffset, PixelFormatExtensions.ComputeStride(1, Width) * Height);
				}
				using PngPredictorEncoder encoder = new PngPredictorEncoder(PngFilterType.Default, 1, 8, Width, new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), context.OpenRegionStream(15, Width, 1, 8), false), false);
				encoder.Write(pixels, 0, grayLength);
			} finally {
				if (pixels != null) {
					pool.Return(pixels, clearArray: false);
				}
			}
		} else {
			// bufferSize comes from AlphaMode in WriteRgbAlphaFlattened, whose mask sits at 4·w·h,
			// so the buffer has room for the in-place expansion to 4 bytes per pixel.
			WriteRgbAlphaFlattened(context, conformance, pool, (PngDecoder decoder, int bufferSize, ArrayPool<byte> bufferPool) => {
				byte[] data = readPixels.Invoke(decoder, bufferSize, bufferPool);
				PixelConverter2.GrayAlpha8ToBgra32.Decode(data, 0, decoder.Width, decoder.Height);
				return data;
			});
		}
	}

	private void WriteGrayAlpha16(IGraphicsContext context, ArrayPool<byte> pool)
	{
		// The buffer holds the (1 + 4w)·h input plus a (1 + 2w)·h alpha plane after it, as
		// Gray16Packer lays them out.
		int size = Gray16Packer.Instance.GetRowSize(Width) * Height;
		int readLength = (1 + 4 * Width) * Height;
		int planeLength = (1 + 2 * Width) * Height;
		byte[] buffer = pool.Rent(size);
		try {
			using (Stream stream = OpenDataStream()) {
				StreamExtensions2.ReadBlock(stream, buffer, 0, readLength);
			}
			Gray16Packer.Instance.Decode(buffer, 0, Width, Height);
			WriteHeaderSection(context, ColorSpaceKind2.Gray, null, IccProfile, 16, RenderingIntentSetting, null);
			// Alpha goes to Slice(16) as a 16-bit plane, then gray is written to the main context.
			using (DeflateEncoderStream alphaStream = new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), context.Slice(16).OpenRegionStream(15, Width, 1, 16), false)) {
				alphaStream.Write(buffer, readLength, planeLength);
			}
			using DeflateEncoderStream output = new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), context.OpenRegionStream(15, Width, 1, 16), false);
			output.Write(buffer, 0, planeLength);
		} finally {
			pool.Return(buffer, clearArray: false);
		}
	}

	/// <summary>
	/// Same contract as WriteGrayAlpha, except readPlanes gives filtered rows of 1 + 4w bytes and
	/// readPixels gives 4-byte pixels.
	/// </summary>
	private void WriteRgbAlpha(IGraphicsContext context, IPdfAConformance conformance, ArrayPool<byte> pool, Func<PngDecoder, int, ArrayPool<byte>, byte[]> readPlanes, Func<PngDecoder, int, ArrayPool<byte>, byte[]> readPixels)
	{
		if (conformance.GetMajorVersion() >= 14 && conformance.IsConformant()) {
			int size = Rgba32Packer.Instance.GetRowSize(Width) * Height;
			// Rgba32Packer leaves RGB rows of 1 + 3w bytes at the start and alpha rows of 1 + w
			// after the input, so width 10 gives 31 and 11 bytes per row.
			int alphaOffset = (1 + 4 * Width) * Height;
			int colorLength = (1 + 3 * Width) * Height;
			int alphaLength = (1 + Width) * Height;
			byte[] buffer = null;
			try {
				buffer = readPlanes.Invoke(this, size, pool);
				Rgba32Packer.Instance.Decode(buffer, 0, Width, Height);
				WriteHeaderSection(context, ColorSpaceKind2.Rgb, null, IccProfile, 8, RenderingIntentSetting, null);
				using (DeflateEncoderStream alphaStream = new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), context.Slice(8).OpenRegionStream(15, Width, 1, 8), false)) {
					alphaStream.Write(buffer, alphaOffset, alphaLength);
				}
				using DeflateEncoderStream output = new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), context.OpenRegionStream(15, Width, 3, 8), false);
				output.Write(buffer, 0, colorLength);
				return;
			} finally {
				if (buffer != null) {
					pool.Return(buffer, clearArray: false);
				}
			}
		}
		WriteRgbAlphaFlattened(context, conformance, pool, readPixels);
	}

	private void WriteRgbAlphaFlattened(IGraphicsContext context, IPdfAConformance conformance, ArrayPool<byte> pool, Func<PngDecoder, int, ArrayPool<byte>, byte[]> readPixels)
	{
		Brush4? background = conformance.GetConformanceLevel();
		// Flattening is requested only when conformance supplies a background.
		AlphaMode flattener = new AlphaMode(background.HasValue, background.GetValueOrDefault());
		int size = flattener.GetRowSize(Width) * Height;
		int pixelCount = Width * Height;
		// AlphaMode leaves 3·w·h RGB bytes at the start and the mask at 4·w·h. The mask is written
		// only if some pixel is transparent.
		int maskOffset = 4 * pixelCount;
		int colorLength = 3 * pixelCount;
		byte[] buffer = null;
		try {
			buffer = readPixels.Invoke(this, size, pool);
			flattener.Decode(buffer, 0, Width, Height);
			WriteHeaderSection(context, ColorSpaceKind2.Rgb, null, IccProfile, 8, RenderingIntentSetting, null);
			if (flattener.HasTransparentPixels()) {
				using DeflateEncoderStream maskStream = new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), context.Clone3().OpenRegionStream(1, -1, -1, -1), false);
				maskStream.Write(buffer, maskOffset, PixelFormatExtensions.ComputeStride(1, Width) * Height);
			}
			using PngPredictorEncoder encoder = new PngPredictorEncoder(PngFilterType.Default, 3, 8, Width, new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), context.OpenRegionStream(15, Width, 3, 8), false), false);
			encoder.Write(buffer, 0, colorLength);
		} finally {
			if (buffer != null) {
				pool.Return(buffer, clearArray: false);
			}
		}
	}

	private void WriteRgbAlpha64(IGraphicsContext context, ArrayPool<byte> pool)
	{
		// Rgba64Packer lays out color rows of 1 + 6w bytes at the start and alpha rows of 1 + 2w
		// after the (1 + 8w)·h input.
		int size = Rgba64Packer.Instance.GetRowSize(Width) * Height;
		int readLength = (1 + 8 * Width) * Height;
		int colorLength = (1 + 6 * Width) * Height;
		int alphaLength = (1 + 2 * Width) * Height;
		byte[] buffer = pool.Rent(size);
		try {
			using (Stream stream = OpenDataStream()) {
				StreamExtensions2.ReadBlock(stream, buffer, 0, readLength);
			}
			Rgba64Packer.Instance.Decode(buffer, 0, Width, Height);
			WriteHeaderSection(context, ColorSpaceKind2.Rgb, null, IccProfile, 16, RenderingIntentSetting, null);
			using (DeflateEncoderStream alphaStream = new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), context.Slice(16).OpenRegionStream(15, Width, 1, 16), false)) {
				alphaStream.Write(buffer, readLength, alphaLength);
			}
			using DeflateEncoderStream output = new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), context.OpenRegionStream(15, Width, 3, 16), false);
			output.Write(buffer, 0, colorLength);
		} finally {
			pool.Return(buffer, clearArray: false);
		}
	}

	void ImageDecoder.WriteScanlines(IGraphicsContext context, IPdfAConformance conformance, ArrayPool<byte> pool)
	{
		ColorType2 colorType = Header.Format;
		int bits = Header.Bits;
		// Dispatches on color type and bit depth. A depth not listed for a non-indexed color type
		// writes nothing.
		switch (colorType) {
			case ColorType2.Greyscale:
				switch (bits) {
					case 1:
					case 2:
					case 4:
					case 8:
						WriteGray(bits, context);
						return;
					case 16:
						// Version 15 or later takes 16-bit data as is; earlier versions receive it
						// reduced to 8 bits.
						if (conformance.GetMajorVersion() >= 15) {
							WriteGray16(context);
						} else {
							WriteGray16As8(context, pool);
						}
						return;
				}
				break;
			case ColorType2.Truecolor:
				switch (bits) {
					case 8:
						WriteRgb(context);
						return;
					case 16:
						if (conformance.GetMajorVersion() >= 15) {
							WriteRgb48(context);
						} else {
							WriteRgb48As24(context, pool);
						}
						return;
				}
				break;
			case ColorType2.Indexed:
				WriteIndexed(bits, context, conformance, pool);
				return;
			case ColorType2.GreyscaleWithAlpha:
				switch (bits) {
					case 8:
						// Supplies filtered rows of 1 + 2w bytes for the plane split, and
						// unfiltered 2-byte pixels for flattening.
						WriteGrayAlpha(context, conformance, pool, (PngDecoder decoder, int size, ArrayPool<byte> bufferPool) => {
							byte[] buffer = bufferPool.Rent(size);
							using (Stream stream = decoder.OpenDataStream()) {
								int length = (1 + 2 * decoder.Width) * decoder.Height;
								StreamExtensions2.ReadBlock(stream, buffer, 0, length);
							}
							return buffer;
						}, (PngDecoder decoder, int size, ArrayPool<byte> bufferPool) => {
							byte[] buffer = bufferPool.Rent(size);
							using (DecompressStream stream = decoder.CreateDecompressStream()) {
								int length = 2 * decoder.Width * decoder.Height;
								StreamExtensions2.ReadBlock(stream, buffer, 0, length);
							}
							return buffer;
						});
						return;
					case 16:
						if (conformance.GetMajorVersion() >= 15) {
							WriteGrayAlpha16(context, pool);
						} else {
							WriteGrayAlpha(context, conformance, pool, (PngDecoder decoder, int size, ArrayPool<byte> bufferPool) => {
								int length = (1 + 4 * decoder.Width) * decoder.Height;
								// Raw 16-bit rows are larger than the 8-bit layout, so the rental
								// takes the bigger size. At width 10 it reads 41 bytes per row,
								// while Rgb24Packer needs 32.
								byte[] buffer = bufferPool.Rent(Math.Max(size, length));
								using (Stream stream = decoder.OpenDataStream()) {
									StreamExtensions2.ReadBlock(stream, buffer, 0, length);
								}
								Gray8Expander.Instance.Decode(buffer, 0, decoder.Width, decoder.Height);
								return buffer;
							}, delegate(PngDecoder decoder, int size, ArrayPool<byte> bufferPool) {
								// Reads 4 bytes per unfiltered pixel, then Rgba16Packer packs them
								// into the 2-byte pairs AlphaFlattener expects.
								int length = 4 * decoder.Width * decoder.Height;
								byte[] buffer = bufferPool.Rent(Math.Max(size, length));
								using (DecompressStream stream = decoder.CreateDecompressStream()) {
									StreamExtensions2.ReadBlock(stream, buffer, 0, length);
								}
								Rgba16Packer.Instance.Decode(buffer, 0, decoder.Width, decoder.Height);
								return buffer;
							});
						}
						return;
				}
				break;
			case ColorType2.TruecolorWithAlpha:
				switch (bits) {
					case 8:
						// Supplies filtered rows of 1 + 4w bytes for the plane split, and
						// unfiltered 4-byte pixels for flattening.
						WriteRgbAlpha(context, conformance, pool, (PngDecoder decoder, int size, ArrayPool<byte> bufferPool) => {
							byte[] buffer = bufferPool.Rent(size);
							using (Stream stream = decoder.OpenDataStream()) {
								int length = (1 + 4 * decoder.Width) * decoder.Height;
								StreamExtensions2.ReadBlock(stream, buffer, 0, length);
							}
							return buffer;
						}, (PngDecoder decoder, int size, ArrayPool<byte> bufferPool) => {
							byte[] buffer = bufferPool.Rent(size);
							using (DecompressStream stream = decoder.CreateDecompressStream()) {
								int length = 4 * decoder.Width * decoder.Height;
								StreamExtensions2.ReadBlock(stream, buffer, 0, length);
							}
							return buffer;
						});
						return;
					case 16:
						if (conformance.GetMajorVersion() >= 15) {
							WriteRgbAlpha64(context, pool);
						} else {
							WriteRgbAlpha(context, conformance, pool, delegate(PngDecoder decoder, int size, ArrayPool<byte> bufferPool) {
								// Rows are read at full 16-bit size and reduced by
								// Gray8ChannelAdapter to the 1 + 4w rows Rgba32Packer expects. At
								// width 10 it reads 81 bytes per row against 52 needed.
								int length = (1 + 8 * decoder.Width) * decoder.Height;
								byte[] buffer = bufferPool.Rent(Math.Max(size, length));
								using (Stream stream = decoder.OpenDataStream()) {
									StreamExtensions2.ReadBlock(stream, buffer, 0, length);
								}
								Gray8ChannelAdapter.Instance.Decode(buffer, 0, decoder.Width, decoder.Height);
								return buffer;
							}, delegate(PngDecoder decoder, int size, ArrayPool<byte> bufferPool) {
								// Bgra32Packer packs 8-byte unfiltered pixels into the 4-byte
								// pixels AlphaMode reads.
								int length = 8 * decoder.Width * decoder.Height;
								byte[] buffer = bufferPool.Rent(Math.Max(size, length));
								using (DecompressStream stream = decoder.CreateDecompressStream()) {
									StreamExtensions2.ReadBlock(stream, buffer, 0, length);
								}
								Bgra32Packer.Instance.Decode(buffer, 0, decoder.Width, decoder.Height);
								return buffer;
							});
						}
						return;
				}
				break;
		}
	}
}
