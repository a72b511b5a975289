/*
 * Reads the header of a JPEG 2000 image, either a raw codestream or a JP2 box container, to get
 * its pixel size and, for JP2 only, its resolution. The constructor does all the parsing and
 * stores the results in readonly fields. For a codestream it scans marker segments for SIZ. For
 * JP2 it walks the top-level boxes with EnumerateBoxes, goes into the header box and from there
 * into the resolution box. The ImageReader overrides and IJpegInfo members then only report those
 * fields or fixed values. Pixels are never decoded; the image can only be copied out unchanged.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal sealed class Jpeg2000Reader : ImageReader, IJpegInfo
{
	// Raw JPEG 2000 codestream or JP2 container.
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool isCodestream;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int width;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int height;
	/// <summary>
	/// Both values stay NaN until a JP2 resd box supplies them, so a raw codestream always reports
	/// NaN.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double dpiX = double.NaN;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double dpiY = double.NaN;
	
	internal Jpeg2000Reader(Stream stream, bool isCodestream) : base(stream, ImageFormat2.Jpeg2000)
	{
		this.isCodestream = isCodestream;
		
		if (this.isCodestream)
		{
			// Raw JPEG 2000 doesn't contain resolution information.
			foreach (MarkerSegment segment in JpegDecoder.EnumerateSegments(stream, 0, stream.Length))
			{
				// The loop doesn't stop at a match, so a later SIZ segment would overwrite the
				// size taken from an earlier one.
				if (segment.GetMarker() != JpegMarker.SIZ)
					continue;
				
				// Skip capabilities field.
				stream.Position += 2;
				int imageWidth = StreamExtensions2.ReadInt32BigEndian(stream);
				int imageHeight = StreamExtensions2.ReadInt32BigEndian(stream);
				int offsetX = StreamExtensions2.ReadInt32BigEndian(stream);
				int offsetY = StreamExtensions2.ReadInt32BigEndian(stream);
				// Size is extent minus the offset from the grid origin: an extent of 1024 with an
				// offset of 24 gives 1000 pixels.
				this.width = imageWidth - offsetX;
				this.height = imageHeight - offsetY;
			}
		}
		else
		{
			// Parse JP2 header metadata.
			foreach (var box in EnumerateBoxes(stream, 0, stream.Length))
			{
				if (box.Info() != JpxBoxType.JP2Header)
					continue;
				
				long Position, Size;
				// EnumerateBoxes reports box offsets relative to the start of its range, so the
				// top-level header box's range is computed against base 0, the start of the
				// stream.
				box.ComputeRange(0, stream, out Position, out Size);
				foreach (var childBox in EnumerateBoxes(stream, Position, Size))
				{
					switch (childBox.Info())
					{
						case JpxBoxType.ImageHeader:
							// While a box is yielded, the stream sits just past its header, so
							// these reads take the first fields of the image header box, height
							// before width. EnumerateBoxes repositions to the next box when it
							// resumes, so reading part of a box is harmless.
							this.height = StreamExtensions2.ReadInt32BigEndian(stream);
							this.width = StreamExtensions2.ReadInt32BigEndian(stream);
							break;
						// JP2 Resolution requires parsing child boxes.
						case JpxBoxType.res:
							long ResPosition, ResSize;
							// The resolution box was enumerated inside the header content, so its
							// range is computed against Position, the start of that content.
							childBox.ComputeRange(Position, stream, out ResPosition, out ResSize);
							foreach (var ResChildBox in EnumerateBoxes(stream, ResPosition, ResSize))
							{
								if (ResChildBox.Info() != JpxBoxType.resd)
									continue;
								
								// Read the content.
								int VRdN = StreamExtensions2.ReadUInt16BigEndian(stream);
								int VRdD = StreamExtensions2.ReadUInt16BigEndian(stream);
								ushort HRdN = StreamExtensions2.ReadUInt16BigEndian(stream);
								int HRdD = StreamExtensions2.ReadUInt16BigEndian(stream);
								// The exponents are signed bytes, so a stored 254 reads as -2.
								int VRdE = (sbyte)stream.ReadByte();
								int HRdE = (sbyte)stream.ReadByte();
								
								// Calculate the resolution.
								var dpi = (double)HRdN / HRdD * Math.Pow(10, HRdE);
								var dpi2 = (double)VRdN / VRdD * Math.Pow(10, VRdE);
								// Each axis is numerator / denominator × 10^exponent, e.g. 3780 /
								// 1 × 10^0 = 3780. ComputeResolution turns the horizontal and
								// vertical values into dpiX and dpiY using the factor 0.0254.
								ComputeResolution(dpi, dpi2, 0.0254, out dpiX, out dpiY);
							}
							break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Enumerates JP2 boxes.
	/// </summary>
	internal static IEnumerable<DataBlockInfo> EnumerateBoxes(Stream stream, long position, long length)
	{
		// Store current position.
		var OriginalPosition = stream.Position;
		
		stream.Position = position;
		// EndPosition is an offset relative to position that counts the header bytes read plus the
		// content skipped; enumeration ends once it reaches length.
		long EndPosition = 0;
		while (EndPosition < length)
		{
			// Box length and type.
			var Length = StreamExtensions2.ReadInt32BigEndian(stream);
			EndPosition += 4;
			var Type = (JpxBoxType)StreamExtensions2.ReadInt32BigEndian(stream);
			EndPosition += 4;
			
			switch (Length)
			{
				case 0:
					// Box extends to end of the enumerated range.
					yield return new DataBlockInfo(EndPosition - 8, Length, Type, 0);
					// A zero-length box takes up the rest of the range, so enumeration ends after
					// yielding it.
					EndPosition = length;
					break;
				case 1:
					// Read box length from XLBox field.
					long ExtendedLength = StreamExtensions2.ReadInt64BigEndian(stream);
					EndPosition += 8;
					if (ExtendedLength < 16)
					{
						// Box length cannot be smaller than its header; stop enumerating.
						EndPosition = length;
						break;
					}
					// The box starts 16 bytes back: 4 length bytes, 4 type bytes and 8
					// extended-length bytes.
					yield return new DataBlockInfo(EndPosition - 16, Length, Type, ExtendedLength);
					// The skip is clamped to what is left of the range: with a range of 100,
					// EndPosition 16 and XLBox 200, it advances by min(184, 84) = 84, which ends
					// the loop.
					EndPosition += Math.Min(ExtendedLength - 16, Math.Max(0, length - EndPosition));
					break;
				default:
					// Box length is read from standard LBox field.
					if (Length < 8)
					{
						// Box length cannot be smaller than its header; stop enumerating.
						EndPosition = length;
						break;
					}
					yield return new DataBlockInfo(EndPosition - 8, Length, Type, 0);
					// This skip is not clamped; a box longer than the range just pushes
					// EndPosition past length and ends the loop.
					EndPosition += Length - 8;
					break;
			}
			
			// Position stream next to the end of box.
			stream.Position = position + EndPosition;
		}
		
		// Restore current position.
		stream.Position = OriginalPosition;
	}
	
	override protected int GetFrameCount() => 1;
	
	override protected void GetSizeInPixels(int frameIndex, out int width, out int height)
	{
		width = this.width;
		height = this.height;
	}
	
	override protected void GetResolution(int frameIndex, out double dpiX, out double dpiY)
	{
		dpiX = this.dpiX;
		dpiY = this.dpiY;
	}
	
	override protected PixelFormat2 GetPixelFormat(int frameIndex) => PixelFormat2.Default;
	
	override protected PaletteEntry[] GetPalette(int frameIndex) => null;
	
	override protected byte[] GetProfile(int frameIndex) => null;
	
	internal override ResolutionSettings GetMetadata() => null;
	
	internal override FrameMetadata GetMetadata(int frameIndex) => null;
	
	override protected void DecodeFrame(int frameIndex, Action<ArraySegment<byte>> bufferAction, PixelFormat2 pixelFormat = PixelFormat2.Default, PixelConverter converter = null, BlockLayout layout = default(BlockLayout), ArrayPool<byte> arrayPool = null)
	{
		// Only header facts and raw pass-through are offered, so decoding pixels throws.
		throw new NotSupportedException();
	}
	
	internal override ImageReader CreateSubImage(int frameIndex, PixelFormat2 pixelFormat)
	{
		throw new NotSupportedException();
	}
	
	#region IJpegInfo implementation
	
	int IJpegInfo.GetCompressedDataOffset()
	{
		// Gives the offset of the compressed data: 0 for a raw codestream and a fixed 15 for a JP2
		// container.
		return this.isCodestream ? 0 : 15;
	}
	
	int IJpegInfo.GetWidth() => this.width;
	
	int IJpegInfo.GetHeight() => this.height;
	
	double IJpegInfo.GetDpiX() => this.dpiX;
	
	double IJpegInfo.GetDpiY() => this.dpiY;
	
	Orientation IJpegInfo.GetOrientation() => Orientation.RotateNoneFlipNone;
	
	byte[] IJpegInfo.GetMcomContent() => null;
	
	bool IJpegInfo.GetEncoderParameters(int index, out bool value)
	{
		// Index 0 yields value false and returns true; any other index yields value true and
		// returns false.
		value = index != 0;
		return !value;
	}
	
	void IJpegInfo.WriteRawCompressedContent(IFrameWriter writer, DecoderOptions options, ArrayPool<byte> arrayPool)
	{
		using (var outputStream = writer.GetContentStream())
		{
			// Rewinds the source so that the whole file, container included, is copied to the
			// writer unchanged, wherever header parsing left the stream.
			GetStream().Position = 0;
			GetStream().CopyTo(outputStream);
		}
	}
	
	#endregion
}
