/*
 * Scans a JPEG's marker segments once, at construction, without decoding any pixels. It collects
 * the size, pixel format, JFIF resolution, XMP and ICC payloads, the Adobe APP14 transform byte
 * and a minimum PDF version. EnumerateSegments is the shared scanner, also used for JPEG 2000
 * codestreams, and splits a stream into marker segments and entropy-coded runs. The static tables
 * classify marker codes for that scan and for the PDF version check. Read writes the JPEG into a
 * PDF DCTDecode stream: copied whole, or with XMP and ICC APP segments left out when a profile is
 * present or metadata is requested.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GemBox.Drawing.Imaging.Jpeg;
using GemBox.Drawing.Imaging.Pdf;
using GemBox.IO;

namespace GemBox.Drawing.Imaging
{
	internal sealed class JpegBitmapDecoder : BitmapDecoder, IPdfSpecializedBitmapDecoder
	{
		const int fillByte = 0xFF;
		const string xmpApp1Header = "http://ns.adobe.com/xap/1.0/";
		const string iccApp2Header = "ICC_PROFILE";
		const string adobeApp14Header = "Adobe";

		/// <summary>
		/// One [1, 0] interval per CMYK component; Read sets it as the Decode array for CMYK
		/// images, which inverts each component.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly DoubleInterval[] CmykDecode = new[]
		{
			new DoubleInterval(1, 0), new DoubleInterval(1, 0), new DoubleInterval(1, 0),
			new DoubleInterval(1, 0)
		};

		/// <summary>
		/// Marker codes, indexed by their code byte, that stand alone with no length field; the
		/// scanner yields them without skipping a payload.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly bool[] isDelimiting = new bool[0x100];
		/// <summary>
		/// Marker codes accepted by the PDF version check; a segment whose code is not set here
		/// counts as unknown and leaves minPdfVersion at 0.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly bool[] isPdfValid = new bool[0x100];

		/// <summary>
		/// Counts every SOF segment, although only the first is parsed; more than one keeps
		/// minPdfVersion at 0.
		/// </summary>
		readonly int frameCount;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly int width;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly int height;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly BitmapPixelFormat pixelFormat;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly double dpiX = Double.NaN;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly double dpiY = Double.NaN;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly byte[]? colorProfile;
		/// <summary>
		/// Stays 0 unless the checks at the end of the constructor pass.
		/// </summary>
		readonly int minPdfVersion;
		readonly byte[]? xmpMetadata;
		/// <summary>
		/// Null when no Adobe APP14 segment exists; Read treats 0 on an Rgb24 image as the
		/// transform case.
		/// </summary>
		readonly int? adobeColorTransform;

		static JpegBitmapDecoder()
		{
			isDelimiting[(int) JpegMarkerCode.TEM] = true;

			// SOC, SOD, EPH
			isDelimiting[(int) JpegMarkerCode.SOC] = true;
			isDelimiting[(int) JpegMarkerCode.SOD] = true;
			isDelimiting[(int) JpegMarkerCode.EPH] = true;

			// Reserved markers without parameters.
			for (int reserved = 0x30; reserved <= 0x3F; reserved++)
				isDelimiting[reserved] = true;

			// RST0..RST7
			isDelimiting[(int) JpegMarkerCode.RST0] = true;
			isDelimiting[(int) JpegMarkerCode.RST1] = true;
			isDelimiting[(int) JpegMarkerCode.RST2] = true;
			isDelimiting[(int) JpegMarkerCode.RST3] = true;
			isDelimiting[(int) JpegMarkerCode.RST4] = true;
			isDelimiting[(int) JpegMarkerCode.RST5] = true;
			isDelimiting[(int) JpegMarkerCode.RST6] = true;
			isDelimiting[(int) JpegMarkerCode.RST7] = true;

			// SOI
			isDelimiting[(int) JpegMarkerCode.SOI] = true;

			// EOI
			isDelimiting[(int) JpegMarkerCode.EOI] = true;

			isPdfValid[(int) JpegMarkerCode.EntropyCodedDataSegment] = true;
			isPdfValid[(int) JpegMarkerCode.SOI] = true;
			isPdfValid[(int) JpegMarkerCode.EOI] = true;

			// Baseline
			isPdfValid[(int) JpegMarkerCode.SOF0] = true;

			// Extended sequential
			isPdfValid[(int) JpegMarkerCode.SOF1] = true;

			// Progressive
			isPdfValid[(int) JpegMarkerCode.SOF2] = true;

			isPdfValid[(int) JpegMarkerCode.DHT] = true;
			isPdfValid[(int) JpegMarkerCode.SOS] = true;
			isPdfValid[(int) JpegMarkerCode.DQT] = true;
			isPdfValid[(int) JpegMarkerCode.DRI] = true;
			isPdfValid[(int) JpegMarkerCode.COM] = true;

			// RST0..RST7
			for (int rst0 = (int) JpegMarkerCode.RST0, rst7 = (int) JpegMarkerCode.RST7; rst0 <= rst7; rst0++)
				isPdfValid[rst0] = true;

			// APP0..APPF
			for (int app0 = (int) JpegMarkerCode.APP0, app15 = (int) JpegMarkerCode.APP15; app0 <= app15; app0++)
				isPdfValid[app0] = true;
		}

		internal JpegBitmapDecoder(Stream stream) : base(stream, BitmapEncodingFormat.Jpeg)
		{
			// XMP and ICC payloads can span several APP segments; each one is appended to these
			// buffers in file order.
			MemoryStream? xmpStream = null, ICCStream = null;
			int unknownSegmentCount = 0;
			// Records the SOF code of the first frame, so progressive data can raise the minimum
			// PDF version.
			JpegMarkerCode lastSofCode = JpegMarkerCode.EntropyCodedDataSegment;

			foreach (JpegMarkerSegment jpegSegment in EnumerateSegments(stream, 0, stream.Length))
			{
				// Every yielded segment is checked, including entropy-coded runs and standalone
				// markers.
				if (!isPdfValid[(byte) jpegSegment.Code])
					unknownSegmentCount++;

				switch (jpegSegment.Code)
				{
					// APP0 (can contain both JFIF and JFXX).
					case JpegMarkerCode.APP0:
						// After the JFIF identifier, two bytes are skipped and the units byte sets
						// the meaning of the densities; other unit values leave the DPI at NaN.
						if (stream.ReadByteString("JFIF", true))
						{
							// JFIF JPEG files can still have embedded thumbnail stored as
							// bitmap (JFXX segment) which is not factored in here.

							stream.Position += 2;
							switch (stream.ReadByte())
							{
								case 1: // DPI
									dpiX = stream.ReadUInt16BE();
									dpiY = stream.ReadUInt16BE();
									break;
								// e.g. a density of 118 becomes 299.72 dpi.
								case 2: // DPCM
									// Conversion from dots per centimeter to dots per inch.
									dpiX = stream.ReadUInt16BE() * 2.54;
									dpiY = stream.ReadUInt16BE() * 2.54;
									break;
							}
						}
						break;
					// APP1
					case JpegMarkerCode.APP1:
						if (stream.ReadByteString(xmpApp1Header, true))
						{
							// Appends the rest of the segment after the matched header to the XMP
							// buffer.
							CopyApplicationSegmentParameters(ref xmpStream, jpegSegment.Length, xmpApp1Header.Length);
						}
						break;
					// APP2
					case JpegMarkerCode.APP2:
						if (stream.ReadByteString(iccApp2Header, true))
						{
							stream.Position += 2; // Chunk sequence number and chunk count.
							// The header offset also counts the two chunk bytes skipped above, so
							// only profile data is appended.
							CopyApplicationSegmentParameters(ref ICCStream, jpegSegment.Length, iccApp2Header.Length + 2);
						}
						break;
					// APP14
					case JpegMarkerCode.APP14:
						if (stream.ReadByteString(adobeApp14Header, false))
						{
							stream.Position += 6; // App14 section
							adobeColorTransform = stream.ReadByte();
						}
						break;
					case JpegMarkerCode.SOF0:
					case JpegMarkerCode.SOF1:
					case JpegMarkerCode.SOF2:
					case JpegMarkerCode.SOF3:
					case JpegMarkerCode.SOF5:
					case JpegMarkerCode.SOF6:
					case JpegMarkerCode.SOF7:
					case JpegMarkerCode.SOF9:
					case JpegMarkerCode.SOF10:
					case JpegMarkerCode.SOF11:
					case JpegMarkerCode.SOF13:
					case JpegMarkerCode.SOF14:
					case JpegMarkerCode.SOF15:
						if (frameCount == 0) // Reads only first frame.
						{
							lastSofCode = jpegSegment.Code;
							// SOF parameters come in the order precision, height, width, component
							// count. A pixel format is set only for 8-bit data with 1, 3 or 4
							// components; otherwise it stays default and blocks the PDF version.
							int bitPerComponent = stream.ReadByte();
							// 1: Grayscale, 3: RGB, 4: CMYK
							height = stream.ReadUInt16BE();
							width = stream.ReadUInt16BE();
							int componentCount = stream.ReadByte();

							if (bitPerComponent == 8)
							{
								switch (componentCount)
								{
									case 1:
										pixelFormat = BitmapPixelFormat.Gray8;
										break;
									case 3:
										pixelFormat = BitmapPixelFormat.Rgb24;
										break;
									case 4:
										pixelFormat = BitmapPixelFormat.Cmyk32;
										break;
								}
							}
						}
						frameCount++;
						break;
					// DNL
					case JpegMarkerCode.DNL:
						// A SOF height of 0 leaves the line count to the DNL segment.
						if (height == 0) // Overrides height if it was set to 0.
						{
							height = stream.ReadUInt16BE();
						}
						break;
					case JpegMarkerCode.DHT: // Huffman-coding tables
						break;
					case JpegMarkerCode.JPG: // Reserved for JPEG extensions
						break;
					case JpegMarkerCode.DAC: // Arithmetic-coding conditioning
						break;
					case JpegMarkerCode.DRI: // Restart interoperability
						break;
					case JpegMarkerCode.DHP: // Hierarchical progression
						break;
					case JpegMarkerCode.EXP: // Image expansion
						break;
					default:
						break;
				}
			}

			if (xmpStream != null)
			{
				// Trimming capacity to the length makes GetBuffer return an array holding exactly
				// the collected bytes.
				xmpStream.Capacity = (int) xmpStream.Length;
				xmpMetadata = xmpStream.GetBuffer();
			}

			if (ICCStream != null)
			{
				ICCStream.Capacity = (int) ICCStream.Length;
				colorProfile = ICCStream.GetBuffer();
			}

			// Set minimal PDF version with used JPEG data/features.
			if (unknownSegmentCount == 0 && frameCount == 1 && pixelFormat != default)
			{
				// Only a single-frame image with a known pixel format and no unknown segments gets
				// a version: 13 for progressive SOF2, 10 otherwise.
				minPdfVersion = lastSofCode == JpegMarkerCode.SOF2 ? 13 : 10;
			}
		}

		/// <summary>
		/// Appends the rest of an APP segment to a growing buffer. blockLength subtracts the 2
		/// length bytes, the identifier and one more byte from the segment length; e.g. an XMP
		/// segment of length 1000 gives 1000 - 2 - 28 - 1 = 969 bytes. The bytes are read from the
		/// decoder's Stream at its current position, right after what the caller has already read.
		/// </summary>
		void CopyApplicationSegmentParameters(ref MemoryStream? stream, int segmentLength, int applicationNameLength)
		{
			int blockLength = segmentLength - 2 - applicationNameLength - 1;
			if (blockLength <= 0)
				return;

			if (stream == null)
				stream = new MemoryStream();
			// Growing the length first lets the new bytes be read straight into the backing buffer
			// at the current position.
			stream.SetLength(stream.Length + blockLength);
			byte[] buffer = stream.GetBuffer();
			this.Stream.Read(buffer, (int) stream.Position, blockLength);
			stream.Position += blockLength;
		}

		/// <summary>
		/// Splits [streamPosition, streamPosition + streamLength) into marker segments and
		/// entropy-coded runs. Segments are yielded with the stream just past their length field,
		/// so callers can read parameters. The seek past the payload happens only when iteration
		/// resumes. The caller's position is restored once the loop finishes.
		/// </summary>
		internal static IEnumerable<JpegMarkerSegment> EnumerateSegments(Stream stream,
			long streamPosition, long streamLength)
		{
			long previousPosition = stream.Position;
			stream.Position = streamPosition;

			long offset = 0;
			while (offset < streamLength)
			{
				// Search for markers.
				int value = stream.ReadByte();
				long marker = ++offset;

				// Fill-byte searching starts when 'xFF' to allow slight optimization,
				// because other bytes will never be 'xFF' and skipping JPEG segment
				// contents will be faster.
				long codeOffset;
				if (value == fillByte)
				{
					// Consume fill-byte while searching for marker.
					while (offset < streamLength)
					{
						value = stream.ReadByte();
						marker = ++offset;

						if (value != fillByte)
							break;
					}

					// If value is still 'xFF', there is no valid marker.
					if (value == fillByte)
						break;

					// 'xFF00' is byte-stuffing since some codes may contain 'xFF' value.
					if (value != 0)
					{
						// 'xFFXX'
						if (isDelimiting[value])
						{
							// A standalone marker's offset is the last 0xFF before its code, and
							// nothing is skipped.
							yield return new JpegMarkerSegment(marker - 2, (JpegMarkerCode) value);
							continue;
						}

						// e.g. FF E1 00 64 gives 100, covering the 2 length bytes and 98 payload
						// bytes.
						int length = stream.ReadUInt16BE();
						offset += 2;

						// Segment length includes its own two bytes.
						if (length < 2)
							break;

						// offset - 4 steps back over the length and the code to the 0xFF.
						yield return new JpegMarkerSegment(offset - 4, (JpegMarkerCode) value, length);

						length -= 2;
						offset += length;
						// Seek past the payload so the next read lands on the following marker,
						// whatever the caller read in between.
						stream.Position = streamPosition + offset;
						continue;
					}
					// An FF00 at this point starts an entropy-coded run at that 0xFF.
					codeOffset = marker - 2;
				}
				else
					codeOffset = marker - 1;

				// Consume data until any marker.
				while (offset < streamLength)
				{
					value = stream.ReadByte();
					offset++;

					// If value is 'xFF', check that next byte is not
					// byte-stuffing or another fill-byte beginning.
					if (value == fillByte && offset < streamLength)
					{
						value = stream.ReadByte();
						offset++;

						if (value != 0)
						{
							// 0xFF followed by a nonzero byte, including another 0xFF, ends the
							// run; stepping back two bytes lets the outer loop read this marker
							// again.
							offset -= 2;
							stream.Position = streamPosition + offset;
							yield return new JpegMarkerSegment(codeOffset, JpegMarkerCode.EntropyCodedDataSegment,
								Convert.ToInt32(offset - 2 - codeOffset));
							break;
						}
					}
				}

				// Emit advertised length if there is any data.
				if (offset == streamLength)
				{
					// Reached only when the run hits the end of the range, so its length reaches
					// the last byte.
					yield return new JpegMarkerSegment(codeOffset, JpegMarkerCode.EntropyCodedDataSegment,
						Convert.ToInt32(offset - codeOffset));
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
			return pixelFormat;
		}

		protected override System.Windows.Media.Color[]? GetPalette(int frameIndex)
		{
			return null;
		}

		protected override byte[]? GetColorProfile(int frameIndex)
		{
			return colorProfile;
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
			get { return minPdfVersion; }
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
			get { return xmpMetadata; }
		}

		bool IPdfSpecializedBitmapDecoder.SetFrame(int frameIndex)
		{
			return frameIndex == 0;
		}

		byte[]? IPdfSpecializedBitmapDecoder.GetColorProfile(out bool isZlibCompressed)
		{
			isZlibCompressed = false;
			return colorProfile;
		}

		void IPdfSpecializedBitmapDecoder.Read(IPdfImage image, IPdfImageLoadOptions options,
			ArrayPool<byte> arrayPool)
		{
			bool hasICC = colorProfile != null;
			bool hasXmp = options.SetMetadata && xmpMetadata != null;
			// hasTransform alone is enough to send Read through the segment scan below.
			bool hasTransform = adobeColorTransform == 0 && pixelFormat == BitmapPixelFormat.Rgb24;
			var colorSpaceType = pixelFormat.GetColorSpaceType();

			// With the profile attached here, its APP2 segments are dropped from the copied data
			// below.
			image.SetColorSpace(colorSpaceType, colorProfile: hasICC ? colorProfile : null);
			image.SetBitsPerComponent(8);

			if (colorSpaceType == ColorSpaceType.Cmyk)
				image.SetDecode(CmykDecode);

			using var stream = image.OpenWriteDCTDecode();

			// With nothing to drop, the whole source is copied byte for byte.
			if (!hasICC && !hasXmp && !hasTransform)
			{
				// If image does not has any metadata.
				Stream.Position = 0;
				Stream.CopyTo(stream);
				return;
			}

			// The position in the source up to which bytes are already written or deliberately
			// skipped.
			long sourceOffset = 0;
			foreach (JpegMarkerSegment jpegSegment in EnumerateSegments(this.Stream, 0, this.Stream.Length))
			{
				// A true result marks a segment to leave out of the output; the header check reads
				// from where the scanner left the stream, just past the length field.
				bool copySegment = jpegSegment.Code switch
				{
					JpegMarkerCode.APP1 => hasXmp && Stream.ReadByteString(xmpApp1Header, true),
					JpegMarkerCode.APP2 => hasICC && Stream.ReadByteString(iccApp2Header, true),
					JpegMarkerCode.APP14 => false,
					_ => false
				};

				if (copySegment)
				{
					// Copy previous data, skip APP segment.
					if (sourceOffset < jpegSegment.Offset)
					{
						Stream.Position = sourceOffset;
						Stream.CopyToCount(stream, (int) (jpegSegment.Offset - sourceOffset));
					}
					// A segment spans its 2 marker bytes plus Length; e.g. an APP1 at offset 20
					// with length 100 resumes copying at 122.
					sourceOffset = jpegSegment.Offset + jpegSegment.Length + 2;
				}
			}

			// Copy remaining data.
			if (sourceOffset < Stream.Length)
			{
				// Copies everything after the last dropped segment.
				Stream.Position = sourceOffset;
				Stream.CopyToCount(stream, (int) (Stream.Length - sourceOffset));
			}
		}

		#endregion
	}
}
