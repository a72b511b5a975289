/*
 * Scans a JPEG stream once, at construction, walking its marker segments. From them it collects
 * the frame size and pixel format, the resolution from APP0, Exif and XMP payloads from APP1, an
 * ICC profile from APP2 and a transform byte from APP14. These values are exposed through the
 * ImageDecoder3 overrides and the ImageDecoder interface. EnumerateMarkers is the segment walker
 * shared by the constructor and by WriteScanlines, which copies the original bytes into a content
 * stream and drops the segments it chooses to strip. The Exif position recorded during the scan
 * feeds TryGetOrientationTag.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;

internal sealed class JpegFile : ImageDecoder3, ImageDecoder
{
	/// <summary>
	/// One entry per CMYK channel, passed to SetDecode only when the color space is CMYK.
	/// </summary>
	internal static readonly ColorConstants[] CmykDecodeArray;

	/// <summary>
	/// Indexed by marker code; a true entry means EnumerateMarkers reports that code as a
	/// zero-length segment and reads no length field after it.
	/// </summary>
	private static readonly bool[] StandaloneMarkers;

	/// <summary>
	/// Indexed by marker code; any segment whose code is false here counts as unknown, and a single
	/// unknown segment keeps scanKind at zero.
	/// </summary>
	private static readonly bool[] KnownMarkers;

	/// <summary>
	/// Counts frame header segments; only the first one sets size and format, and a nonzero
	/// scanKind requires exactly one.
	/// </summary>
	private readonly int frameHeaderCount;

	private readonly int width;

	private readonly int height;

	private readonly PixelFormat3 pixelFormat;

	private readonly byte[] iccProfile;

	/// <summary>
	/// Stream position recorded when the first Exif APP1 identifier matched, -1 when there was
	/// none, and 0 once a second Exif APP1 is seen; TryGetOrientationTag adds the IFD offset to it.
	/// </summary>
	private readonly long exifOffset;

	private readonly byte[] exifData;

	/// <summary>
	/// Value returned by GetRating: 13 when the single frame header is SOF2 and 10 for any other.
	/// It stays 0 unless there were no unknown markers, exactly one frame header and a recognised
	/// 8-bit format.
	/// </summary>
	private readonly int scanKind;

	private readonly byte[] xmpData;

	private readonly int? adobeTransform;

	/// <summary>
	/// Stays NaN unless an APP0 segment with the matching identifier supplies densities.
	/// </summary>
	private readonly double horizontalResolution = double.NaN;

	private readonly double verticalResolution = double.NaN;

	static JpegFile()
	{
		CmykDecodeArray = new ColorConstants[]
		{
			new ColorConstants(1.0, 0.0, false),
			new ColorConstants(1.0, 0.0, false),
			new ColorConstants(1.0, 0.0, false),
			new ColorConstants(1.0, 0.0, false)
		};
		StandaloneMarkers = new bool[256];
		KnownMarkers = new bool[256];
		StandaloneMarkers[0x4F] = true;
		StandaloneMarkers[0x93] = true;
		StandaloneMarkers[0x92] = true;
		for (int marker = 0x30; marker <= 0x3F; marker++)
		{
			StandaloneMarkers[marker] = true;
		}
		for (int marker = 0xD0; marker <= 0xD9; marker++)
		{
			StandaloneMarkers[marker] = true;
		}
		StandaloneMarkers[0x01] = true;
		KnownMarkers[0x00] = true;
		KnownMarkers[0xD8] = true;
		KnownMarkers[0xC0] = true;
		KnownMarkers[0xC1] = true;
		KnownMarkers[0xC2] = true;
		KnownMarkers[0xC4] = true;
		KnownMarkers[0xD9] = true;
		KnownMarkers[0xDA] = true;
		KnownMarkers[0xDB] = true;
		KnownMarkers[0xDD] = true;
		KnownMarkers[0xFE] = true;
		for (int marker = 0xD0; marker <= 0xD7; marker++)
		{
			KnownMarkers[marker] = true;
		}
		for (int marker = 0xE0; marker <= 0xEF; marker++)
		{
			KnownMarkers[marker] = true;
		}
	}

	internal JpegFile(Stream stream) : base(stream, ImageFormat3.Jpeg)
	{
		long exifPosition = -1L;
		MemoryStream xmpStream = null;
		MemoryStream iccStream = null;
		MemoryStream exifStream = null;
		int unknownMarkerCount = 0;
		JpegMarker frameMarker = JpegMarker.EntropyCodedDataSegment;
		// When the loop body runs, the stream sits just past the segment's marker and length, so
		// the reads below consume payload; EnumerateMarkers seeks to the next segment itself when
		// it resumes.
		foreach (JpegSegment segment in JpegFile.EnumerateMarkers(stream, 0L, stream.Length))
		{
			if (!JpegFile.KnownMarkers[(byte)segment.GetMarker()])
			{
				unknownMarkerCount++;
			}
			switch (segment.GetMarker())
			{
				case JpegMarker.APP0:
					// After the identifier, two bytes are skipped, then come the units byte and
					// two big-endian densities.
					if (StreamExtensions2.TryReadMatchingString(stream, ResourceStrings.ResolveString(1898293536), true))
					{
						stream.Position += 2L;
						int units = stream.ReadByte();
						int xDensity = StreamExtensions2.ReadUInt16BigEndian(stream);
						int yDensity = StreamExtensions2.ReadUInt16BigEndian(stream);
						double unitScale;
						// Units map to a scale for ComputeResolution: 0 gives 0.0, 1 gives 1.0 and
						// 2 gives 2.54. Any other value, including -1 from ReadByte at end of
						// stream, gives -1.0.
						switch (units)
						{
							case 0:
								unitScale = 0.0;
								break;
							case 1:
								unitScale = 1.0;
								break;
							case 2:
								unitScale = 2.54;
								break;
							default:
								unitScale = -1.0;
								break;
						}
						ImageDecoder3.ComputeResolution((double)xDensity, (double)yDensity, unitScale, out this.horizontalResolution, out this.verticalResolution);
					}
					break;

				case JpegMarker.APP1:
					if (StreamExtensions2.TryReadMatchingString(stream, ResourceStrings.ResolveString(1898293595), false))
					{
						// Only the first Exif APP1 records its position, yet the data of every
						// Exif APP1 is appended to the same buffer.
						if (exifPosition < 0L)
						{
							exifPosition = this.GetStream().Position;
						}
						else if (exifPosition > 0L)
						{
							exifPosition = 0L;
						}
						this.ReadSegmentData(ref exifStream, segment.GetLength(), 6);
					}
					else if (StreamExtensions2.TryReadMatchingString(stream, ResourceStrings.ResolveString(1898293576), true))
					{
						this.ReadSegmentData(ref xmpStream, segment.GetLength(), 28);
					}
					break;

				case JpegMarker.APP2:
					if (StreamExtensions2.TryReadMatchingString(stream, ResourceStrings.ResolveString(1898293611), true))
					{
						// Two bytes after the identifier are skipped. Profile data from all
						// matching APP2 segments is then appended in file order.
						stream.ReadByte();
						stream.ReadByte();
						this.ReadSegmentData(ref iccStream, segment.GetLength(), 11 + 2);
					}
					break;

				case JpegMarker.APP14:
					if (StreamExtensions2.TryReadMatchingString(stream, ResourceStrings.ResolveString(1898293653), false))
					{
						stream.Position += 6L;
						this.adobeTransform = new int?(stream.ReadByte());
					}
					break;

				case JpegMarker.SOF0:
				case JpegMarker.SOF1:
				case JpegMarker.SOF2:
				case JpegMarker.SOF3:
				case JpegMarker.SOF5:
				case JpegMarker.SOF6:
				case JpegMarker.SOF7:
				case JpegMarker.SOF9:
				case JpegMarker.SOF10:
				case JpegMarker.SOF11:
				case JpegMarker.SOF13:
				case JpegMarker.SOF14:
				case JpegMarker.SOF15:
					// Later frame headers are only counted and never overwrite the first one's
					// values.
					if (this.frameHeaderCount == 0)
					{
						frameMarker = segment.GetMarker();
						int precision = stream.ReadByte();
						this.height = StreamExtensions2.ReadUInt16BigEndian(stream);
						this.width = StreamExtensions2.ReadUInt16BigEndian(stream);
						int componentCount = stream.ReadByte();
						// Precision other than 8, or a component count other than 1, 3 or 4,
						// leaves the default format, which also rules out a nonzero scanKind.
						if (precision == 8)
						{
							switch (componentCount)
							{
								case 1:
									this.pixelFormat = PixelFormat3.Gray8;
									break;
								case 3:
									this.pixelFormat = PixelFormat3.Rgb24;
									break;
								case 4:
									this.pixelFormat = PixelFormat3.Cmyk32;
									break;
							}
						}
					}
					this.frameHeaderCount++;
					break;

				case JpegMarker.DNL:
					// The height comes from this segment only when the frame header gave zero.
					if (this.height == 0)
					{
						this.height = StreamExtensions2.ReadUInt16BigEndian(stream);
					}
					break;
			}
		}
		if (xmpStream != null)
		{
			// Trimming Capacity to Length makes GetBuffer return an array exactly as long as the
			// collected data.
			xmpStream.Capacity = (int)xmpStream.Length;
			this.xmpData = xmpStream.GetBuffer();
		}
		this.exifOffset = exifPosition;
		if (exifStream != null)
		{
			exifStream.Capacity = (int)exifStream.Length;
			this.exifData = exifStream.GetBuffer();
		}
		if (iccStream != null)
		{
			iccStream.Capacity = (int)iccStream.Length;
			this.iccProfile = iccStream.GetBuffer();
		}
		if (unknownMarkerCount == 0 && this.frameHeaderCount == 1 && this.pixelFormat != PixelFormat3.Default)
		{
			this.scanKind = ((frameMarker == JpegMarker.SOF2) ? 13 : 10);
		}
	}

	/// <summary>
	/// Parses the Exif bytes into directory entries, finds the Orientation entry and reads it as a
	/// short. On success, position is exifOffset plus the parser's IFD offset. On failure, value is
	/// 0, index is -1 and false is returned.
	/// </summary>
	internal bool TryGetOrientationTag(out ushort value, out long position, out int index, out bool bigEndian)
	{
		position = -1L;
		bool result;
		if (this.exifData == null)
		{
			value = 0;
			index = -1;
			bigEndian = false;
			result = false;
		} else
		{
			List<ImageFileDirectoryEntry> entries = new List<ImageFileDirectoryEntry>();
			uint ifdOffset;
			if (ImageFileDirectoryEntry.TryReadEntries(this.exifData, entries, out bigEndian, out ifdOffset) && ListSearch.TryFindIndex<ImageFileDirectoryEntry, ExifTag>(entries, ExifTag.Orientation, out index))
			{
				if (entries[index].TryGetShort(out value))
				{
					position = this.exifOffset + (long)((ulong)ifdOffset);
					return true;
				}
			}
			value = 0;
			index = -1;
			result = false;
		}
		return result;
	}

	public ImageTransform? GetOrientation()
	{
		ushort value;
		long position;
		int index;
		bool bigEndian;
		ImageTransform? result;
		if (!this.TryGetOrientationTag(out value, out position, out index, out bigEndian))
		{
			result = null;
		} else
		{
			// A stored value of 1 maps to ImageTransform 0, so values shift down by one, and a
			// stored 0 becomes -1.
			result = new ImageTransform?((ImageTransform)(value - 1));
		}
		return result;
	}

	/// <summary>
	/// Appends a segment's payload to the given buffer, creating the buffer on first use. The byte
	/// count is the segment length minus its two length bytes, minus the header already matched,
	/// minus one more byte, and that many bytes are read from the decoder stream's current
	/// position. Example: length 100 with header 6 appends 91 bytes. A count that is not positive
	/// appends nothing and can leave the buffer null.
	/// </summary>
	private void ReadSegmentData(ref MemoryStream memoryStream, int length, int headerLength)
	{
		int dataLength = length - 2 - headerLength - 1;
		if (dataLength <= 0)
		{
			return;
		}
		if (memoryStream == null)
		{
			memoryStream = new MemoryStream();
		}
		// Growing Length first enlarges the internal buffer, so the read can write straight into
		// it at the current Position.
		memoryStream.SetLength(memoryStream.Length + (long)dataLength);
		byte[] buffer = memoryStream.GetBuffer();
		this.GetStream().Read(buffer, (int)memoryStream.Position, dataLength);
		memoryStream.Position += (long)dataLength;
	}

	/// <summary>
	/// Lazily yields the segments found in the `until` bytes that follow `position`. A marker is
	/// one or more 0xFF bytes followed by a nonzero code. Codes in StandaloneMarkers yield a
	/// zero-length segment; other codes read a big-endian length and the walk skips past it. Bytes
	/// outside marker segments become EntropyCodedDataSegment entries. The caller's stream position
	/// is restored only if enumeration runs to the end.
	/// </summary>
	internal static IEnumerable<JpegSegment> EnumerateMarkers(Stream stream, long position, long until)
	{
		long savedPosition = stream.Position;
		stream.Position = position;
		long offset = 0L;
		while (offset < until)
		{
			int marker = stream.ReadByte();
			offset += 1L;
			long dataStart;
			if (marker == 0xFF)
			{
				while (offset < until)
				{
					marker = stream.ReadByte();
					offset += 1L;
					if (marker != 0xFF)
					{
						break;
					}
				}
				// Input that ends inside a run of 0xFF fill bytes stops the walk.
				if (marker == 0xFF)
				{
					break;
				}
				// A 0xFF followed by 0 is not a marker, so it falls through and starts a data
				// segment at that 0xFF.
				if (marker != 0)
				{
					if (JpegFile.StandaloneMarkers[marker])
					{
						yield return new JpegSegment(offset - 2L, (JpegMarker)((byte)marker), 0);
					} else
					{
						int length = StreamExtensions2.ReadUInt16BigEndian(stream);
						offset += 2L;
						// The offset points at the 0xFF four bytes back, and the length includes
						// its own two bytes. Example: a segment at offset 10 with length 16 puts
						// the next marker at 28.
						yield return new JpegSegment(offset - 4L, (JpegMarker)((byte)marker), length);
						offset += (long)(length - 2);
						stream.Position = position + offset;
					}
					continue;
				}
				dataStart = offset - 2L;
			} else
			{
				dataStart = offset - 1L;
			}
			while (offset < until)
			{
				marker = stream.ReadByte();
				offset += 1L;
				// A 0xFF followed by 0 stays inside the data. Any other follower ends the segment,
				// and the walk steps back two bytes so the next pass reads that marker.
				if (marker == 0xFF && offset < until)
				{
					marker = stream.ReadByte();
					offset += 1L;
					if (marker != 0)
					{
						offset -= 2L;
						stream.Position = position + offset;
						// The length is stored two short of the byte span, so offset + length + 2
						// is the segment end, as it is for marker segments.
						yield return new JpegSegment(dataStart, JpegMarker.EntropyCodedDataSegment, Convert.ToInt32(offset - 2L - dataStart));
						break;
					}
				}
			}
			// Data that runs up to the limit is emitted with its whole remaining span as its
			// length.
			if (offset == until)
			{
				yield return new JpegSegment(dataStart, JpegMarker.EntropyCodedDataSegment, Convert.ToInt32(offset - dataStart));
			}
		}
		stream.Position = savedPosition;
	}

	/// <summary>
	/// Only one frame is reported, and every per-frame override ignores frameIndex.
	/// </summary>
	protected override int GetFrameCount2()
	{
		return 1;
	}

	protected override void GetFrameSize(int frameIndex, out int width, out int height)
	{
		width = this.width;
		height = this.height;
	}

	protected override void ReadRange(int frameIndex, out double horizontalResolution, out double verticalResolution)
	{
		horizontalResolution = this.horizontalResolution;
		verticalResolution = this.verticalResolution;
	}

	protected override PixelFormat3 GetFrameInfo(int frameIndex)
	{
		return this.pixelFormat;
	}

	protected override Brush4[] GetPalette(int frameIndex)
	{
		return null;
	}

	/// <summary>
	/// The frame bytes are the ICC profile gathered from APP2 segments, or null when there was
	/// none.
	/// </summary>
	protected override byte[] GetFrameBytes(int frameIndex)
	{
		return this.iccProfile;
	}

	internal byte[] GetIccProfile()
	{
		return this.GetFrameBytes(0);
	}

	internal override DocumentProperties GetProperties()
	{
		return null;
	}

	internal override ResourceHolder2 GetFrameProperties(int frameIndex)
	{
		return null;
	}

	internal override ImageDecoder3 CreateView(int frameIndex, PixelFormat3 pixelFormat)
	{
		throw new NotSupportedException();
	}

	int ImageDecoder.GetRating()
	{
		return this.scanKind;
	}

	int ImageDecoder.GetWidth()
	{
		return this.width;
	}

	int ImageDecoder.GetHeight()
	{
		return this.height;
	}

	double ImageDecoder.GetPixelsPerUnitX()
	{
		return this.horizontalResolution;
	}

	double ImageDecoder.GetPixelsPerUnitY()
	{
		return this.verticalResolution;
	}

	ImageTransform ImageDecoder.GetOrientation()
	{
		return this.GetOrientation().GetValueOrDefault();
	}

	byte[] ImageDecoder.GetExifData()
	{
		return this.exifData;
	}

	bool ImageDecoder.TryGetAnimationFlag(int value, out bool isSet)
	{
		// isSet reports whether value is nonzero, and the return value is its negation.
		isSet = (value != 0);
		return !isSet;
	}

	/// <summary>
	/// Declares the image to the content with its color space and ICC profile, applies the CMYK
	/// decode array when needed, and then writes the JPEG bytes. When there is nothing to strip,
	/// the file is copied whole from its start. Otherwise the walk copies only the bytes between
	/// skipped segments.
	/// </summary>
	void ImageDecoder.WriteScanlines(IGraphicsContext content, IPdfAConformance conformance, ArrayPool<byte> arrayPool)
	{
		bool hasIccProfile = this.iccProfile != null;
		bool stripXmp = conformance.HasXmp() && this.xmpData != null;
		bool stripAdobe = this.adobeTransform != null && this.adobeTransform.GetValueOrDefault() == 0 && this.pixelFormat == PixelFormat3.Cmyk32;
		ColorSpaceKind2 colorSpace = PixelFormatExtensions.GetPixelKind(this.pixelFormat);
		content.WritePixels(colorSpace, null, hasIccProfile ? this.iccProfile : null, false);
		content.SetMode(8);
		if (colorSpace == ColorSpaceKind2.Cmyk)
		{
			content.SetDecode(JpegFile.CmykDecodeArray);
		}
		using (Stream stream = content.OpenStream(null))
		{
			if (!hasIccProfile && !stripXmp && !stripAdobe)
			{
				this.GetStream().Position = 0L;
				this.GetStream().CopyTo(stream);
			} else {
				long position = 0L;
				foreach (JpegSegment segment in JpegFile.EnumerateMarkers(this.GetStream(), 0L, this.GetStream().Length))
				{
					bool skip;
					switch (segment.GetMarker())
					{
						case JpegMarker.APP1:
							// Each identifier check reads the segment payload, which works because
							// the walker leaves the stream just past the length field.
							skip = stripXmp && StreamExtensions2.TryReadMatchingString(this.GetStream(), ResourceStrings.ResolveString(1898293576), true);
							break;
						case JpegMarker.APP2:
							skip = hasIccProfile && StreamExtensions2.TryReadMatchingString(this.GetStream(), ResourceStrings.ResolveString(1898293611), true);
							break;
						case JpegMarker.APP14:
							skip = stripAdobe && StreamExtensions2.TryReadMatchingString(this.GetStream(), ResourceStrings.ResolveString(1898293653), false);
							break;
						default:
							skip = false;
							break;
					}
					if (skip)
					{
						// Bytes from the end of the previous skipped segment up to this one are
						// copied first. Copying then resumes after this segment; for example, a
						// segment at 20 with length 18 resumes at 40.
						if (position < segment.GetOffset())
						{
							// Seeking here does not disturb the walk, because EnumerateMarkers
							// sets Position again when it resumes after a length-bearing segment.
							this.GetStream().Position = position;
							StreamExtensions3.CopyBytesTo(this.GetStream(), stream, (int)(segment.GetOffset() - position));
						}
						position = segment.GetOffset() + segment.GetLength() + 2L;
					}
				}
				// Copies the tail after the last skipped segment, or the whole file when no
				// segment matched.
				if (position < this.GetStream().Length)
				{
					this.GetStream().Position = position;
					StreamExtensions3.CopyBytesTo(this.GetStream(), stream, (int)(this.GetStream().Length - position));
				}
			}
		}
	}
}
