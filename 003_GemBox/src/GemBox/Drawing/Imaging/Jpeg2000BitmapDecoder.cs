/*
 * Reads the size and resolution of a JPEG 2000 image from its headers without decoding pixels, so
 * the encoded bytes can be written unchanged into a PDF under JPXDecode. A bare codestream is
 * scanned as JPEG-style marker segments to find SIZ. A JP2 file is walked as boxes, down through
 * jp2h to ihdr and res/resd. EnumerateBoxes does the box walk and leaves the stream at each box's
 * data while the caller reads it. Pixel access and cloning throw, and Read copies the whole source
 * stream into the PDF image.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GemBox.Drawing.Imaging.Jpeg;
using GemBox.Drawing.Imaging.Jpeg2000;
using GemBox.Drawing.Imaging.Pdf;
using GemBox.IO;

namespace GemBox.Drawing.Imaging
{
	internal sealed class Jpeg2000BitmapDecoder : BitmapDecoder, IPdfSpecializedBitmapDecoder
	{
		/// <summary>
		/// Selects the parsing path in the constructor and the MinPdfVersion reported: 0 for a
		/// codestream, 15 for a boxed file.
		/// </summary>
		readonly bool isCodestream;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly int width;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly int height;
		/// <summary>
		/// Stays NaN unless a resd box is found.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly double dpiX = Double.NaN;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly double dpiY = Double.NaN;

		internal Jpeg2000BitmapDecoder(Stream stream, bool isCodestream) : base(stream, BitmapEncodingFormat.Jpeg2000)
		{
			this.isCodestream = isCodestream;

			if (this.isCodestream)
			{
				foreach (JpegMarkerSegment segment in JpegBitmapDecoder.EnumerateSegments(stream,
					0, stream.Length))
				{
					if (segment.Code == JpegMarkerCode.SIZ)
					{
						// The stream sits just after the segment length, so skip the 2-byte Rsiz
						// field to reach Xsiz.
						stream.Position += 2;
						int Xsiz = stream.ReadInt32BE();
						int Ysiz = stream.ReadInt32BE();
						int XOsiz = stream.ReadInt32BE();
						int YOsiz = stream.ReadInt32BE();

						// The image area is the reference grid minus its offset; e.g. Xsiz 1024
						// and XOsiz 24 give a width of 1000.
						width = Xsiz - XOsiz;
						height = Ysiz - YOsiz;
					}
				}
			}
			else
			{
				foreach (Jpeg2000Box box in EnumerateBoxes(stream, 0, stream.Length))
				{
					if (box.BoxType == Jpeg2000BoxType.jp2h)
					{
						// Sub-boxes are enumerated only within the jp2h data region.
						box.GetDataPositionAndLength(0, stream, out long dataPosition, out long dataLength);

						foreach (Jpeg2000Box subBox2 in EnumerateBoxes(stream, dataPosition, dataLength))
						{
							switch (subBox2.BoxType)
							{
								case Jpeg2000BoxType.ihdr:
									// The ihdr box stores height before width, read straight from
									// the box data where the enumerator left the stream.
									height = stream.ReadInt32BE();
									width = stream.ReadInt32BE();
									break;
								case Jpeg2000BoxType.res:
									// The res box's offset was counted from the jp2h data start,
									// so that position is passed as the base.
									subBox2.GetDataPositionAndLength(dataPosition, stream,
										out long dataPosition2, out long dataLength2);

									foreach (Jpeg2000Box subBox3 in EnumerateBoxes(stream, dataPosition2, dataLength2))
									{
										if (subBox3.BoxType == Jpeg2000BoxType.resd)
										{
											int VRcN = stream.ReadUInt16BE();
											int VRcD = stream.ReadUInt16BE();
											int HRcN = stream.ReadUInt16BE();
											int HRcD = stream.ReadUInt16BE();
											// The exponents are signed bytes, so a stored 0xFE
											// reads as -2.
											int VRcE = (sbyte) stream.ReadByte();
											int HRcE = (sbyte) stream.ReadByte();

											// Resolution is numerator/denominator times
											// 10^exponent per metre, times 0.0254 for per inch;
											// e.g. 3780/1 with exponent 0 gives about 96.01.
											dpiX = (double) HRcN / HRcD * Math.Pow(10, HRcE) * 0.0254;
											dpiY = (double) VRcN / VRcD * Math.Pow(10, VRcE) * 0.0254;
										}
									}
									break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Walks the boxes inside [streamPosition, streamPosition + streamLength), each starting
		/// with a big-endian 4-byte length and a 4-byte type. Each yield happens with the stream at
		/// that box's data, before seeking to the next box, so callers can read contents directly.
		/// Yielded offsets are relative to streamPosition. The caller's position is restored once
		/// the loop finishes.
		/// </summary>
		internal static IEnumerable<Jpeg2000Box> EnumerateBoxes(Stream stream, long streamPosition, long streamLength)
		{
			long previousPosition = stream.Position;
			stream.Position = streamPosition;

			long offset = 0;
			while (offset < streamLength)
			{
				int length = stream.ReadInt32BE();
				offset += 4;

				Jpeg2000BoxType type = (Jpeg2000BoxType) stream.ReadInt32BE();
				offset += 4;

				switch (length)
				{
					case 0: // Box extends to the end of the file.
						yield return new Jpeg2000Box(offset - 8, length, type, extendedLength: 0);
						// Setting offset to streamLength ends the loop after this box.
						offset = streamLength;
						stream.Position = streamPosition + offset;
						break;
					case 1: // Box has an extended Box Length field.
					{
						long extendedLength = stream.ReadInt64BE();
						offset += 8;

						// An extended length under 16 cannot cover its own header, so the walk
						// stops.
						if (extendedLength < 16)
						{
							offset = streamLength;
							break;
						}

						yield return new Jpeg2000Box(offset - 16, length, type, extendedLength);
						// The extended length counts the 16 header bytes; e.g. 100 skips 84 data
						// bytes to reach the next box.
						extendedLength -= 16;
						offset += extendedLength;
						stream.Position = streamPosition + offset;
						break;
					}
					// Normal Box.
					default:
						// Lengths 2 to 7, and any that read as negative, cannot hold the 8-byte
						// header, so the walk stops.
						if (length < 8)
						{
							offset = streamLength;
							break;
						}

						yield return new Jpeg2000Box(offset - 8, length, type, extendedLength: 0);
						// e.g. a length of 20 leaves 12 data bytes to skip.
						length -= 8;
						offset += length;
						stream.Position = streamPosition + offset;
						break;
				}
			}

			stream.Position = previousPosition;
		}

		#region BitmapDecoder

		protected override int FrameCount
		{
			get { return 1; }
		}

		protected override void GetSize(int frameIndex, out int width, out int height)
		{
			width = this.width;
			height = this.height;
		}

		protected override void GetResolution(int frameIndex, out double dpiX, out double dpiY)
		{
			dpiX = this.dpiX;
			dpiY = this.dpiY;
		}

		protected override BitmapPixelFormat GetPixelFormat(int frameIndex)
		{
			return BitmapPixelFormat.Default;
		}

		protected override System.Windows.Media.Color[]? GetPalette(int frameIndex)
		{
			return null;
		}

		protected override byte[]? GetColorProfile(int frameIndex)
		{
			return null;
		}

		protected override ICollection<KeyValuePair<object, object>>? GetMetadata(int frameIndex)
		{
			return null;
		}

		protected override void ReadPixels(int frameIndex, Action<ArraySegment<byte>> readAction,
			BitmapPixelFormat pixelFormat = BitmapPixelFormat.Default,
			BitmapPixelFormatConverter? pixelFormatConverter = null,
			Int32Rect rect = default, ArrayPool<byte>? arrayPool = null)
		{
			// Pixel decoding is not available; the data is only passed through.
			throw new NotSupportedException();
		}

		internal override BitmapDecoder Clone(int frameIndex, BitmapPixelFormat pixelFormat)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region IPdfSpecializedBitmapDecoder

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int IPdfSpecializedBitmapDecoder.MinPdfVersion
		{
			get { return isCodestream ? 0 : 15; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int IPdfSpecializedBitmapDecoder.Width
		{
			get { return width; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int IPdfSpecializedBitmapDecoder.Height
		{
			get { return height; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double IPdfSpecializedBitmapDecoder.DpiX
		{
			get { return dpiX; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double IPdfSpecializedBitmapDecoder.DpiY
		{
			get { return dpiY; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		byte[]? IPdfSpecializedBitmapDecoder.XmpMetadata
		{
			get { return null; }
		}

		bool IPdfSpecializedBitmapDecoder.SetFrame(int frameIndex)
		{
			return frameIndex == 0;
		}

		byte[]? IPdfSpecializedBitmapDecoder.GetColorProfile(out bool isZlibCompressed)
		{
			throw new NotSupportedException();
		}

		void IPdfSpecializedBitmapDecoder.Read(IPdfImage image, IPdfImageLoadOptions options,
			ArrayPool<byte> arrayPool)
		{
			using var stream = image.OpenWriteJPXDecode();
			// Header parsing moved the position, so rewind before copying the encoded file
			// unchanged into the JPXDecode stream.
			Stream.Position = 0;
			Stream.CopyTo(stream);
		}

		#endregion
	}
}
