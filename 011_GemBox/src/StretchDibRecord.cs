/*
 * Represents an EMR_STRETCHDIBITS metafile record that carries a bitmap as raw info-header bytes
 * and pixel bytes. The record can write itself to a stream and draw itself on a Canvas. Create
 * derives the size and offset fields from the fixed part plus the two byte arrays, and WriteBody
 * emits the fields in a set order followed by both arrays. Draw converts the bytes into a PNG
 * image once, by wrapping them in a BMP file header, decoding them as BMP and re-encoding as PNG.
 * It caches the result in image and reuses it on later calls. Equality, hashing and Clone cover
 * every field, the cached image included.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class StretchDibRecord : ElementBase, IEquatable<StretchDibRecord> {

	/// <summary>
	/// Null until the first Draw, which creates it and caches it. The copy constructor copies it,
	/// so a clone made after drawing starts with the same image.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private IImageSource2 image;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ShapeStyle bitmap;

	/// <summary>
	/// Set by Create from the bitmap's left edge; Draw uses it as the left of the destination
	/// rectangle.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int drawX;

	/// <summary>
	/// Set by Create from the bitmap's top edge; Draw uses it as the top of the destination
	/// rectangle.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int drawY;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int sourceX;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int sourceY;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int targetWidth;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int targetHeight;

	/// <summary>
	/// Set by Create to the value returned by GetFixedSize.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly uint headerSize;

	/// <summary>
	/// Set by Create to the info header length. CreatePngStream uses it for the buffer capacity and
	/// for the BMP pixel-data offset.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly uint colorTableSize;

	/// <summary>
	/// Set by Create to the fixed size plus the info header length, which is where the pixel bytes
	/// follow in the written record.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly uint colorTableOffset;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly uint pixelDataSize;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly DibColorUsage colorUsage;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly RasterOperation rasterOperation;

	/// <summary>
	/// Taken from the bitmap by Create and used by Draw as the destination width, not as the
	/// decoded pixel width.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int width;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int height;

	/// <summary>
	/// Raw bytes copied into the in-memory BMP. CreatePngStream reads byte 14 as the bit count, so
	/// this array needs at least 15 bytes before Draw.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte[] infoHeader;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte[] pixelData;

	/// <summary>
	/// Bitmap, draw position and size are routed through their setters, and the remaining values
	/// are stored directly. image is left null.
	/// </summary>
	private StretchDibRecord(ElementContext context, uint size, ShapeStyle bitmap, int drawX, int drawY, int sourceX, int sourceY, int targetWidth, int targetHeight, uint headerSize, uint colorTableSize, uint colorTableOffset, uint pixelDataSize, DibColorUsage colorUsage, RasterOperation rasterOperation, int width, int height, byte[] infoHeader, byte[] pixelData) : base(context, size) {
		this.SetBitmap(bitmap);
		this.SetDrawX(drawX);
		this.SetDrawY(drawY);
		this.sourceX = sourceX;
		this.sourceY = sourceY;
		this.targetWidth = targetWidth;
		this.targetHeight = targetHeight;
		this.headerSize = headerSize;
		this.colorTableSize = colorTableSize;
		this.colorTableOffset = colorTableOffset;
		this.pixelDataSize = pixelDataSize;
		this.colorUsage = colorUsage;
		this.rasterOperation = rasterOperation;
		this.SetWidth(width);
		this.SetHeight(height);
		this.infoHeader = infoHeader;
		this.pixelData = pixelData;
	}

	/// <summary>
	/// Copies every field, including the cached image and the references to both byte arrays.
	/// </summary>
	protected StretchDibRecord(StretchDibRecord other) : base(other) {
		image = other.image;
		bitmap = other.bitmap;
		drawX = other.drawX;
		drawY = other.drawY;
		sourceX = other.sourceX;
		sourceY = other.sourceY;
		targetWidth = other.targetWidth;
		targetHeight = other.targetHeight;
		headerSize = other.headerSize;
		colorTableSize = other.colorTableSize;
		colorTableOffset = other.colorTableOffset;
		pixelDataSize = other.pixelDataSize;
		colorUsage = other.colorUsage;
		rasterOperation = other.rasterOperation;
		width = other.width;
		height = other.height;
		infoHeader = other.infoHeader;
		pixelData = other.pixelData;
	}

[System.Runtime.CompilerServices.SpecialName]
	protected override System.Type GetRecordType() {
			return typeof(StretchDibRecord);
		}


	public ShapeStyle GetBitmap() => bitmap;

	public void SetBitmap(ShapeStyle value) { bitmap = value; }

	public int GetDrawX() => drawX;

	public void SetDrawX(int value) { drawX = value; }

	public int GetDrawY() => drawY;

	public void SetDrawY(int value) { drawY = value; }

	public int GetSourceX() => sourceX;

	public int GetSourceY() => sourceY;

	public int GetTargetWidth() => targetWidth;

	public int GetTargetHeight() => targetHeight;

	public uint GetHeaderSize() => headerSize;

	public uint GetColorTableSize() => colorTableSize;

	public uint GetColorTableOffset() => colorTableOffset;

	public uint GetPixelDataSize() => pixelDataSize;

	public DibColorUsage GetColorUsage() => colorUsage;

	public RasterOperation GetRasterOperation() => rasterOperation;

	public int GetWidth() => width;

	public void SetWidth(int value) { width = value; }

	public int GetHeight() => height;

	public void SetHeight(int value) { height = value; }

	public byte[] GetInfoHeader() => infoHeader;

	public byte[] GetPixelData() => pixelData;

	/// <summary>
	/// Adds the Unsafe.SizeOf sizes of ElementContext, a uint size, and each fixed field from
	/// bitmap through height, in the order WriteBody writes them. Each int and uint counts as 4.
	/// The result depends on the in-memory size of the struct and enum types.
	/// </summary>
	private static int GetFixedSize() => Unsafe.SizeOf<ElementContext>() + Unsafe.SizeOf<uint>() + Unsafe.SizeOf<ShapeStyle>() + Unsafe.SizeOf<int>() + Unsafe.SizeOf<int>() + Unsafe.SizeOf<int>() + Unsafe.SizeOf<int>() + Unsafe.SizeOf<int>() + Unsafe.SizeOf<int>() + Unsafe.SizeOf<uint>() + Unsafe.SizeOf<uint>() + Unsafe.SizeOf<uint>() + Unsafe.SizeOf<uint>() + Unsafe.SizeOf<DibColorUsage>() + Unsafe.SizeOf<RasterOperation>() + Unsafe.SizeOf<int>() + Unsafe.SizeOf<int>();

	/// <summary>
	/// Uses the fixed size F for headerSize, F plus the info header length for colorTableOffset,
	/// and F plus both array lengths for size. For example, a 40-byte info header and 1000 pixel
	/// bytes give colorTableOffset F + 40 and size F + 1040. Null arrays throw at .Length.
	/// </summary>
	public static StretchDibRecord Create(ShapeStyle bitmap, int targetWidth, int targetHeight, byte[] infoHeader, byte[] pixelData) {
		int fixedSize = GetFixedSize();
		var headerSize = (uint)fixedSize;
		var colorTableOffset = (uint)(fixedSize + infoHeader.Length);
		var size = (uint)(fixedSize + infoHeader.Length + pixelData.Length);
		// Records made here always have source origin 0,0, color usage DIB_RGB_COLORS and raster
		// operation SRCCOPY.
		return new StretchDibRecord(ElementContext.EMR_STRETCHDIBITS, size, bitmap, bitmap.GetLeft(), bitmap.GetTop(), 0, 0, targetWidth, targetHeight, headerSize, (uint)infoHeader.Length, colorTableOffset, (uint)pixelData.Length, DibColorUsage.DIB_RGB_COLORS, RasterOperation.SRCCOPY, bitmap.GetWidth(), bitmap.GetHeight(), infoHeader, pixelData);
	}

	/// <summary>
	/// Writes bitmap, then the fixed fields in the order GetFixedSize lists them, then the info
	/// header and pixel bytes unchanged. Reordering these writes changes the layout that the stored
	/// offsets describe.
	/// </summary>
	protected override void WriteBody(Stream stream) {
		GetBitmap().WriteTo(stream);
		BinaryIO.WriteInt32(stream, GetDrawX());
		BinaryIO.WriteInt32(stream, GetDrawY());
		BinaryIO.WriteInt32(stream, GetSourceX());
		BinaryIO.WriteInt32(stream, GetSourceY());
		BinaryIO.WriteInt32(stream, GetTargetWidth());
		BinaryIO.WriteInt32(stream, GetTargetHeight());
		BinaryIO.WriteUInt32(stream, GetHeaderSize());
		BinaryIO.WriteUInt32(stream, GetColorTableSize());
		BinaryIO.WriteUInt32(stream, GetColorTableOffset());
		BinaryIO.WriteUInt32(stream, GetPixelDataSize());
		BinaryIO.WriteEnum<DibColorUsage>(stream, GetColorUsage());
		BinaryIO.WriteEnum<RasterOperation>(stream, GetRasterOperation());
		BinaryIO.WriteInt32(stream, GetWidth());
		BinaryIO.WriteInt32(stream, GetHeight());
		stream.Write(GetInfoHeader(), 0, GetInfoHeader().Length);
		stream.Write(GetPixelData(), 0, GetPixelData().Length);
		}


	/// <summary>
	/// Builds the image only on the first call, handing the one PNG stream to the image source as
	/// its stream, source stream and cache stream. The new image is added to canvas.Resources only
	/// when Resources is not null. Later calls reuse the cached image, even with a different
	/// canvas.
	/// </summary>
	public override void Draw(Canvas canvas) {
			if (image == null) {
				int width;
				int height;
				Stream stream = CreatePngStream(out width, out height);
				var imageSource = new BitmapImageSource();
				imageSource.SetStream(stream);
				imageSource.SetFileFormat(ImageFileFormat.Png);
				imageSource.SetSourceStream(stream);
				imageSource.SetCacheStream(stream);
				// The decoded dimensions become the source size, independent of the destination
				// rectangle drawn below.
				imageSource.SetSize(new DoubleSize(width, height));
				image = imageSource;
				canvas.Resources?.GetImages().Add(image);
			}

		// Draws into the rectangle given by drawX, drawY, width and height, so the image is scaled
		// to the record's stored size.
		canvas.GetGraphics().DrawImage(image, new DoubleRect(GetDrawX(), GetDrawY(), GetWidth(), GetHeight()));
	}


	/// <summary>
	/// Rebuilds a BMP file in memory: a 14-byte file header, then the info header, then the pixel
	/// bytes. It decodes that file, keeps the first frame, and encodes the frame into a new PNG
	/// MemoryStream that the caller receives. The buffer capacity equals 14 plus both array lengths
	/// when the sizes come from Create. MemoryStream grows if more is written. infoHeader[14] below
	/// throws if the info header is shorter than 15 bytes.
	/// </summary>
	private Stream CreatePngStream(out int width, out int height) {
		// Memory is limited to DIB length + BMP header length.
		using (var memoryStream = new MemoryStream((int)GetPixelDataSize() + (int)GetColorTableSize() + 14)) {

			// Add BM (BMP header) marker.
			memoryStream.WriteByte(66);
			memoryStream.WriteByte(77);

			// Write size field of the BMP.
			StreamHelper.WriteUInt32(memoryStream, GetPixelDataSize());

			// Reserved field.
			StreamHelper.WriteUInt16(memoryStream, 0);

			// Reserved field.
			StreamHelper.WriteUInt16(memoryStream, 0);

			// Write offset to the image data.
			StreamHelper.WriteUInt32(memoryStream, GetColorTableSize() + 14u);
			// With colorTableSize equal to the info header length, as Create sets it, the offset
			// just written points past the info header. For a 40-byte header the offset is 14 + 40
			// = 54, which is where the pixel bytes start.
			memoryStream.Write(GetInfoHeader(), 0, GetInfoHeader().Length);
			memoryStream.Write(GetPixelData(), 0, GetPixelData().Length);
			// Rewinds so the decoder starts at the BM marker.
			memoryStream.Position = 0;

			// `BitCount` 32 == `Bgra32`, otherwise `Rgb24`.
			var pixelFormat = (GetInfoHeader()[14] == 32) ? PixelFormat4.Bgra32 : PixelFormat4.Rgb24;

			// Load BMP image with image factory.
			var decodeSource = new DecodeSource();
			decodeSource.SetFormat(ImageFormat.Bmp);
			decodeSource.SetPixelFormat(pixelFormat);
			decodeSource.SetStream(memoryStream);
			// Only the first decoded frame is used. Its size becomes the out values that Draw
			// applies to the image source.
			Dimensions frame = FontContext.Default.Decode(decodeSource).GetFrames().GetAt(0);

			// Return dimensions.
			width = frame.GetWidth();
			height = frame.GetHeight();

			// Encode frame to PNG image.
			var page = new ImagePage(frame, null);

			// Create PNG image in memory stream.
			var memoryStreamNew = new MemoryStream();
			// Encodes the single frame as a one-page PNG in Bgra32, whatever pixel format was used
			// for decoding.
			var options = new EncodeOptions { Pages = new List<Page>(1) { page } };
			options.SetFormat(ImageFormat.Png);
			options.SetPixelFormat(PixelFormat4.Bgra32);
			options.SetStream(memoryStreamNew);
			FontContext.Default.Encode(options);

			// The PNG stream is not disposed here; Draw passes it to the image source. The BMP
			// buffer is disposed when the using block ends.
			return memoryStreamNew;
		}
	}
	/// <summary>
	/// AppendFields always returns true, so a space is always added before the closing brace.
	/// </summary>
	public override string ToString() {
			var item = new System.Text.StringBuilder("EmrStretchDiBitsRecord: {");
		item.Append(", Type: ");
		if (this.AppendFields(item)) {
					item.Append(' ');
				}

		item.Append('}');
		return item.ToString();
		}

	/// <summary>
	/// Base fields come first, with a comma added only when the base reports it wrote something.
	/// The byte arrays go through Append(object), which prints the array type name rather than the
	/// bytes.
	/// </summary>
	protected override bool AppendFields(System.Text.StringBuilder stringBuilder) {
			if (base.AppendFields(stringBuilder)) {
				stringBuilder.Append(", ");
			}

		stringBuilder.Append($"{nameof(this.GetBitmap)}: ");
		stringBuilder.Append(this.GetBitmap().ToString());
		stringBuilder.Append($", {nameof(this.GetDrawX)}: ");
		stringBuilder.Append(this.GetDrawX().ToString());
		stringBuilder.Append($", {nameof(this.GetDrawY)}: ");
		stringBuilder.Append(this.GetDrawY().ToString());
		stringBuilder.Append($", {nameof(this.GetSourceX)}: ");
		stringBuilder.Append(this.GetSourceX().ToString());
		stringBuilder.Append($", {nameof(this.GetSourceY)}: ");
		stringBuilder.Append(this.GetSourceY().ToString());
		stringBuilder.Append($", {nameof(this.GetTargetWidth)}: ");
		stringBuilder.Append(this.GetTargetWidth().ToString());
		stringBuilder.Append($", {nameof(this.GetTargetHeight)}: ");
		stringBuilder.Append(this.GetTargetHeight().ToString());
		stringBuilder.Append($", {nameof(this.GetHeaderSize)}: ");
		stringBuilder.Append(this.GetHeaderSize().ToString());
		stringBuilder.Append($", {nameof(this.GetColorTableSize)}: ");
		stringBuilder.Append(this.GetColorTableSize().ToString());
		stringBuilder.Append($", {nameof(this.GetColorTableOffset)}: ");
		stringBuilder.Append(this.GetColorTableOffset().ToString());
		stringBuilder.Append($", {nameof(this.GetPixelDataSize)}: ");
		stringBuilder.Append(this.GetPixelDataSize().ToString());
		stringBuilder.Append($", {nameof(this.GetColorUsage)}: ");
		stringBuilder.Append(this.GetColorUsage().ToString());
		stringBuilder.Append($", {nameof(this.GetRasterOperation)}: ");
		stringBuilder.Append(this.GetRasterOperation().ToString());
		stringBuilder.Append($", {nameof(this.GetWidth)}: ");
		stringBuilder.Append(this.GetWidth().ToString());
		stringBuilder.Append($", {nameof(this.GetHeight)}: ");
		stringBuilder.Append(this.GetHeight().ToString());
		stringBuilder.Append($", {nameof(this.GetInfoHeader)}: ");
		stringBuilder.Append(this.GetInfoHeader());
		stringBuilder.Append($", {nameof(this.GetPixelData)}: ");
		stringBuilder.Append(this.GetPixelData());
		return true;
	}

	public static bool operator !=(StretchDibRecord left, StretchDibRecord right) => !(left == right);

	/// <summary>
	/// ReferenceEquals covers the same-instance and both-null cases, and a null left with a
	/// non-null right is unequal.
	/// </summary>
	public static bool operator ==(StretchDibRecord left, StretchDibRecord right) => ReferenceEquals(left, right) || (left is not null && left.Equals(right));


	/// <summary>
	/// Byte arrays hash by reference through the default comparer, so equal contents held in
	/// separate arrays generally hash differently. The cached image also contributes, once Draw has
	/// set it.
	/// </summary>
	public override int GetHashCode() => (((((((((((((((((base.GetHashCode() * -1521134295 + EqualityComparer<IImageSource2>.Default.GetHashCode(image)) * -1521134295 + EqualityComparer<ShapeStyle>.Default.GetHashCode(bitmap)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(drawX)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(drawY)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(sourceX)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(sourceY)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(targetWidth)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(targetHeight)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(headerSize)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(colorTableSize)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(colorTableOffset)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(pixelDataSize)) * -1521134295 + EqualityComparer<DibColorUsage>.Default.GetHashCode(colorUsage)) * -1521134295 + EqualityComparer<RasterOperation>.Default.GetHashCode(rasterOperation)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(width)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(height)) * -1521134295 + EqualityComparer<byte[]>.Default.GetHashCode(infoHeader)) * -1521134295 + EqualityComparer<byte[]>.Default.GetHashCode(pixelData);

	public override bool Equals(object obj) => Equals(obj is StretchDibRecord other ? other : null);

	/// <summary>
	/// Any element that is not a StretchDibRecord reaches the typed overload as null.
	/// </summary>
	public sealed override bool Equals(ElementBase element) => Equals(element is StretchDibRecord other ? other : null);

	/// <summary>
	/// Arrays compare by reference, so two records holding identical bytes in separate arrays are
	/// unequal. The cached image takes part as well, so a record that has been drawn can differ
	/// from an undrawn record with the same data.
	/// </summary>
	public bool Equals(StretchDibRecord other) => ReferenceEquals(this, other) || (base.Equals(other) && EqualityComparer<IImageSource2>.Default.Equals(image, other.image) && EqualityComparer<ShapeStyle>.Default.Equals(bitmap, other.bitmap) && EqualityComparer<int>.Default.Equals(drawX, other.drawX) && EqualityComparer<int>.Default.Equals(drawY, other.drawY) && EqualityComparer<int>.Default.Equals(sourceX, other.sourceX) && EqualityComparer<int>.Default.Equals(sourceY, other.sourceY) && EqualityComparer<int>.Default.Equals(targetWidth, other.targetWidth) && EqualityComparer<int>.Default.Equals(targetHeight, other.targetHeight) && EqualityComparer<uint>.Default.Equals(headerSize, other.headerSize) && EqualityComparer<uint>.Default.Equals(colorTableSize, other.colorTableSize) && EqualityComparer<uint>.Default.Equals(colorTableOffset, other.colorTableOffset) && EqualityComparer<uint>.Default.Equals(pixelDataSize, other.pixelDataSize) && EqualityComparer<DibColorUsage>.Default.Equals(colorUsage, other.colorUsage) && EqualityComparer<RasterOperation>.Default.Equals(rasterOperation, other.rasterOperation) && EqualityComparer<int>.Default.Equals(width, other.width) && EqualityComparer<int>.Default.Equals(height, other.height) && EqualityComparer<byte[]>.Default.Equals(infoHeader, other.infoHeader) && EqualityComparer<byte[]>.Default.Equals(pixelData, other.pixelData));

	/// <summary>
	/// Copies through the copy constructor, so the clone shares the cached image and both byte
	/// arrays.
	/// </summary>
	public override StretchDibRecord Clone() => new StretchDibRecord(this);

}
