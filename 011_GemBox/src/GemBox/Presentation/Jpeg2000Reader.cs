/*
 * Reads JPEG 2000 header data without decoding pixels. With filter set, the stream is scanned as a
 * raw codestream for the SIZ marker to get dimensions. Otherwise it is walked as nested JP2 boxes,
 * taking dimensions from ihdr and resolution from res/resd inside jp2h. Pixel decoding throws
 * NotSupportedException, and CopyToStream copies the encoded bytes unchanged.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace GemBox.Presentation
{
	internal sealed class Jpeg2000Reader : AlphaDetector, IBitmapWriter
	{
		#region Instance fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly bool filter;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int widthInPixels;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int heightInPixels;

		/// <summary>
		/// Stays NaN unless a resd box is found, so it is always NaN in codestream mode.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly double dpiX = double.NaN;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly double dpiY = double.NaN;

		#endregion

		#region Constructors

		internal Jpeg2000Reader(Stream dataStream, bool filter)
			: base(dataStream, ImageFormat2.Jpeg2000)
		{
			this.filter = filter;

			if (filter)
			{
				foreach (JpegSegment marker in JpegReader.EnumerateSegments(dataStream, 0, dataStream.Length))
				{
					if (marker.GetMarker() == JpegMarker.SIZ)
					{
						dataStream.Position += 2; // skip Rsiz

						// Xsiz, Ysiz, XOsiz, YOsiz dimensions
						int width = BinaryIO.ReadInt32(dataStream);
						int height = BinaryIO.ReadInt32(dataStream);
						int columnOffset = BinaryIO.ReadInt32(dataStream);
						int rowOffset = BinaryIO.ReadInt32(dataStream);

						// SIZ stores grid extents that include the image offset, so the image size
						// is the difference. For example, Xsiz 1024 with XOsiz 24 gives a width of
						// 1000.
						this.widthInPixels = width - columnOffset;
						this.heightInPixels = height - rowOffset;
					}
				}
			}
			else
			{
				foreach (StreamSegment box in EnumerateBoxes(dataStream, 0, dataStream.Length))
				{
					if (box.GetFilter() == SubBoxType.jp2h)
					{
						// headerStart and headerLength bound the jp2h contents, which are then
						// enumerated as nested boxes.
						box.GetRange(0, dataStream, out long headerStart, out long headerLength);

						foreach (StreamSegment subBox in EnumerateBoxes(dataStream, headerStart, headerLength))
						{
							switch (subBox.GetFilter())
							{
								case SubBoxType.ihdr:
									// ihdr stores height before width, and the reads follow that
									// order.
									this.heightInPixels = BinaryIO.ReadInt32(dataStream);
									this.widthInPixels = BinaryIO.ReadInt32(dataStream);
									break;

								// Read resolution.
								case SubBoxType.res:
									// headerStart is passed as the base because sub-box offsets
									// are relative to the jp2h contents.
									subBox.GetRange(headerStart, dataStream, out long resolutionStart, out long resolutionLength);

									foreach (StreamSegment resolutionBox in EnumerateBoxes(dataStream, resolutionStart, resolutionLength))
									{
										if (resolutionBox.GetFilter() == SubBoxType.resd)
										{
											// In resd the vertical fields precede the horizontal
											// ones.
											int verticalNumerator = BinaryIO.ReadUInt16(dataStream);
											int verticalDenominator = BinaryIO.ReadUInt16(dataStream);
											ushort horizontalNumerator = BinaryIO.ReadUInt16(dataStream);
											int horizontalDenominator = BinaryIO.ReadUInt16(dataStream);
											// Casting to sbyte keeps negative exponents, so 0xFE
											// becomes -2.
											int verticalExponent = (sbyte)dataStream.ReadByte();
											int horizontalExponent = (sbyte)dataStream.ReadByte();

											// Each resolution is numerator / denominator ×
											// 10^exponent per metre, and 0.0254 is metres per
											// inch. For example, 11811/1 × 10^0 × 0.0254 gives
											// about 300 dpi.
											var horizontalResolution = (double)horizontalNumerator / horizontalDenominator * Math.Pow(10, horizontalExponent);
											var verticalResolution = (double)verticalNumerator / verticalDenominator * Math.Pow(10, verticalExponent);

											AlphaDetector.GetResolution(horizontalResolution, verticalResolution, 0.0254, out this.dpiX, out this.dpiY);
										}
									}

									break;
							}
						}
					}
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Runs lazily as an iterator. At each yield the stream sits just past the box header, so
		/// callers can read the payload directly. The caller's stream position is restored only if
		/// enumeration runs to completion. Segment offsets are relative to start.
		/// </summary>
		internal static IEnumerable<StreamSegment> EnumerateBoxes(Stream dataStream, long start, long length)
		{
			var sourcePosition = dataStream.Position;
			dataStream.Position = start;

			long position = 0;
			while (position < length)
			{
				int boxLength = BinaryIO.ReadInt32(dataStream);
				position += 4;
				var type = (SubBoxType)BinaryIO.ReadInt32(dataStream);
				position += 4;

				switch (boxLength)
				{
					// The segment is yielded with length 0, and enumeration then stops.
					case 0:
						// Last box - length extends to the end.
						yield return new StreamSegment(position - 8, boxLength, type, 0L);
						position = length;
						dataStream.Position = start + position;
						break;

					case 1:
						// The actual length is given in the 8 bytes after the box type.
						long extendedLength = BinaryIO.ReadInt64(dataStream);
						position += 8;
						if (extendedLength < 16)
						{
							// Malformed box length - nothing more can be read.
							position = length;
							break;
						}

						yield return new StreamSegment(position - 16, boxLength, type, extendedLength);
						// The extended length counts its 16 header bytes, so only the payload is
						// skipped. For example, 40 skips 24 bytes, clamped to what remains of
						// length.
						extendedLength -= 16;
						position = extendedLength > length - position ? length : position + extendedLength;
						dataStream.Position = start + position;
						break;

					default:
						if (boxLength < 8)
						{
							// Malformed box length - nothing more can be read.
							position = length;
							break;
						}

						yield return new StreamSegment(position - 8, boxLength, type, 0L);
						// For example, a box length of 20 skips 12 payload bytes. The loop ends
						// once position reaches or passes length.
						boxLength -= 8;
						position += boxLength;
						dataStream.Position = start + position;
						break;
				}
			}

			dataStream.Position = sourcePosition;
		}

		protected override int FrameCount => 1;

		protected override void GetDimensions(int index, out int widthInPixels, out int heightInPixels)
		{
			widthInPixels = this.widthInPixels;
			heightInPixels = this.heightInPixels;
		}

		protected override void GetResolution(int index, out double dpiX, out double dpiY)
		{
			dpiX = this.dpiX;
			dpiY = this.dpiY;
		}

		protected override PixelFormat2 GetPixelFormat(int index) => PixelFormat2.Default;

		protected override BackgroundType[] GetPalettes(int index) => null;

		protected override byte[] GetEmbeddedProfile(int index) => null;

		internal override ImageMetadata GetMetadata()
		{
			return null;
		}

		internal override ImageMetadata2 GetFrameInfo(int index)
		{
			return null;
		}

		protected override void DecodeTo(int index, Action<ArraySegment<byte>> pixelEncoder, PixelFormat2 format = PixelFormat2.Default, Adjustment adjustment = null, BlitOptions options = default, ArrayPool<byte> arrayPool = null)
		{
			throw new NotSupportedException();
		}

		internal override AlphaDetector GetDecodedFrame(int index, PixelFormat2 format)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region IBitmapWriter Members

		/// <summary>
		/// filter selects which of the two constant widths is reported.
		/// </summary>
		int IBitmapWriter.GetWidth() => !this.filter ? 15 : 0;

		int IBitmapWriter.GetHeight() => this.widthInPixels;

		int IBitmapWriter.GetStride() => this.heightInPixels;

		double IBitmapWriter.GetDpiX() => this.dpiX;

		double IBitmapWriter.GetDpiY() => this.dpiY;

		RotateFlipType IBitmapWriter.GetOrientation() => RotateFlipType.RotateNoneFlipNone;

		byte[] IBitmapWriter.GetDecodedBytes() => null;

		bool IBitmapWriter.TryGetFlag(int value, out bool flag)
		{
			flag = value != 0;
			return !flag;
		}

		void IBitmapWriter.CopyToStream(PixelBuffer streamFactory, ISectionProperties properties, ArrayPool<byte> arrayPool)
		{
			using (var dataStream = streamFactory.GetResourceStream())
			{
				// Rewinds to 0 so the whole encoded file is copied, whatever position header
				// parsing left behind.
				this.GetDataStream().Position = 0;
				this.GetDataStream().CopyTo(dataStream);
			}
		}

		#endregion
	}
}
