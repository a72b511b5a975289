/*
 * Reads a PNG stream's chunk list once, keeping the header, palette, transparency, colour profile,
 * resolution and Exif location, and records where the IDAT chunks lie so pixel data can be
 * inflated later when needed. Pixel reads join the IDAT payloads, inflate them, and then either
 * unfilter them through ScanlineReader or pass the filtered bytes to PngFilter. The writing half
 * re-emits the image through an ImageWriter. When the output keeps the source layout, the
 * compressed IDAT bytes are copied unchanged. Otherwise the data is inflated into one pooled
 * buffer, split or reduced in place by the nested converters, and recompressed into separate
 * colour, alpha or mask streams. Each reading step seeks the shared stream before it reads.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using PngChunkType = GemBox.Drawing.Imaging.Png.PngChunkType;

internal sealed class PngDecoder : FrameDecoder<PngHeader>, IImageDecoder
{
	/// <summary>
	/// Parses every chunk in one pass but inflates no pixel data; only the IDAT locations are kept.
	/// Resolution starts as NaN so that a file without pHYs reports no resolution, and IFDOffset
	/// starts at 12.
	/// </summary>
	internal PngDecoder(Stream stream) : base(stream, dcj.Png)
	{
		this.resolutionX = double.NaN;
		this.resolutionY = double.NaN;
		this.IFDOffset = 12;

		this.idats = new List<PngChunk>();

		this.nej(false);

		// When Enumerate yields, the stream stands just past the chunk's length and type fields,
		// so the cases below read the chunk data directly. When resumed, Enumerate seeks to the
		// next chunk itself, so a case may read fewer bytes than the chunk holds.
		foreach (var chunk in Enumerate(stream, 0L, stream.Length)) {
			var chunkType = chunk.lca();

			switch (chunkType) {
				case PngChunkType.IHDR:

					// A negative width or height ends parsing with InvalidDataException; zero
					// passes.
					this.width = StreamHelper.zyf(stream);
					this.height = StreamHelper.zyf(stream);
					if (this.width < 0 || this.height < 0) {
						throw new InvalidDataException();
					}

					// The next two bytes are the bit depth and the colour type, in that order,
					// which is the order PngHeader's constructor receives them.
					this.imageFileType = new PngHeader(stream.ReadByte(), (ColorType)stream.ReadByte());

					// Compression, filter and interlace methods, which should be zero.
					if (stream.ReadByte() == 0 && stream.ReadByte() == 0 && stream.ReadByte() == 0) {
						// isInterlaced becomes true only when all three bytes are zero. The &&
						// chain stops at the first nonzero byte and leaves the rest unread, which
						// does not matter because Enumerate seeks to the next chunk.
						this.isInterlaced = true;
					}
					else {
						// Any nonzero method byte keeps isInterlaced false and clears IFDOffset,
						// which the IImageDecoder accessor reports later.
						this.IFDOffset = 0;
					}

					break;

				case PngChunkType.PLTE:

					// A palette is kept only for indexed images; PLTE in any other colour type is
					// skipped.
					if (this.imageFileType.aifd == ColorType.Indexed) {
						// Each entry is three bytes, and the length is first clamped to what the
						// stream still holds. A 768-byte chunk gives 256 entries; a 10-byte chunk
						// gives 3 and ignores the extra byte.
						this.palette = new PaletteColor[GetAvailableLength(stream, chunk.lbz()) / 3];
						for (int i = 0; i < this.palette.Length; i++) {
							// Entries start fully opaque at alpha 0xFF. C# evaluates the three
							// ReadByte calls left to right, so they take red, green and blue in
							// file order.
							this.palette[i] = new PaletteColor(0xFF, (byte)stream.ReadByte(), (byte)stream.ReadByte(), (byte)stream.ReadByte());
						}
					}
					break;

				case PngChunkType.IDAT:
					// Only the chunk location is stored. CreateImageDataStream and CopyImageData
					// later read these chunks in file order, the order in which PNG joins them
					// into one zlib stream.
					this.idats.Add(chunk);
					break;

				case PngChunkType.IEND:
					// IEND stops parsing, and chunks after it are never looked at.
					return;

				case PngChunkType.tRNS:

					switch (this.imageFileType.aifd) {
						case ColorType.Greyscale:
							// A greyscale key is one 2-byte sample; a truecolour key is three
							// samples, red, green and blue.
							this.imageColorKey = new int[] { StreamHelper.zyb(stream) };
							break;
						case ColorType.Truecolor:
							this.imageColorKey = new int[] { StreamHelper.zyb(stream), StreamHelper.zyb(stream), StreamHelper.zyb(stream) };
							break;
						case ColorType.Indexed:

							// For indexed images, tRNS holds one alpha byte per palette entry and
							// may list fewer entries than the palette has; entries beyond it stay
							// opaque. PNG places PLTE before tRNS, so palette is already filled
							// here.
							bool isAnyOpacity = false;
							// The count is capped at the palette size, so a chunk longer than the
							// palette cannot index past it.
							this.paletteAlpha = new byte[Math.Min(chunk.lbz(), this.palette.Length)];
							for (int i = 0; i < this.paletteAlpha.Length; i++) {
								var opacity = (byte)stream.ReadByte();
								this.paletteAlpha[i] = opacity;
								if (opacity != 0xFF) {
									// Only non-opaque entries are replaced with the result of
									// akdh; fully opaque ones keep their PLTE value.
									this.palette[i] = this.palette[i].akdh(opacity);
									isAnyOpacity = true;
								}
							}

							// If every listed entry is 0xFF the chunk changes nothing, so
							// paletteAlpha is dropped and WriteIndexed takes its plain copy path.
							if (isAnyOpacity == false) {
								this.paletteAlpha = null;
							}
							break;
					}
					break;

				case PngChunkType.iCCP:
					// iCCP data is a profile name ended by a zero byte, then one
					// compression-method byte, then the compressed profile.
					var profileName = StreamHelper.zyw(stream);

					// Skipping compression method.
					stream.ReadByte();

					// The 2 subtracted covers the zero separator and the method byte, because the
					// name length excludes its terminator. A 500-byte chunk with a 3-character
					// name leaves 495 bytes. The profile stays compressed until
					// __nb7ac402d9d650abbc2465dfd inflates it.
					this.imageDataProfile = new byte[GetAvailableLength(stream, chunk.lbz() - profileName.Length - 2)];
					StreamHelper.zza(stream, this.imageDataProfile);

					break;

				case PngChunkType.sRGB:

					// The single data byte is cast straight to RenderingIntent. Once set, it lets
					// WriteImageHeader emit an intent whenever no ICC profile is present.
					this.srgbRenderingIntent = (RenderingIntent)stream.ReadByte();

					break;

				case PngChunkType.pHYs:
					// pHYs holds pixels per unit on each axis, followed by a unit byte.
					var x = StreamHelper.zyf(stream);
					var y = StreamHelper.zyf(stream);
					int unitSpecifier = stream.ReadByte();
					double resolutionUnit;
					// Unit 1 is the metre and gets 0.0254, the number of metres in an inch. Unit 0
					// (no unit, aspect ratio only) gets 0, and any other byte gets -1. The helper
					// below turns these values into resolutionX and resolutionY.
					switch (unitSpecifier) {
						case 0: resolutionUnit = 0d; break;
						case 1: resolutionUnit = 0.0254; break;
						default: resolutionUnit = -1d; break;
					}

					ImageFrame.__n4191d49bce00f23056cd5551((double)x, (double)y, resolutionUnit, out this.resolutionX, out this.resolutionY);

					break;

				case PngChunkType.eXIf:
					// Only the Exif position and clamped length are kept; GetExifOffsetAndLength
					// parses them later. A chunk that clamps to nothing leaves ExifLength at 0,
					// which that method treats as no Exif.
					this.ExifOffset = stream.Position;
					this.ExifLength = GetAvailableLength(stream, chunk.lbz());
					break;
			}
		}
	}

	/// <summary>
	/// Returns the flag set while reading IHDR, which is true only when all three method bytes were
	/// zero.
	/// </summary>
	public bool IsAnimated()
	{
		return this.isInterlaced;
	}

	/// <param name="offset">Offset from stream start where the search for chunks begins.</param>
	/// <param name="totalLength">Position up to which chunks are enumerated.</param>
	internal static IEnumerable<PngChunk> Enumerate(Stream stream, long offset, long totalLength)
	{
		// Because this is an iterator, the body runs only as the caller enumerates, and the code
		// after the loop runs only if enumeration reaches its end.
		long savedPosition = stream.Position;

		stream.Position = offset;
		// Chunks are walked only when zyv matches, at offset, the value that ChunkTypeName.agwg
		// builds. The first chunk is taken to start where zyv leaves the stream.
		if (StreamHelper.zyv(stream, ChunkTypeName.agwg(-1925718222), false)) {
			long chunkOffset = stream.Position;
			while (chunkOffset < totalLength) {
				// A negative length ends enumeration, so a corrupt length field cannot move the
				// offset backwards.
				int chunkLength = StreamHelper.zyf(stream);
				if (chunkLength < 0) {
					break;
				}

				// The type is read right after the length, which leaves the stream at the chunk
				// data for the consumer.
				yield return new PngChunk(chunkOffset, chunkLength, (PngChunkType)StreamHelper.zyf(stream));

				// Each chunk takes 4 length bytes, 4 type bytes, its data and a 4-byte CRC, hence
				// 12 + length: a 13-byte chunk at offset 8 puts the next chunk at 33. Seeking here
				// discards however much the consumer read.
				chunkOffset += 12 + chunkLength;
				stream.Position = chunkOffset;
			}
		}

		stream.Position = savedPosition;
	}

	/// <summary>
	/// Clamps a declared length to the bytes left after the current position, with 0 as the floor.
	/// For a 100-byte stream at position 90, a declared 20 becomes 10; a negative declared length,
	/// such as an iCCP name longer than its chunk, becomes 0.
	/// </summary>
	private static int GetAvailableLength(Stream stream, int length)
	{
		long available = stream.Length - stream.Position;
		if (length > available) {
			length = (int)Math.Max(0L, available);
		}

		return Math.Max(length, 0);
	}

	/// <summary>
	/// Reads the recorded Exif block, parses it with ExifTag.ackm and looks up the Orientation tag.
	/// On success, orientation holds the tag value and length holds the tag's index in dirBlocks as
	/// ListHelper.ozn returns it. offset is ExifOffset plus the directory offset that ackm reports.
	/// Every failure leaves offset at -1 and gives orientation 0, length -1 and false.
	/// </summary>
	internal bool GetExifOffsetAndLength(out ushort orientation, out long offset, out int length, out bool isOrientationPrimary)
	{
		offset = -1L;
		if (this.ExifLength <= 0L) {
			orientation = 0;
			length = -1;
			isOrientationPrimary = false;
			return false;
		}

		var exifInfo = new byte[this.ExifLength];

		// The stream is seeked first because pixel reads may have moved it.
		this.nee().Position = this.ExifOffset;
		StreamHelper.zza(this.nee(), exifInfo);

		var dirBlocks = new List<ExifTag>();
		uint dirOffset;

		if (ExifTag.ackm(exifInfo, dirBlocks, out isOrientationPrimary, out dirOffset) && ListHelper.ozn<ExifTag, ExifTagId>((IList<ExifTag>)dirBlocks, ExifTagId.Orientation, out length)) {
			if (dirBlocks[length].ackh(out orientation)) {
				offset = this.ExifOffset + dirOffset;
				return true;
			}
		}

		orientation = 0;
		length = -1;
		return false;
	}

	/// <summary>
	/// Always reports 1. Every index-taking override here ignores its index and answers for the
	/// single image the constructor parsed.
	/// </summary>
	protected override int __ncabb5c1ec2791da1a4ed240a()
	{
		return 1;
	}

	protected override void GetSize(int index, out int width, out int height)
	{
		width = this.width;
		height = this.height;
	}

	/// <summary>
	/// NaN on both axes unless a pHYs chunk was present.
	/// </summary>
	protected override void GetResolution(int index, out double resolutionX, out double resolutionY)
	{
		resolutionX = this.resolutionX;
		resolutionY = this.resolutionY;
	}

	/// <summary>
	/// Null unless the image is indexed and had a PLTE chunk.
	/// </summary>
	protected override PaletteColor[] GetPalette(int index)
	{
		return this.palette;
	}

	/// <summary>
	/// Inflates the stored iCCP profile into a new array on every call, or returns null when no
	/// profile chunk was read. The nested using blocks dispose the inflater before the memory
	/// stream.
	/// </summary>
	protected override byte[] __nb7ac402d9d650abbc2465dfd(int index)
	{
		if (this.imageDataProfile != null) {
			using (MemoryStream stream = new MemoryStream(this.imageDataProfile)) {
				using (var decoder = new InflateStream(stream, false)) {
					return StreamCopier.pei(decoder);
				}
			}
		}

		return null;
	}

	internal override Metadata GetAuxiliaryData()
	{
		return null;
	}

	internal override Thumbnail GetAuxiliaryFrameData(int index)
	{
		return null;
	}

	/// <summary>
	/// Re-encodes the frame as PNG in the requested pixel format into memory, then parses that
	/// output with a fresh PngDecoder. The encoder's using block ends before the rewind, so
	/// anything it writes on disposal is already in memoryStream.
	/// </summary>
	internal override ImageFrame ConvertTo(int index, PixelFormat pixelFormat)
	{
		var memoryStream = new MemoryStream();
		using (var encoder = new PngEncoder(memoryStream)) {
			encoder.__n2c1496404785c7fd2d3ecf95(this.neg().nfc(index), null, pixelFormat, null, null);
		}

		memoryStream.Position = 0L;

		return new PngDecoder(memoryStream);
	}

	/// <summary>
	/// Returns the single static table shared by every instance, so it must not be modified.
	/// </summary>
	protected override IDictionary<PngHeader, PixelFormat> __n42df10d1265feadfc3eaae86()
	{
		return imageFileTypeDictionary;
	}

	protected override BidirectionalMap<PixelFormat, PngHeader> GetPixelFormatMap()
	{
		return reverseDictionary;
	}

	/// <summary>
	/// The getter always throws; DebuggerBrowsable Never keeps the debugger from evaluating it and
	/// showing the exception.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected override HashSet<FrameDecoder<PngHeader>.edx> ExcludedKeys {
		get {
			throw new NotSupportedException();
		}
	}

	protected override int GetBitsPerSample(PngHeader header)
	{
		return header.aifg();
	}

	/// <summary>
	/// The header parsed from IHDR serves every index.
	/// </summary>
	protected override PngHeader GetHeader(int index)
	{
		return this.imageFileType;
	}

	/// <summary>
	/// When flags.akif() holds, ScanlineReader supplies the bytes straight into destination.
	/// Otherwise the still-filtered inflated data, with one filter byte per row, goes into a pooled
	/// buffer, and PngFilter.iyt writes the result into destination. Either way, 8-bit and 16-bit
	/// greyscale-with-alpha data then passes in place through the converter from GetAlphaConverter.
	/// The method always returns true; read failures surface as exceptions.
	/// </summary>
	protected override bool __n28de45d899a2653fadd8d7fa(int index, ArraySegment<byte> destination, PngHeader fileType, FrameFlags flags, ArrayPool<byte> bufferPool)
	{
		if (flags.akif()) {
			using (ScanlineReader reader = this.CreateScanlineReader()) {
				StreamHelper.zza((Stream)reader, destination.Array, destination.Offset, destination.Count);
			}
		}
		else {
			// checked turns an oversized width-by-height product into an OverflowException instead
			// of a wrapped, too small buffer.
			int size = checked(BitmapMath.aifq(fileType.aifg(), this.width) * this.height);
			// ArrayPool may hand back a larger array; only the first size bytes are filled and
			// used.
			byte[] buffer = bufferPool.Rent(size);
			try {
				using (ScanlineReader reader = this.CreateScanlineReader()) {
					StreamHelper.zza((Stream)reader, buffer, 0, size);
				}

				PngFilter.iyt(buffer, 0, destination.Array, destination.Offset, this.width, flags, fileType.aifg());
			}
			finally {
				// The finally returns the buffer even when reading throws. clearArray false leaves
				// the image bytes in it.
				bufferPool.Return(buffer, false);
			}
		}

		PixelConverter converter = GetAlphaConverter(this.imageFileType);
		if (converter != null) {
			converter.ConvertScanlines(destination.Array, destination.Offset, this.width, this.height);
		}

		return true;
	}

	private ScanlineReader CreateScanlineReader()
	{
		// Each call wraps a newly built inflating stream, so every reader starts at the first row.
		return new ScanlineReader(this.imageFileType.aiff(), this.imageFileType.aife, this.width, this.CreateImageDataStream(), false);
	}

	private Stream CreateImageDataStream()
	{
		// ChunkReadStream gets one (offset, length) pair per IDAT chunk. Adding 8 skips the length
		// and type fields, and the length leaves out the CRC, so the payloads read as one
		// continuous zlib stream for InflateStream.
		return new InflateStream(
			new ChunkReadStream(
				this.idats.ConvertAll(chunk => new KeyValuePair<long, long>(chunk.lby() + 8L, (long)chunk.lbz())).ToArray(), this.nee(), true), false);
	}

	private static PixelConverter GetAlphaConverter(PngHeader fileType)
	{
		// Only greyscale-with-alpha at depth 8 or 16 gets a converter after reading; every other
		// layout is returned as read.
		if (fileType.aifd == ColorType.GreyscaleWithAlpha) {
			switch (fileType.aife) {
				case 8:
					return PixelConverter.ymo;
				case 16:
					return PixelConverter.ymq;
			}
		}

		return null;
	}

	int IImageDecoder.__nf08192b8d5bd5eb1e3a35854()
	{
		// Reports 12 by default, or 0 when IHDR's method bytes were not all zero.
		return this.IFDOffset;
	}

	int IImageDecoder.__ncfd7fb16a3a89c4dbb831a8b()
	{
		return this.width;
	}

	int IImageDecoder.__na0111c5c312cf8f14d8657aa()
	{
		return this.height;
	}

	double IImageDecoder.__n73a1e6363db934b573bae0a1()
	{
		return this.resolutionX;
	}

	double IImageDecoder.__n96de7f9acb010163422b4c7d()
	{
		return this.resolutionY;
	}

	Rotation IImageDecoder.__n92981986a33ef825d9f9590a()
	{
		ushort value;
		long offset;
		int length;
		bool isPrimary;

		// Missing Exif, unparseable Exif and an Orientation tag that ackh cannot read all give
		// RotateNoneFlipNone.
		if (!this.GetExifOffsetAndLength(out value, out offset, out length, out isPrimary)) {
			return Rotation.RotateNoneFlipNone;
		}

		// Exif orientation values start at 1, so the value is shifted down by one before the cast:
		// orientation 1 becomes enum value 0, and 6 becomes 5.
		return (Rotation)(value - 1);
	}

	byte[] IImageDecoder.__na44563ceb239524a02fdcd87()
	{
		return null;
	}

	bool IImageDecoder.__n765f6d577613314f09c6f0b7(int index, out bool isOther)
	{
		// Only index 0 exists; any other index sets isOther and returns false.
		isOther = index != 0;
		return !isOther;
	}

	#region Writing

	/// <summary>
	/// Every recompressed stream in the writing code uses these same deflate settings.
	/// </summary>
	private static ZlibStream CreateZlibStream(Stream target)
	{
		return new ZlibStream(new DeflateSettings(8, 7, false, 2, 0u), target, false);
	}

	/// <summary>
	/// Writes the colour model with its palette and profile first, then the bit depth, and only
	/// then the optional rendering intent and colour key. The intent is skipped whenever a profile
	/// is present, following the PNG rule that sRGB and iCCP are not used together. Callers that
	/// change the bit depth pass null for colorKey, so a 16-bit key never accompanies 8-bit data.
	/// </summary>
	private static void WriteImageHeader(ImageWriter writer, ColorModel colorModel, PaletteColor[] palette, byte[] iccProfile, int bitsPerComponent, RenderingIntent? renderingIntent, int[] colorKey)
	{
		writer.__n1b3e1c109a473e6644e85200(colorModel, palette, iccProfile, iccProfile != null);
		writer.__n00ab4b54006768db58400ce8(bitsPerComponent);
		if (renderingIntent.HasValue && iccProfile == null) {
			writer.__n5c5d3e77331664634a679c00(renderingIntent.GetValueOrDefault());
		}

		if (colorKey != null) {
			writer.__nb7588fc7786b0f1fe9499e07(colorKey);
		}
	}

	/// <summary>
	/// Copies the compressed IDAT payloads byte for byte into the writer's stream, without
	/// inflating or recompressing them. This is correct only when the header just written describes
	/// exactly the source's colour type and bit depth. Payloads are joined in file order, and CRCs
	/// are left out.
	/// </summary>
	private void CopyImageData(ImageWriter writer)
	{
		using (Stream output = writer.__nc88e19f2fbb05d500a3544e5(15, this.width, this.imageFileType.aiff(), this.imageFileType.aife)) {
			foreach (PngChunk chunk in this.idats) {
				// The stream is seeked for each chunk because chunks need not be adjacent and
				// other code may have moved it.
				this.nee().Position = chunk.lby() + 8L;
				StreamCopier.per(this.nee(), output, chunk.lbz());
			}
		}
	}

	/// <summary>
	/// Depths up to 8 keep their layout and tRNS key, so the compressed data is reused as it is.
	/// </summary>
	private void WriteGreyscale(int bpp, ImageWriter writer)
	{
		WriteImageHeader(writer, ColorModel.Gray, null, this.imageDataProfile, bpp, this.srgbRenderingIntent, this.imageColorKey);
		this.CopyImageData(writer);
	}

	private void WriteGray16(ImageWriter writer)
	{
		WriteImageHeader(writer, ColorModel.Gray, null, this.imageDataProfile, 16, this.srgbRenderingIntent, this.imageColorKey);
		this.CopyImageData(writer);
	}

	/// <summary>
	/// Reduces 16-bit greyscale to 8 bits without unfiltering. Keeping the high byte of every
	/// sample still yields valid filtered 8-bit data, because PNG filters work byte by byte against
	/// the byte one pixel back, with no carry between bytes. A 16-bit key cannot survive that
	/// reduction, so it becomes a separate 1-bit mask instead.
	/// </summary>
	private void WriteGray16AsGray8(ImageWriter writer, ArrayPool<byte> bufferPool)
	{
		WriteImageHeader(writer, ColorModel.Gray, null, this.imageDataProfile, 8, this.srgbRenderingIntent, null);

		// Raw data is 1 filter byte plus 2 bytes per pixel in each row, so width 10 and height 4
		// give 84 bytes.
		int size = checked(Gray16ToGray8Converter.Instance.GetScanlineSize(this.width) * this.height);
		// With a key the buffer is doubled. The first half keeps the filtered data for output; the
		// second half is unfiltered to test the key and then holds the mask.
		byte[] buffer = bufferPool.Rent(this.imageColorKey == null ? size : checked(size * 2));
		try {
			using (Stream stream = this.CreateImageDataStream()) {
				StreamHelper.zza(stream, buffer, 0, size);
			}

			if (this.imageColorKey != null) {
				// The copy is made before noh runs on the second half, so the first half stays
				// filtered for the conversion below.
				Buffer.BlockCopy(buffer, 0, buffer, size, size);
				ScanlineReader.noh(buffer, size, this.width, this.height, 1, 16);

				var keyFilter = new Gray16TransparencyKeyFilter(this.imageColorKey[0]);
				// The filter writes mask bits from size onwards, over samples it has already
				// compared.
				keyFilter.ConvertScanlines(buffer, size, this.width, this.height);

				// A mask stream is created only when some pixel matched the key.
				if (keyFilter.HasKeyMatch()) {
					ImageWriter maskWriter = writer.__n794a99f2d43a10e740444a20();
					using (var maskStream = CreateZlibStream(maskWriter.__nc88e19f2fbb05d500a3544e5(1, -1, -1, -1))) {
						maskStream.Write(buffer, size, BitmapMath.aifq(1, this.width) * this.height);
					}
				}
			}

			// Runs after the mask is done and touches only the first half; output rows shrink to 1
			// + width bytes.
			Gray16ToGray8Converter.Instance.ConvertScanlines(buffer, 0, this.width, this.height);

			using (var stream = CreateZlibStream(writer.__nc88e19f2fbb05d500a3544e5(15, this.width, 1, 8))) {
				stream.Write(buffer, 0, (1 + this.width) * this.height);
			}
		}
		finally {
			bufferPool.Return(buffer, false);
		}
	}

	private void WriteRgb24(ImageWriter writer)
	{
		WriteImageHeader(writer, ColorModel.Rgb, null, this.imageDataProfile, 8, this.srgbRenderingIntent, this.imageColorKey);
		this.CopyImageData(writer);
	}

	private void WriteRgb48(ImageWriter writer)
	{
		WriteImageHeader(writer, ColorModel.Rgb, null, this.imageDataProfile, 16, this.srgbRenderingIntent, this.imageColorKey);
		this.CopyImageData(writer);
	}

	/// <summary>
	/// Follows the same steps as WriteGray16AsGray8 with three channels. Raw rows of 1 + 6 × width
	/// bytes shrink to 1 + 3 × width by keeping each sample's high byte. An RGB key becomes a 1-bit
	/// mask when any pixel matches all three 16-bit values.
	/// </summary>
	private void WriteRgb48AsRgb24(ImageWriter writer, ArrayPool<byte> bufferPool)
	{
		WriteImageHeader(writer, ColorModel.Rgb, null, this.imageDataProfile, 8, this.srgbRenderingIntent, null);

		int size = checked(Rgb48ToRgb24FilteredConverter.Instance.GetScanlineSize(this.width) * this.height);
		byte[] buffer = bufferPool.Rent(this.imageColorKey == null ? size : checked(size * 2));
		try {
			using (Stream stream = this.CreateImageDataStream()) {
				StreamHelper.zza(stream, buffer, 0, size);
			}

			if (this.imageColorKey != null) {
				Buffer.BlockCopy(buffer, 0, buffer, size, size);
				ScanlineReader.noh(buffer, size, this.width, this.height, 3, 16);

				var keyFilter = new TransparentRgb48ToRgb24Converter(this.imageColorKey[0], this.imageColorKey[1], this.imageColorKey[2]);
				keyFilter.ConvertScanlines(buffer, size, this.width, this.height);

				if (keyFilter.HasTransparentPixel()) {
					ImageWriter maskWriter = writer.__n794a99f2d43a10e740444a20();
					using (var maskStream = CreateZlibStream(maskWriter.__nc88e19f2fbb05d500a3544e5(1, -1, -1, -1))) {
						maskStream.Write(buffer, size, BitmapMath.aifq(1, this.width) * this.height);
					}
				}
			}

			Rgb48ToRgb24FilteredConverter.Instance.ConvertScanlines(buffer, 0, this.width, this.height);

			using (var stream = CreateZlibStream(writer.__nc88e19f2fbb05d500a3544e5(15, this.width, 3, 8))) {
				stream.Write(buffer, 0, (1 + 3 * this.width) * this.height);
			}
		}
		finally {
			bufferPool.Return(buffer, false);
		}
	}

	/// <summary>
	/// The index data itself is always copied unchanged at the end. When the palette has
	/// transparency, the indices are also read into one byte per pixel so the transparency can be
	/// written separately: either as an 8-bit plane or as a 1-bit mask, with a palette that may be
	/// altered for the background colour.
	/// </summary>
	private void WriteIndexed(int bpp, ImageWriter writer, ImageOptions options, ArrayPool<byte> bufferPool)
	{
		if (this.paletteAlpha != null) {
			PixelConverter unpacker;
			// Depths 1, 2 and 4 pack several indices into each byte and get a converter that runs
			// over the buffer after reading; depth 8 needs none.
			switch (bpp) {
				case 1:
					unpacker = PixelConverter.ylc;
					break;
				case 2:
					unpacker = PixelConverter.ylf;
					break;
				case 4:
					unpacker = PixelConverter.ylh;
					break;
				default:
					unpacker = null;
					break;
			}

			int pixelCount = checked(this.width * this.height);
			// The buffer holds one byte per pixel, its size once the converter has run. The packed
			// read uses only aifq(bpp, width) × height bytes of it.
			byte[] buffer = bufferPool.Rent(pixelCount);
			try {
				using (ScanlineReader reader = this.CreateScanlineReader()) {
					int size = checked(BitmapMath.aifq(bpp, this.width) * this.height);
					StreamHelper.zza((Stream)reader, buffer, 0, size);
				}

				if (unpacker != null) {
					unpacker.ConvertScanlines(buffer, 0, this.width, this.height);
				}

				// When __na2c775f50c7b633d3cb132f4 returns 14 or more and
				// __n7d319de5aa10bec796310ff7 is true, transparency goes out as an 8-bit plane;
				// otherwise it becomes a mask.
				if (options.__na2c775f50c7b633d3cb132f4() >= 14 && options.__n7d319de5aa10bec796310ff7()) {
					// The header is written before any extra writer is requested, and the tRNS key
					// is not passed, as on every other path here.
					WriteImageHeader(writer, ColorModel.Indexed, this.palette, this.imageDataProfile, bpp, this.srgbRenderingIntent, null);

					// PaletteIndexConverter rewrites the indices in place using paletteAlpha, and
					// the result is written as one byte per pixel.
					new PaletteIndexConverter(this.paletteAlpha).ConvertScanlines(buffer, 0, this.width, this.height);

					ImageWriter alphaWriter = writer.__n88d6a2c7d1c2fc97b732eeea(8);
					// ChunkStreamWriter receives bare pixel bytes, pixelCount of them with no
					// per-row filter bytes, unlike the streams written with (1 + width) × height
					// bytes.
					using (var stream = new ChunkStreamWriter(PngChunkKind.Optimum, 1, 8, this.width, CreateZlibStream(alphaWriter.__nc88e19f2fbb05d500a3544e5(15, this.width, 1, 8)), false)) {
						stream.Write(buffer, 0, pixelCount);
					}
				}
				else {
					PaletteColor? backgroundColor = options.__nb61a026c21d780edf3f0ffb5();
					// Without a background option, DefaultColor.aaxr is passed.
					var converter = new TransparentPaletteConverter(this.palette, this.paletteAlpha, backgroundColor.GetValueOrDefault(DefaultColor.aaxr));
					converter.ConvertScanlines(buffer, 0, this.width, this.height);
					// The header waits until the converter has run because, when a background
					// colour is set, the palette comes from converter.oaz().
					WriteImageHeader(writer, ColorModel.Indexed, backgroundColor.HasValue ? converter.oaz() : this.palette, this.imageDataProfile, bpp, this.srgbRenderingIntent, null);

					if (converter.oay()) {
						ImageWriter maskWriter = writer.__n794a99f2d43a10e740444a20();
						using (var maskStream = CreateZlibStream(maskWriter.__nc88e19f2fbb05d500a3544e5(1, -1, -1, -1))) {
							// The mask is read from the start of the buffer, where the converter
							// leaves it.
							maskStream.Write(buffer, 0, BitmapMath.aifq(1, this.width) * this.height);
						}
					}
				}
			}
			finally {
				bufferPool.Return(buffer, false);
			}
		}
		else {
			// Without palette transparency, the plain palette and the copied data are enough.
			WriteImageHeader(writer, ColorModel.Indexed, this.palette, this.imageDataProfile, bpp, this.srgbRenderingIntent, null);
		}

		// Runs on every path; the buffer contents fed only the extra plane or mask, never the main
		// image data.
		this.CopyImageData(writer);
	}

	/// <summary>
	/// Writes greyscale with alpha as 8-bit grey plus one of three forms of transparency.
	/// readFiltered must return still-filtered 8-bit grey-alpha rows of 1 + 2 × width bytes, and
	/// readUnfiltered must return 2 bytes per pixel with no filter bytes; the 16-bit caller reduces
	/// its data to these layouts. Under the option test, the data is split into a grey plane and an
	/// alpha plane. Otherwise it is flattened to grey with a 1-bit mask, or sent to
	/// WriteRgbOnBackground when the background fails the akcv test.
	/// </summary>
	private void WriteGreyscaleWithAlpha(ImageWriter writer, ImageOptions options, ArrayPool<byte> bufferPool, Func<PngDecoder, int, ArrayPool<byte>, byte[]> readFiltered, Func<PngDecoder, int, ArrayPool<byte>, byte[]> readUnfiltered)
	{
		if (options.__na2c775f50c7b633d3cb132f4() >= 14 && options.__n7d319de5aa10bec796310ff7()) {
			int size = checked(Gray16AlphaToGray8Converter.Instance.GetScanlineSize(this.width) * this.height);
			// The source fills (1 + 2 × width) × height bytes, so the alpha plane goes right after
			// it. Width 10 and height 3 give offset 63 and a plane length of 33.
			int alphaOffset = checked((1 + 2 * this.width) * this.height);
			int length = checked((1 + this.width) * this.height);
			byte[] buffer = null;
			try {
				buffer = readFiltered(this, size, bufferPool);

				// Both planes keep each row's filter byte. On grey-alpha data a filter refers to
				// the byte one pixel back, which is the same channel, so each plane stays validly
				// filtered.
				Gray16AlphaToGray8Converter.Instance.ConvertScanlines(buffer, 0, this.width, this.height);
				WriteImageHeader(writer, ColorModel.Gray, null, this.imageDataProfile, 8, this.srgbRenderingIntent, null);

				ImageWriter alphaWriter = writer.__n88d6a2c7d1c2fc97b732eeea(8);
				using (var stream = CreateZlibStream(alphaWriter.__nc88e19f2fbb05d500a3544e5(15, this.width, 1, 8))) {
					stream.Write(buffer, alphaOffset, length);
				}

				using (var stream = CreateZlibStream(writer.__nc88e19f2fbb05d500a3544e5(15, this.width, 1, 8))) {
					stream.Write(buffer, 0, length);
				}
				// A return inside try still runs the finally, which returns the buffer.
				return;
			}
			finally {
				if (buffer != null) {
					bufferPool.Return(buffer, false);
				}
			}
		}

		PaletteColor? backgroundColor = options.__nb61a026c21d780edf3f0ffb5();
		// Grey blending is used when no background is set or when the background's akcv result
		// gives 0; any other background falls through to RGB output.
		if (!backgroundColor.HasValue || backgroundColor.GetValueOrDefault().akcv().__n28aa16242b7daeebfac097bb() == 0) {
			var blender = new AlphaBlendConverter(backgroundColor.HasValue, backgroundColor.GetValueOrDefault());
			int size = checked(blender.GetScanlineSize(this.width) * this.height);
			int pixelCount = checked(this.width * this.height);
			// AlphaBlendConverter writes its mask after the 2 × pixelCount source bytes, so the
			// mask is read from there.
			int maskOffset = checked(2 * pixelCount);
			byte[] buffer = null;
			try {
				buffer = readUnfiltered(this, size, bufferPool);

				blender.ConvertScanlines(buffer, 0, this.width, this.height);
				WriteImageHeader(writer, ColorModel.Gray, null, this.imageDataProfile, 8, this.srgbRenderingIntent, null);

				// HasPartialAlpha is true when some pixel had alpha 0, and only then is a mask
				// written.
				if (blender.HasPartialAlpha()) {
					ImageWriter maskWriter = writer.__n794a99f2d43a10e740444a20();
					using (var maskStream = CreateZlibStream(maskWriter.__nc88e19f2fbb05d500a3544e5(1, -1, -1, -1))) {
						maskStream.Write(buffer, maskOffset, BitmapMath.aifq(1, this.width) * this.height);
					}
				}

				using (var stream = new ChunkStreamWriter(PngChunkKind.Optimum, 1, 8, this.width, CreateZlibStream(writer.__nc88e19f2fbb05d500a3544e5(15, this.width, 1, 8)), false)) {
					stream.Write(buffer, 0, pixelCount);
				}
				return;
			}
			finally {
				if (buffer != null) {
					bufferPool.Return(buffer, false);
				}
			}
		}

		// The grey-alpha data passes through PixelConverter.ymo, the same converter
		// GetAlphaConverter picks for 8-bit reads, before the RGB background path sees it.
		this.WriteRgbOnBackground(writer, options, bufferPool, (image, size, pool) =>
		{
			byte[] buffer = readUnfiltered(image, size, pool);
			PixelConverter.ymo.ConvertScanlines(buffer, 0, image.width, image.height);
			return buffer;
		});
	}

	/// <summary>
	/// Keeps full 16-bit precision by splitting still-filtered grey-alpha rows into a 16-bit grey
	/// plane and a 16-bit alpha plane of (1 + 2 × width) × height bytes each, without unfiltering.
	/// The read fills exactly alphaOffset bytes, the whole filtered source, and the alpha plane
	/// lands right after it.
	/// </summary>
	private void WriteGray16WithAlpha(ImageWriter writer, ArrayPool<byte> bufferPool)
	{
		int size = checked(GreyscaleAlpha32ToAlpha16Converter.Instance.GetScanlineSize(this.width) * this.height);
		int alphaOffset = checked((1 + 4 * this.width) * this.height);
		int length = checked((1 + 2 * this.width) * this.height);
		byte[] buffer = bufferPool.Rent(size);
		try {
			using (Stream stream = this.CreateImageDataStream()) {
				StreamHelper.zza(stream, buffer, 0, alphaOffset);
			}

			GreyscaleAlpha32ToAlpha16Converter.Instance.ConvertScanlines(buffer, 0, this.width, this.height);
			WriteImageHeader(writer, ColorModel.Gray, null, this.imageDataProfile, 16, this.srgbRenderingIntent, null);

			ImageWriter alphaWriter = writer.__n88d6a2c7d1c2fc97b732eeea(16);
			using (var stream = CreateZlibStream(alphaWriter.__nc88e19f2fbb05d500a3544e5(15, this.width, 1, 16))) {
				stream.Write(buffer, alphaOffset, length);
			}

			using (var stream = CreateZlibStream(writer.__nc88e19f2fbb05d500a3544e5(15, this.width, 1, 16))) {
				stream.Write(buffer, 0, length);
			}
		}
		finally {
			bufferPool.Return(buffer, false);
		}
	}

	/// <summary>
	/// Works like WriteGreyscaleWithAlpha with colour. Under the option test, filtered RGBA rows of
	/// 1 + 4 × width bytes are split into an RGB plane of 1 + 3 × width bytes per row and an alpha
	/// plane of 1 + width bytes per row, placed after the source. Width 10 and height 2 give
	/// rgbLength 62, alphaOffset 82 and alphaLength 22. Otherwise WriteRgbOnBackground handles the
	/// image.
	/// </summary>
	private void WriteRgbWithAlpha(ImageWriter writer, ImageOptions options, ArrayPool<byte> bufferPool, Func<PngDecoder, int, ArrayPool<byte>, byte[]> readFiltered, Func<PngDecoder, int, ArrayPool<byte>, byte[]> readUnfiltered)
	{
		if (options.__na2c775f50c7b633d3cb132f4() >= 14 && options.__n7d319de5aa10bec796310ff7()) {
			int size = checked(Rgba64ToRgb48Converter.Instance.GetScanlineSize(this.width) * this.height);
			int alphaOffset = checked((1 + 4 * this.width) * this.height);
			int rgbLength = checked((1 + 3 * this.width) * this.height);
			int alphaLength = checked((1 + this.width) * this.height);

			byte[] buffer = null;
			try {
				buffer = readFiltered(this, size, bufferPool);

				Rgba64ToRgb48Converter.Instance.ConvertScanlines(buffer, 0, this.width, this.height);
				WriteImageHeader(writer, ColorModel.Rgb, null, this.imageDataProfile, 8, this.srgbRenderingIntent, null);

				ImageWriter alphaWriter = writer.__n88d6a2c7d1c2fc97b732eeea(8);
				using (var stream = CreateZlibStream(alphaWriter.__nc88e19f2fbb05d500a3544e5(15, this.width, 1, 8))) {
					stream.Write(buffer, alphaOffset, alphaLength);
				}

				using (var stream = CreateZlibStream(writer.__nc88e19f2fbb05d500a3544e5(15, this.width, 3, 8))) {
					stream.Write(buffer, 0, rgbLength);
				}
				return;
			}
			finally {
				if (buffer != null) {
					bufferPool.Return(buffer, false);
				}
			}
		}

		this.WriteRgbOnBackground(writer, options, bufferPool, readUnfiltered);
	}

	/// <summary>
	/// Expects readUnfiltered to deliver 4 bytes per pixel with no filter bytes. After
	/// PaletteRgbConverter runs in place, 3 colour bytes per pixel are taken from the start of the
	/// buffer, and the mask is taken from 4 × pixelCount, after the source data. The mask is
	/// written only when sjv() is true, and the colour goes through ChunkStreamWriter as bare
	/// pixels.
	/// </summary>
	private void WriteRgbOnBackground(ImageWriter writer, ImageOptions options, ArrayPool<byte> bufferPool, Func<PngDecoder, int, ArrayPool<byte>, byte[]> readUnfiltered)
	{
		PaletteColor? backgroundColor = options.__nb61a026c21d780edf3f0ffb5();

		var converter = new PaletteRgbConverter(backgroundColor.HasValue, backgroundColor.GetValueOrDefault());
		int size = checked(converter.GetScanlineSize(this.width) * this.height);
		int pixelCount = checked(this.width * this.height);
		int maskOffset = checked(4 * pixelCount);
		int rgbLength = checked(3 * pixelCount);

		byte[] buffer = null;
		try {
			buffer = readUnfiltered(this, size, bufferPool);

			converter.ConvertScanlines(buffer, 0, this.width, this.height);
			WriteImageHeader(writer, ColorModel.Rgb, null, this.imageDataProfile, 8, this.srgbRenderingIntent, null);

			if (converter.sjv()) {
				ImageWriter maskWriter = writer.__n794a99f2d43a10e740444a20();
				using (var maskStream = CreateZlibStream(maskWriter.__nc88e19f2fbb05d500a3544e5(1, -1, -1, -1))) {
					maskStream.Write(buffer, maskOffset, BitmapMath.aifq(1, this.width) * this.height);
				}
			}

			using (var stream = new ChunkStreamWriter(PngChunkKind.Optimum, 3, 8, this.width, CreateZlibStream(writer.__nc88e19f2fbb05d500a3544e5(15, this.width, 3, 8)), false)) {
				stream.Write(buffer, 0, rgbLength);
			}
		}
		finally {
			if (buffer != null) {
				bufferPool.Return(buffer, false);
			}
		}
	}

	/// <summary>
	/// This is the 16-bit counterpart of the split path. Filtered rows of 1 + 8 × width bytes
	/// become an RGB plane of 1 + 6 × width bytes per row and an alpha plane of 1 + 2 × width bytes
	/// per row, both still filtered and both 16-bit.
	/// </summary>
	private void WriteRgb48WithAlpha(ImageWriter writer, ArrayPool<byte> bufferPool)
	{
		int size = checked(Rgba64ToRgb48Expander.Instance.GetScanlineSize(this.width) * this.height);
		int alphaOffset = checked((1 + 8 * this.width) * this.height);
		int rgbLength = checked((1 + 6 * this.width) * this.height);
		int alphaLength = checked((1 + 2 * this.width) * this.height);
		byte[] buffer = bufferPool.Rent(size);
		try {
			using (Stream stream = this.CreateImageDataStream()) {
				StreamHelper.zza(stream, buffer, 0, alphaOffset);
			}

			Rgba64ToRgb48Expander.Instance.ConvertScanlines(buffer, 0, this.width, this.height);
			WriteImageHeader(writer, ColorModel.Rgb, null, this.imageDataProfile, 16, this.srgbRenderingIntent, null);

			ImageWriter alphaWriter = writer.__n88d6a2c7d1c2fc97b732eeea(16);
			using (var stream = CreateZlibStream(alphaWriter.__nc88e19f2fbb05d500a3544e5(15, this.width, 1, 16))) {
				stream.Write(buffer, alphaOffset, alphaLength);
			}

			using (var stream = CreateZlibStream(writer.__nc88e19f2fbb05d500a3544e5(15, this.width, 3, 16))) {
				stream.Write(buffer, 0, rgbLength);
			}
		}
		finally {
			bufferPool.Return(buffer, false);
		}
	}

	/// <summary>
	/// Chooses the writing path from IHDR's colour type and bit depth. 16-bit data keeps its depth
	/// when __na2c775f50c7b633d3cb132f4 returns at least 15 and is reduced to 8 bits otherwise.
	/// Combinations not listed, such as truecolour at another depth, return without writing
	/// anything.
	/// </summary>
	void IImageDecoder.__n47ed795a630166517556d6ec(ImageWriter writer, ImageOptions options, ArrayPool<byte> bufferPool)
	{
		ColorType colorType = this.imageFileType.aifd;
		int bpp = this.imageFileType.aife;

		switch (colorType) {
			case ColorType.Greyscale:
				switch (bpp) {
					case 1:
					case 2:
					case 4:
					case 8:
						this.WriteGreyscale(bpp, writer);
						return;
					case 16:
						if (options.__na2c775f50c7b633d3cb132f4() >= 15) {
							this.WriteGray16(writer);
							return;
						}
						this.WriteGray16AsGray8(writer, bufferPool);
						return;
				}
				return;

			case ColorType.Truecolor:
				switch (bpp) {
					case 8:
						this.WriteRgb24(writer);
						return;
					case 16:
						if (options.__na2c775f50c7b633d3cb132f4() >= 15) {
							this.WriteRgb48(writer);
							return;
						}
						this.WriteRgb48AsRgb24(writer, bufferPool);
						return;
				}
				return;

			case ColorType.Indexed:
				this.WriteIndexed(bpp, writer, options, bufferPool);
				return;

			case ColorType.GreyscaleWithAlpha:
				switch (bpp) {
					case 8:
						this.WriteGreyscaleWithAlpha(writer, options, bufferPool,
							(image, size, pool) => {
								// The filtered reader returns inflated rows of 1 + 2 × width bytes
								// that still carry their filter bytes.
								byte[] buffer = pool.Rent(size);
								using (Stream stream = image.CreateImageDataStream()) {
									int imageSize = checked((1 + 2 * image.width) * image.height);
									StreamHelper.zza(stream, buffer, 0, imageSize);
								}

								return buffer;
							},
							(image, size, pool) => {
								// The unfiltered reader returns 2 bytes per pixel through
								// ScanlineReader, with no filter bytes.
								byte[] buffer = pool.Rent(size);
								using (ScanlineReader reader = image.CreateScanlineReader()) {
									int imageSize = checked(2 * image.width * image.height);
									StreamHelper.zza((Stream)reader, buffer, 0, imageSize);
								}

								return buffer;
							});
						return;
					case 16:
						if (options.__na2c775f50c7b633d3cb132f4() >= 15) {
							this.WriteGray16WithAlpha(writer, bufferPool);
							return;
						}
						this.WriteGreyscaleWithAlpha(writer, options, bufferPool,
							(image, size, pool) => {
								// The 16-bit source is larger than the reduced data, so the rental
								// takes the bigger of the two sizes.
								// GreyscaleAlpha16ToAlpha8Converter then shrinks each row to 1 + 2
								// × width bytes, the 8-bit layout.
								int imageSize = checked((1 + 4 * image.width) * image.height);
								byte[] buffer = pool.Rent(Math.Max(size, imageSize));
								using (Stream stream = image.CreateImageDataStream()) {
									StreamHelper.zza(stream, buffer, 0, imageSize);
								}

								GreyscaleAlpha16ToAlpha8Converter.Instance.ConvertScanlines(buffer, 0, image.width, image.height);
								return buffer;
							},
							(image, size, pool) => {
								// Four bytes per unfiltered pixel shrink to two through
								// Rgba32ToRgba16Converter, which keeps the high bytes of grey and
								// alpha.
								int imageSize = checked(4 * image.width * image.height);
								byte[] buffer = pool.Rent(Math.Max(size, imageSize));
								using (ScanlineReader reader = image.CreateScanlineReader()) {
									StreamHelper.zza((Stream)reader, buffer, 0, imageSize);
								}

								Rgba32ToRgba16Converter.Instance.ConvertScanlines(buffer, 0, image.width, image.height);
								return buffer;
							});
						return;
				}
				return;

			case ColorType.TruecolorWithAlpha:
				switch (bpp) {
					case 8:
						this.WriteRgbWithAlpha(writer, options, bufferPool,
							(image, size, pool) => {
								// The filtered reader returns RGBA rows of 1 + 4 × width bytes.
								byte[] buffer = pool.Rent(size);
								using (Stream stream = image.CreateImageDataStream()) {
									int imageSize = checked((1 + 4 * image.width) * image.height);
									StreamHelper.zza(stream, buffer, 0, imageSize);
								}

								return buffer;
							},
							(image, size, pool) => {
								// The unfiltered reader returns 4 bytes per pixel with no filter
								// bytes.
								byte[] buffer = pool.Rent(size);
								using (ScanlineReader reader = image.CreateScanlineReader()) {
									int imageSize = checked(4 * image.width * image.height);
									StreamHelper.zza((Stream)reader, buffer, 0, imageSize);
								}

								return buffer;
							});
						return;
					case 16:
						if (options.__na2c775f50c7b633d3cb132f4() >= 15) {
							this.WriteRgb48WithAlpha(writer, bufferPool);
							return;
						}
						this.WriteRgbWithAlpha(writer, options, bufferPool,
							(image, size, pool) => {
								// Rows of 1 + 8 × width bytes are cut in place to 1 + 4 × width by
								// keeping the high bytes, which matches the 8-bit filtered reader.
								int imageSize = checked((1 + 8 * image.width) * image.height);
								byte[] buffer = pool.Rent(Math.Max(size, imageSize));
								using (Stream stream = image.CreateImageDataStream()) {
									StreamHelper.zza(stream, buffer, 0, imageSize);
								}

								Rgba64ToBgra32FilteredConverter.Instance.ConvertScanlines(buffer, 0, image.width, image.height);
								return buffer;
							},
							(image, size, pool) => {
								// Eight bytes per unfiltered pixel shrink to four, the layout
								// WriteRgbOnBackground expects.
								int imageSize = checked(8 * image.width * image.height);
								byte[] buffer = pool.Rent(Math.Max(size, imageSize));
								using (ScanlineReader reader = image.CreateScanlineReader()) {
									StreamHelper.zza((Stream)reader, buffer, 0, imageSize);
								}

								Rgba64ToBgra32Converter.Instance.ConvertScanlines(buffer, 0, image.width, image.height);
								return buffer;
							});
						return;
				}
				return;

			// Any other colour type writes nothing.
			default:
				return;
		}
	}

	#endregion

	/// <summary>
	/// Maps each IHDR colour type and depth to the pixel format the image is read as. Both 8-bit
	/// alpha types read as Bgra32, and both 16-bit alpha types read as Rgba64.
	/// </summary>
	private static readonly Dictionary<PngHeader, PixelFormat> imageFileTypeDictionary = new Dictionary<PngHeader, PixelFormat> {
		{ new PngHeader(ColorType.Greyscale, 1), PixelFormat.BlackWhite },
		{ new PngHeader(ColorType.Greyscale, 2), PixelFormat.Gray2 },
		{ new PngHeader(ColorType.Greyscale, 4), PixelFormat.Gray4 },
		{ new PngHeader(ColorType.Greyscale, 8), PixelFormat.Gray8 },
		{ new PngHeader(ColorType.Greyscale, 16), PixelFormat.Gray16 },

		{ new PngHeader(ColorType.Indexed, 1), PixelFormat.Indexed1 },
		{ new PngHeader(ColorType.Indexed, 2), PixelFormat.Indexed2 },
		{ new PngHeader(ColorType.Indexed, 4), PixelFormat.Indexed4 },
		{ new PngHeader(ColorType.Indexed, 8), PixelFormat.Indexed8 },

		{ new PngHeader(ColorType.Truecolor, 8), PixelFormat.Rgb24 },
		{ new PngHeader(ColorType.TruecolorWithAlpha, 8), PixelFormat.Bgra32 },

		{ new PngHeader(ColorType.Truecolor, 16), PixelFormat.Rgb48 },
		{ new PngHeader(ColorType.TruecolorWithAlpha, 16), PixelFormat.Rgba64 },

		{ new PngHeader(ColorType.GreyscaleWithAlpha, 8), PixelFormat.Bgra32 },
		{ new PngHeader(ColorType.GreyscaleWithAlpha, 16), PixelFormat.Rgba64 }
	};

	private static readonly BidirectionalMap<PixelFormat, PngHeader> reverseDictionary = CreateReverseDictionary();

	/// <summary>
	/// Maps pixel formats to the PNG header used to write them. Several formats share a header and
	/// differ by the converter passed as the third argument, which yna builds from two converters
	/// where one is not enough; Cmyk32, for example, is written with an 8-bit truecolour header.
	/// </summary>
	private static BidirectionalMap<PixelFormat, PngHeader> CreateReverseDictionary()
	{
		var map = new BidirectionalMap<PixelFormat, PngHeader>();
		map.vgu(PixelFormat.BlackWhite, new PngHeader(ColorType.Greyscale, 1));
		map.vgu(PixelFormat.Gray2, new PngHeader(ColorType.Greyscale, 2));
		map.vgu(PixelFormat.Gray4, new PngHeader(ColorType.Greyscale, 4));
		map.vgu(PixelFormat.Gray8, new PngHeader(ColorType.Greyscale, 8));
		map.vgu(PixelFormat.Gray16, new PngHeader(ColorType.Greyscale, 16), PixelConverter.yms);

		map.vgu(PixelFormat.Indexed1, new PngHeader(ColorType.Indexed, 1));
		map.vgu(PixelFormat.Indexed2, new PngHeader(ColorType.Indexed, 2));
		map.vgu(PixelFormat.Indexed4, new PngHeader(ColorType.Indexed, 4));
		map.vgu(PixelFormat.Indexed8, new PngHeader(ColorType.Indexed, 8));

		map.vgu(PixelFormat.Rgb24, new PngHeader(ColorType.Truecolor, 8));
		map.vgu(PixelFormat.Bgra32, new PngHeader(ColorType.TruecolorWithAlpha, 8), PixelConverter.ymf);
		map.vgu(PixelFormat.Pbgra32, new PngHeader(ColorType.TruecolorWithAlpha, 8), PixelConverter.yna(PixelConverter.ymf, PixelConverter.ylq));

		map.vgu(PixelFormat.Rgb48, new PngHeader(ColorType.Truecolor, 16), PixelConverter.ymu);
		map.vgu(PixelFormat.Rgba64, new PngHeader(ColorType.TruecolorWithAlpha, 16), PixelConverter.ymv);
		map.vgu(PixelFormat.Prgba64, new PngHeader(ColorType.TruecolorWithAlpha, 16), PixelConverter.yna(PixelConverter.ymv, PixelConverter.ymb));

		map.vgu(PixelFormat.Cmyk32, new PngHeader(ColorType.Truecolor, 8), PixelConverter.yna(PixelConverter.ylk, PixelConverter.yls));
		return map;
	}

	/// <summary>
	/// Set while reading IHDR and returned by IsAnimated.
	/// </summary>
	private bool isInterlaced;

	/// <summary>
	/// Starts at 12 and becomes 0 when IHDR's method bytes are not all zero; exposed through
	/// IImageDecoder.
	/// </summary>
	private int IFDOffset;

	private PngHeader imageFileType;

	private int width, height;

	/// <summary>
	/// Holds the IDAT chunk locations in file order; their payloads are read only when pixels are
	/// needed or copied.
	/// </summary>
	private readonly List<PngChunk> idats;

	/// <summary>
	/// tRNS key samples, each a 16-bit value: one for greyscale, red, green and blue for
	/// truecolour, and null otherwise.
	/// </summary>
	private int[] imageColorKey;
	/// <summary>
	/// Per-entry alpha from tRNS for indexed images; null when the chunk is absent or every listed
	/// entry is 0xFF, and possibly shorter than palette.
	/// </summary>
	private byte[] paletteAlpha;

	private double resolutionX, resolutionY;

	private PaletteColor[] palette;

	/// <summary>
	/// Null unless an sRGB chunk was read.
	/// </summary>
	private RenderingIntent? srgbRenderingIntent;
	/// <summary>
	/// The iCCP profile bytes, still compressed.
	/// </summary>
	private byte[] imageDataProfile;

	private long ExifOffset;
	/// <summary>
	/// 0 means no Exif chunk, and GetExifOffsetAndLength checks this first.
	/// </summary>
	private long ExifLength;

	/// <summary>
	/// Reduces filtered 16-bit RGBA rows in place to filtered 8-bit rows by keeping the filter byte
	/// and each channel's high byte, in the same channel order. The target never passes the source,
	/// so every byte is read before it can be overwritten. With width 2, a 17-byte row becomes 9
	/// bytes.
	/// </summary>
	private sealed class Rgba64ToBgra32FilteredConverter : PixelConverter
	{
		public static readonly Rgba64ToBgra32FilteredConverter Instance = new Rgba64ToBgra32FilteredConverter();

		public override int GetScanlineSize(int width)
		{
			return checked(1 + 8 * width);
		}

		public override void ConvertScanlines(byte[] buffer, int offset, int width, int height)
		{
			int source = offset;
			int target = offset;
			for (int row = 0; row < height; row++) {
				buffer[target++] = buffer[source++];
				for (int column = 0; column < width; column++) {
					buffer[target] = buffer[source];
					buffer[target + 1] = buffer[source + 2];
					buffer[target + 2] = buffer[source + 4];
					buffer[target + 3] = buffer[source + 6];
					source += 8;
					target += 4;
				}
			}
		}
	}

	/// <summary>
	/// Applies the same reduction to RGB: each row of 1 + 6 × width bytes becomes 1 + 3 × width by
	/// keeping the high bytes. The result is still valid filtered data because PNG filters never
	/// carry between bytes.
	/// </summary>
	private sealed class Rgb48ToRgb24FilteredConverter : PixelConverter
	{
		public static readonly Rgb48ToRgb24FilteredConverter Instance = new Rgb48ToRgb24FilteredConverter();

		public override int GetScanlineSize(int width)
		{
			return checked(1 + 6 * width);
		}

		public override void ConvertScanlines(byte[] buffer, int offset, int width, int height)
		{
			int source = offset;
			int target = offset;
			for (int row = 0; row < height; row++) {
				buffer[target++] = buffer[source++];
				for (int column = 0; column < width; column++) {
					buffer[target] = buffer[source];
					buffer[target + 1] = buffer[source + 2];
					buffer[target + 2] = buffer[source + 4];
					source += 6;
					target += 3;
				}
			}
		}
	}

	/// <summary>
	/// Builds a 1-bit mask marking pixels equal to the tRNS RGB key. Input rows are exactly 6 ×
	/// width bytes of big-endian 16-bit samples with no filter byte. The mask is written into the
	/// same buffer from offset, well behind the bytes still being compared.
	/// </summary>
	private sealed class TransparentRgb48ToRgb24Converter : PixelConverter
	{
		private readonly byte transparentRedHigh, transparentRedLow;
		private readonly byte transparentGreenHigh, transparentGreenLow;
		private readonly byte transparentBlueHigh, transparentBlueLow;
		private bool hasTransparentPixel;

		public TransparentRgb48ToRgb24Converter(int red, int green, int blue)
		{
			// Each 16-bit key is split into high and low bytes for comparison, so red 0x0102 gives
			// 0x01 and 0x02.
			this.transparentRedHigh = (byte)(red >> 8);
			this.transparentRedLow = (byte)red;
			this.transparentGreenHigh = (byte)(green >> 8);
			this.transparentGreenLow = (byte)green;
			this.transparentBlueHigh = (byte)(blue >> 8);
			this.transparentBlueLow = (byte)blue;
		}

		public bool HasTransparentPixel()
		{
			return this.hasTransparentPixel;
		}

		public override void ConvertScanlines(byte[] buffer, int offset, int width, int height)
		{
			int position = offset;
			var mask = new BitStream(buffer, offset, 7);
			for (int row = 0; row < height; row++) {
				for (int column = 0; column < width; column++) {
					if (buffer[position] == this.transparentRedHigh && buffer[position + 1] == this.transparentRedLow
						&& buffer[position + 2] == this.transparentGreenHigh && buffer[position + 3] == this.transparentGreenLow
						&& buffer[position + 4] == this.transparentBlueHigh && buffer[position + 5] == this.transparentBlueLow) {
						// A match sets mask bit 1 and records that a mask stream is needed.
						mask.__ne14df09830e0d46896ad8b8a(1);
						this.hasTransparentPixel = true;
					}
					else {
						mask.__ne14df09830e0d46896ad8b8a(0);
					}

					position += 6;
					mask.__nd32cb0b226fd1f21047f36cd();
				}

				mask.agxd(1);
			}
		}
	}

	/// <summary>
	/// Splits filtered 8-bit grey-alpha rows into a grey plane at offset and an alpha plane that
	/// starts at (1 + 2 × width) × height, the end of the source, copying each row's filter byte
	/// into both. GetScanlineSize, 2 + 3 × width, covers the source row plus the alpha row.
	/// </summary>
	private sealed class Gray16AlphaToGray8Converter : PixelConverter
	{
		public static readonly Gray16AlphaToGray8Converter Instance = new Gray16AlphaToGray8Converter();

		public override int GetScanlineSize(int width)
		{
			return checked(2 + 3 * width);
		}

		public override void ConvertScanlines(byte[] buffer, int offset, int width, int height)
		{
			int source = offset;
			int target = offset;
			int alphaTarget = offset + (1 + 2 * width) * height;
			for (int row = 0; row < height; row++) {
				byte filter = buffer[source++];
				buffer[target++] = filter;
				buffer[alphaTarget++] = filter;
				for (int column = 0; column < width; column++) {
					buffer[target] = buffer[source];
					buffer[alphaTarget] = buffer[source + 1];
					source += 2;
					target++;
					alphaTarget++;
				}
			}
		}
	}

	/// <summary>
	/// Flattens unfiltered 8-bit grey-alpha pixels to one grey byte each and writes a 1-bit mask
	/// after the 2 × width × height source bytes.
	/// </summary>
	private sealed class AlphaBlendConverter : PixelConverter
	{
		private readonly bool blendWithBackground;
		private readonly byte backgroundValue;
		private bool hasPartialAlpha;

		public AlphaBlendConverter(bool blendWithBackground, PaletteColor background)
		{
			this.blendWithBackground = blendWithBackground;
			byte alpha, red, green, blue;
			// The background value is used only when blending is on, akda succeeds and the colour
			// is grey; otherwise it stays 0.
			if (blendWithBackground && background.akda(out alpha, out red, out green, out blue) && red == green && red == blue) {
				this.backgroundValue = red;
			}
		}

		public bool HasPartialAlpha()
		{
			return this.hasPartialAlpha;
		}

		public override int GetScanlineSize(int width)
		{
			// One source row plus one mask row for each image row.
			return checked(2 * width + BitmapMath.aifq(1, width));
		}

		public override void ConvertScanlines(byte[] buffer, int offset, int width, int height)
		{
			int source = offset;
			int target = offset;
			var mask = new BitStream(buffer, offset + 2 * width * height, 7);
			for (int row = 0; row < height; row++) {
				for (int column = 0; column < width; column++) {
					byte alpha = buffer[source + 1];
					// Alpha 0 keeps the grey value, sets the mask bit and sets hasPartialAlpha.
					if (alpha == 0) {
						buffer[target] = buffer[source];
						mask.__ne14df09830e0d46896ad8b8a(1);
						this.hasPartialAlpha = true;
					}
					else {
						if (alpha == 255) {
							buffer[target] = buffer[source];
						}
						else if (this.blendWithBackground) {
							// Partial alpha is mixed with the background and rounded. Alpha 128
							// over background 255 with grey 0 gives 0.498 × 255 + 0.5 = 127.5,
							// stored as 127.
							double opacity = alpha / 255d;
							double transparency = 1d - opacity;
							buffer[target] = (byte)(transparency * this.backgroundValue + opacity * buffer[source] + 0.5);
						}
						else {
							// Without a background, partly transparent pixels keep their grey
							// value and are left out of the mask.
							buffer[target] = buffer[source];
						}

						mask.__ne14df09830e0d46896ad8b8a(0);
					}

					source += 2;
					target++;
					mask.__nd32cb0b226fd1f21047f36cd();
				}

				mask.agxd(1);
			}
		}
	}

	/// <summary>
	/// Keeps each row's filter byte and the high byte of every 16-bit grey sample, turning rows of
	/// 1 + 2 × width bytes into 1 + width.
	/// </summary>
	private sealed class Gray16ToGray8Converter : PixelConverter
	{
		public static readonly Gray16ToGray8Converter Instance = new Gray16ToGray8Converter();

		public override int GetScanlineSize(int width)
		{
			return checked(1 + 2 * width);
		}

		public override void ConvertScanlines(byte[] buffer, int offset, int width, int height)
		{
			int source = offset;
			int target = offset;
			for (int row = 0; row < height; row++) {
				buffer[target++] = buffer[source++];
				for (int column = 0; column < width; column++) {
					buffer[target] = buffer[source];
					source += 2;
					target++;
				}
			}
		}
	}

	/// <summary>
	/// Splits filtered 8-bit RGBA rows into an RGB plane and an alpha plane placed after the (1 + 4
	/// × width) × height source; both planes keep each row's filter byte.
	/// </summary>
	private sealed class Rgba64ToRgb48Converter : PixelConverter
	{
		public static readonly Rgba64ToRgb48Converter Instance = new Rgba64ToRgb48Converter();

		public override int GetScanlineSize(int width)
		{
			return checked(2 + 5 * width);
		}

		public override void ConvertScanlines(byte[] buffer, int offset, int width, int height)
		{
			int source = offset;
			int target = offset;
			int alphaTarget = offset + (1 + 4 * width) * height;
			for (int row = 0; row < height; row++) {
				byte filter = buffer[source++];
				buffer[target++] = filter;
				buffer[alphaTarget++] = filter;
				for (int column = 0; column < width; column++) {
					buffer[target] = buffer[source];
					buffer[target + 1] = buffer[source + 1];
					buffer[target + 2] = buffer[source + 2];
					buffer[alphaTarget] = buffer[source + 3];
					source += 4;
					target += 3;
					alphaTarget++;
				}
			}
		}
	}

	/// <summary>
	/// Works on unfiltered rows with no filter byte, keeping bytes 0 and 2 of every 4: the high
	/// bytes of the two 16-bit samples.
	/// </summary>
	private sealed class Rgba32ToRgba16Converter : PixelConverter
	{
		public static readonly Rgba32ToRgba16Converter Instance = new Rgba32ToRgba16Converter();

		public override int GetScanlineSize(int width)
		{
			return checked(4 * width);
		}

		public override void ConvertScanlines(byte[] buffer, int offset, int width, int height)
		{
			int source = offset;
			int target = offset;
			for (int row = 0; row < height; row++) {
				for (int column = 0; column < width; column++) {
					buffer[target] = buffer[source];
					buffer[target + 1] = buffer[source + 2];
					source += 4;
					target += 2;
				}
			}
		}
	}

	/// <summary>
	/// The filtered counterpart keeps the filter byte and bytes 0 and 2 of every 4, so rows of 1 +
	/// 4 × width bytes become 1 + 2 × width.
	/// </summary>
	private sealed class GreyscaleAlpha16ToAlpha8Converter : PixelConverter
	{
		public static readonly GreyscaleAlpha16ToAlpha8Converter Instance = new GreyscaleAlpha16ToAlpha8Converter();

		public override int GetScanlineSize(int width)
		{
			return checked(1 + 4 * width);
		}

		public override void ConvertScanlines(byte[] buffer, int offset, int width, int height)
		{
			int source = offset;
			int target = offset;
			for (int row = 0; row < height; row++) {
				buffer[target++] = buffer[source++];
				for (int column = 0; column < width; column++) {
					buffer[target] = buffer[source];
					buffer[target + 1] = buffer[source + 2];
					source += 4;
					target += 2;
				}
			}
		}
	}

	/// <summary>
	/// The greyscale form of the RGB key test compares each 2-byte big-endian sample with the key
	/// and writes the 1-bit mask from offset, over samples already compared.
	/// </summary>
	private sealed class Gray16TransparencyKeyFilter : PixelConverter
	{
		private readonly byte keyHigh;
		private readonly byte keyLow;
		private bool hasKeyMatch;

		public Gray16TransparencyKeyFilter(int key)
		{
			this.keyHigh = (byte)(key >> 8);
			this.keyLow = (byte)key;
		}

		public bool HasKeyMatch()
		{
			return this.hasKeyMatch;
		}

		public override void ConvertScanlines(byte[] buffer, int offset, int width, int height)
		{
			int position = offset;
			var mask = new BitStream(buffer, offset, 7);
			for (int row = 0; row < height; row++) {
				for (int column = 0; column < width; column++) {
					if (buffer[position] == this.keyHigh && buffer[position + 1] == this.keyLow) {
						mask.__ne14df09830e0d46896ad8b8a(1);
						this.hasKeyMatch = true;
					}
					else {
						mask.__ne14df09830e0d46896ad8b8a(0);
					}

					position += 2;
					mask.__nd32cb0b226fd1f21047f36cd();
				}

				mask.agxd(1);
			}
		}
	}

	/// <summary>
	/// Reduces unfiltered 16-bit RGBA to 8 bits by keeping bytes 0, 2, 4 and 6 of each pixel in
	/// their order, so 8 bytes per pixel become 4.
	/// </summary>
	private sealed class Rgba64ToBgra32Converter : PixelConverter
	{
		public static readonly Rgba64ToBgra32Converter Instance = new Rgba64ToBgra32Converter();

		public override int GetScanlineSize(int width)
		{
			return checked(8 * width);
		}

		public override void ConvertScanlines(byte[] buffer, int offset, int width, int height)
		{
			int source = offset;
			int target = offset;
			for (int row = 0; row < height; row++) {
				for (int column = 0; column < width; column++) {
					buffer[target] = buffer[source];
					buffer[target + 1] = buffer[source + 2];
					buffer[target + 2] = buffer[source + 4];
					buffer[target + 3] = buffer[source + 6];
					source += 8;
					target += 4;
				}
			}
		}
	}

	/// <summary>
	/// Splits filtered 16-bit grey-alpha rows into a 16-bit grey plane and a 16-bit alpha plane,
	/// the alpha plane starting at (1 + 4 × width) × height. Both keep the filter byte, and 2 + 6 ×
	/// width is the combined row size.
	/// </summary>
	private sealed class GreyscaleAlpha32ToAlpha16Converter : PixelConverter
	{
		public static readonly GreyscaleAlpha32ToAlpha16Converter Instance = new GreyscaleAlpha32ToAlpha16Converter();

		public override int GetScanlineSize(int width)
		{
			return checked(2 + 6 * width);
		}

		public override void ConvertScanlines(byte[] buffer, int offset, int width, int height)
		{
			int source = offset;
			int target = offset;
			int alphaTarget = offset + (1 + 4 * width) * height;
			for (int row = 0; row < height; row++) {
				byte filter = buffer[source++];
				buffer[target++] = filter;
				buffer[alphaTarget++] = filter;
				for (int column = 0; column < width; column++) {
					buffer[target] = buffer[source];
					buffer[target + 1] = buffer[source + 1];
					buffer[alphaTarget] = buffer[source + 2];
					buffer[alphaTarget + 1] = buffer[source + 3];
					source += 4;
					target += 2;
					alphaTarget += 2;
				}
			}
		}
	}

	/// <summary>
	/// Splits filtered 16-bit RGBA rows into 6-byte RGB pixels and 2-byte alpha pixels, with the
	/// alpha plane after the (1 + 8 × width) × height source. 2 + 10 × width covers both planes.
	/// </summary>
	private sealed class Rgba64ToRgb48Expander : PixelConverter
	{
		public static readonly Rgba64ToRgb48Expander Instance = new Rgba64ToRgb48Expander();

		public override int GetScanlineSize(int width)
		{
			return checked(2 + 10 * width);
		}

		public override void ConvertScanlines(byte[] buffer, int offset, int width, int height)
		{
			int source = offset;
			int target = offset;
			int alphaTarget = offset + (1 + 8 * width) * height;
			for (int row = 0; row < height; row++) {
				byte filter = buffer[source++];
				buffer[target++] = filter;
				buffer[alphaTarget++] = filter;
				for (int column = 0; column < width; column++) {
					buffer[target] = buffer[source];
					buffer[target + 1] = buffer[source + 1];
					buffer[target + 2] = buffer[source + 2];
					buffer[target + 3] = buffer[source + 3];
					buffer[target + 4] = buffer[source + 4];
					buffer[target + 5] = buffer[source + 5];
					buffer[alphaTarget] = buffer[source + 6];
					buffer[alphaTarget + 1] = buffer[source + 7];
					source += 8;
					target += 6;
					alphaTarget += 2;
				}
			}
		}
	}
}
