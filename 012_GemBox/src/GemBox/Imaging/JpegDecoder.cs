/*
 * Reads a JPEG's segment structure once, in the constructor, to learn its size, resolution and
 * pixel format and to collect its EXIF, XMP and ICC payloads, without decoding any pixels.
 * EnumerateSegments walks the markers by their length fields and yields each segment while the
 * stream sits just after that segment's length field, so callers can read or match the segment's
 * contents in place. The fields gathered this way back the ImageReader overrides and the IJpegInfo
 * members. The IJpegInfo writer method later passes the file through as raw bytes, cutting out
 * selected APP segments on the way.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;

#nullable enable

namespace GemBox.Imaging
{
    internal sealed class JpegDecoder : ImageReader, IJpegInfo
    {
        /// <summary>
        /// Four identical scales, passed to the writer only when the color space is CMYK.
        /// </summary>
        internal static readonly ComponentScale[] ComponentScales;

        // Markers that are not followed by a length field.
        private static readonly bool[] StandaloneMarkers;

        /// <summary>
        /// Marker bytes the constructor recognizes; any segment whose marker is not set here counts
        /// as unknown, and any unknown segment rules out the quality estimate.
        /// </summary>
        private static readonly bool[] KnownMarkers;

        private readonly int frameCount;
        private readonly int width;
        private readonly int height;
        /// <summary>
        /// Both resolutions stay NaN unless a matching APP0 segment is found.
        /// </summary>
        private readonly double horizontalResolution = double.NaN;
        private readonly double verticalResolution = double.NaN;
        private readonly PixelFormat2 pixelFormat;
        private readonly byte[]? iccProfile;
        /// <summary>
        /// Set to -1 when no EXIF APP1 segment exists, to a stream position for the first one, and
        /// to 0 once a second one is seen.
        /// </summary>
        private readonly long exifPosition;
        private readonly byte[]? exifData;
        /// <summary>
        /// Stays 0 unless the single-frame condition at the end of the constructor holds.
        /// </summary>
        private readonly int quality;
        private readonly byte[]? xmpData;
        /// <summary>
        /// Null when no matching APP14 segment was found.
        /// </summary>
        private readonly int? adobeTransform;

        static JpegDecoder()
        {
            ComponentScales = new ComponentScale[]
            {
                new(1, 0, false),
                new(1, 0, false),
                new(1, 0, false),
                new(1, 0, false)
            };

            // Each table has one entry for every possible byte value, so any marker byte read
            // after 0xFF can index it directly.
            StandaloneMarkers = new bool[256];
            KnownMarkers = new bool[256];

            StandaloneMarkers[79] = true;
            StandaloneMarkers[147] = true;
            StandaloneMarkers[146] = true;

            for (int i = 48; i <= 63; i++)
                StandaloneMarkers[i] = true;

            for (int i = 208; i <= 217; i++)
                StandaloneMarkers[i] = true;

            StandaloneMarkers[1] = true;

            KnownMarkers[0] = true;
            KnownMarkers[216] = true;
            KnownMarkers[192] = true;
            KnownMarkers[193] = true;
            KnownMarkers[194] = true;
            KnownMarkers[196] = true;
            KnownMarkers[217] = true;
            KnownMarkers[218] = true;
            KnownMarkers[219] = true;
            KnownMarkers[221] = true;
            KnownMarkers[254] = true;

            for (int i = 208; i <= 215; i++)
                KnownMarkers[i] = true;

            for (int i = 224; i <= 239; i++)
                KnownMarkers[i] = true;
        }

        /// <summary>
        /// Makes a single pass over all segments. Each case reads from the stream right after the
        /// segment's length field. EnumerateSegments then seeks to the next segment by length, so a
        /// case may read as much or as little of its segment as it needs.
        /// </summary>
        internal JpegDecoder(Stream stream) : base(stream, ImageFormat2.Jpeg)
        {
            // https://www.w3.org/Graphics/JPEG/itu-t81.pdf

            long positionOfApp1SegmentWithExif = -1;
            MemoryStream? xmpStream = null, exifStream = null, iccStream = null;

            // Counts segments whose marker is not set in KnownMarkers.
            int unknownSegmentCount = 0;

            // Holds the first frame's SOF marker and is only compared with SOF2 at the end.
            var frameMarker = JpegMarker.EntropyCodedDataSegment;

            foreach (var segment in EnumerateSegments(stream, 0, stream.Length))
            {
                if (!KnownMarkers[(int)segment.ahus()])
                    unknownSegmentCount++;

                switch (segment.ahus())
                {
                    case JpegMarker.APP0:
                    {
                        // Only an APP0 segment whose payload starts with the expected identifier
                        // supplies resolution; any other APP0 segment is ignored.
                        if (!StreamExtensions2.MatchesString(stream, StringResources.GetString(1104354065), true))
                            break;

                        // Skips two bytes before the unit specifier.
                        stream.Position += 2;
                        var unitSpecifier = stream.ReadByte();

                        var horizontalDensity = StreamExtensions2.ReadUInt16BigEndian(stream);
                        var verticalDensity = StreamExtensions2.ReadUInt16BigEndian(stream);

                        // The factor passed to ComputeResolution is 1 for inches, 2.54 for
                        // centimeters, 0 when only an aspect ratio is given, and -1 for an
                        // unrecognized unit.
                        double dpi = unitSpecifier switch
                        {
                            0 => 0, // for pixel aspect ratio
                            1 => 1, // dots per inch
                            2 => 2.54, // dots per cm
                            _ => -1
                        };

                        ComputeResolution(horizontalDensity, verticalDensity, dpi, out horizontalResolution, out verticalResolution);
                        break;
                    }

                    case JpegMarker.APP1:
                    {
                        if (StreamExtensions2.MatchesString(stream, StringResources.GetString(1104354074), false))
                        {
                            // The first EXIF segment records the current position. A later one
                            // resets it to 0, so exifPosition no longer refers to a single
                            // segment, while the payloads of all EXIF segments are still appended.
                            if (positionOfApp1SegmentWithExif < 0)
                                positionOfApp1SegmentWithExif = GetStream().Position;
                            else if (positionOfApp1SegmentWithExif > 0)
                                positionOfApp1SegmentWithExif = 0;
                            
                            // Six prefix bytes are excluded from the copied payload, and
                            // ReadSegmentPayload drops one more byte.
                            ReadSegmentPayload(ref exifStream, segment.ahut(), 6);
                        }
                        else if (StreamExtensions2.MatchesString(stream, StringResources.GetString(1104354057), true))
                        {
                            // XMP payloads from several segments are concatenated in file order.
                            ReadSegmentPayload(ref xmpStream, segment.ahut(), 28);
                        }

                        break;
                    }
                    
                    case JpegMarker.APP2:
                    {
                        if (StreamExtensions2.MatchesString(stream, StringResources.GetString(1104354090), true))
                        {
                            // The chunk bytes are read only to skip them; ICC chunks are appended
                            // in file order whatever their numbers say.
                            stream.ReadByte(); // chunk number.
                            stream.ReadByte(); // chunk sequence.

                            ReadSegmentPayload(ref iccStream, segment.ahut(), 11 + 2);
                        }

                        break;
                    }
                    
                    case JpegMarker.APP14:
                    {
                        if (StreamExtensions2.MatchesString(stream, StringResources.GetString(1104354116), false))
                        {
                            // Skips six bytes and keeps the seventh as the transform value.
                            stream.Position += 6;
                            adobeTransform = stream.ReadByte();
                        }

                        break;
                    }

                    // Start of Frame (SOF)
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

                        // Only the first SOF header is parsed. Later ones are still counted, so
                        // the quality estimate needs exactly one.
                        if (frameCount == 0)
                        {
                            frameMarker = segment.ahus();

                            var precision /* sample precision */ = stream.ReadByte();
                            height = StreamExtensions2.ReadUInt16BigEndian(stream); // height
                            width = StreamExtensions2.ReadUInt16BigEndian(stream); // width

                            var componentCount = stream.ReadByte();

                            // A pixel format is set only for 8-bit samples with 1, 3 or 4
                            // components; otherwise it keeps its default, which also blocks the
                            // quality estimate.
                            if (precision == 8)
                            {
                                pixelFormat = componentCount switch
                                {
                                    1 => PixelFormat2.Gray8,
                                    3 => PixelFormat2.Rgb24,
                                    4 => PixelFormat2.Cmyk32,
                                    _ => pixelFormat // Unsupported.
                                };
                            }
                        }

                        frameCount++;
                        break;
                    
                    // For the rest just skip them.
                    case JpegMarker.DNL: // Number of lines marker segment;
                        // DNL supplies the height only when the frame header gave 0.
                        if (height == 0)
                            height = StreamExtensions2.ReadUInt16BigEndian(stream);
                        break;

                    // These cases do nothing, but their markers are in KnownMarkers, so they do
                    // not count as unknown.
                    case JpegMarker.DHT: // Define Huffman Table(s)
                        break;

                    case JpegMarker.JPG: // Reserved for JPEG extensions
                        break;
                        
                    case JpegMarker.DAC: //  Arithmetic Conditioning table(s)
                        break;

                    case JpegMarker.DRI: // Define Restart Interval
                        break;

                    case JpegMarker.DHP: // Define hierarchial progression
                        break;
                        
                    case JpegMarker.EXP: // Expand Reference Component(s)
                        break;
                }
            }

            if (xmpStream is not null)
            {
                // Setting Capacity to Length reallocates to the exact size, so GetBuffer returns
                // an array with no unused tail bytes; the same holds for the EXIF and ICC streams
                // below.
                xmpStream.Capacity = (int)xmpStream.Length;
                xmpData = xmpStream.GetBuffer();
            }
            
            exifPosition = positionOfApp1SegmentWithExif;

            if (exifStream is not null)
            {
                exifStream.Capacity = (int)exifStream.Length;
                exifData = exifStream.GetBuffer();
            }

            if (iccStream is not null)
            {
                iccStream.Capacity = (int)iccStream.Length;
                iccProfile = iccStream.GetBuffer();
            }

            // Quality is estimated only for a single-frame file with no unknown segments and a
            // supported format. An SOF2 frame gives 13 and any other frame gives 10.
            if (unknownSegmentCount == 0 && frameCount == 1 && pixelFormat != default)
                quality = frameMarker == JpegMarker.SOF2 ? 13 : 10;
        }

        /// <summary>
        /// Parses exifData into entries with ExifReader.rqm and finds Orientation by binary search,
        /// so it relies on that list being ordered by tag. It then reads the tag's value. On
        /// success, offset is exifPosition plus the value offset; on any failure, offset and index
        /// are -1 and value is default.
        /// </summary>
        internal bool TryReadOrientationTag(out ushort value, out long offset, out int index, out bool isLittleEndian)
        {
            offset = -1;

            if (exifData is null)
            {
                value = default;
                index = -1;
                isLittleEndian = false;

                return false;
            }

            var ifds = new List<ExifReader>();
            uint valueOffset;

            if (ExifReader.rqm(exifData, ifds, out isLittleEndian, out valueOffset) &&
                ListExtensions.BinarySearch<ExifReader, ExifTag>(ifds, ExifTag.Orientation, out index) &&
                ifds[index].rqh(out value))
            {
                offset = exifPosition + valueOffset;

                return true;
            }

            value = default;
            index = -1;

            return false;
        }

        public Orientation? ReadOrientation()
        {
            // EXIF orientation values start at 1, so subtracting 1 maps 1 to enum value 0 and 6 to
            // 5. The result is null when there is no EXIF data or no Orientation tag.
            return TryReadOrientationTag(out ushort value, out _, out _, out _) ? (Orientation)(value - 1) : null;
        }

        /// <summary>
        /// Appends one segment's payload to target, which is created on the first call even when
        /// nothing is copied. For example, a segment length of 100 with prefix 6 copies 100-2-6-1 =
        /// 91 bytes. It reads from GetStream() at its current position, so it must run while the
        /// enumerator has left the stream just past the prefix.
        /// </summary>
        private void ReadSegmentPayload(ref MemoryStream? target, int segmentLength, int prefixLength)
        {
            target ??= new();
            var count = segmentLength - 2 /* Length */ - prefixLength - 1 /* NULL-character */;
            if (count <= 0)
                return;

            // Grows the length first, then reads straight into the underlying buffer at the old
            // end.
            target.SetLength(target.Length + count);
            var buffer = target.GetBuffer();

            GetStream().Read(buffer, (int)target.Position, count);

            target.Position += count;
        }

        /// <summary>
        /// Runs lazily, and the positions in the yielded segments are relative to start. After a
        /// length-bearing segment the enumerator seeks absolutely on resume, so the consumer may
        /// move the stream there. After standalone markers and data segments it continues from the
        /// current position, so the consumer must leave the stream where it is. The original
        /// position is restored only if enumeration runs to the end.
        /// </summary>
        internal static IEnumerable<MarkerSegment> EnumerateSegments(Stream stream, long start, long length)
        {
            // Always jump to next segment using its length.
            // This is to avoid situation where byte ff is part of some other segment.

            var original = stream.Position;
            stream.Position = start;
            var offset = 0L;

            while (offset < length)
            {
                var value = stream.ReadByte();
                offset++;

                long dataStart;

                // 0xFF starts a marker, and any further 0xFF bytes are fill.
                if (value == 255)
                {
                    // Skip the fill bytes
                    while (offset < length)
                    {
                        value = stream.ReadByte();
                        offset++;
                        if (value != 255)
                            break;
                    }

                    // The range ended inside the fill bytes, so scanning stops.
                    if (value == 255)
                        break; // Shouldn't end this way

                    // 0xFF followed by 0x00 here is treated as the start of entropy-coded data.
                    if (value != 0)
                    {
                        if (StandaloneMarkers[value])
                        {
                            // Markers without length
                            yield return new MarkerSegment(offset - 2, (JpegMarker)value, 0);
                            continue;
                        }

                        int segmentLength = StreamExtensions2.ReadUInt16BigEndian(stream);
                        offset += 2;

                        // offset-4 is the last 0xFF before the marker. The length read includes
                        // its own two bytes.
                        yield return new MarkerSegment(offset - 4, (JpegMarker)value, segmentLength);

                        // For example, FF E0 at 0 with length 16 leaves offset at 4 after the
                        // length, which then becomes 18: 2 marker bytes plus 16.
                        offset += segmentLength - 2;
                        stream.Position = start + offset;
                        continue;
                    }

                    dataStart = offset - 2;
                }
                else
                    dataStart = offset - 1;

                // Scans data bytes. 0xFF followed by 0 is a stuffed data byte, and 0xFF followed
                // by any other byte ends the data.
                while (offset < length)
                {
                    value = stream.ReadByte();
                    offset++;

                    if (value == 255 && offset < length)
                    {
                        value = stream.ReadByte();
                        offset++;

                        if (value != 0)
                        {
                            // Rewinds two bytes so the next iteration parses the marker it just
                            // found.
                            offset -= 2;
                            stream.Position = start + offset;
                            yield return new MarkerSegment(dataStart, JpegMarker.EntropyCodedDataSegment, Convert.ToInt32(offset - 2 - dataStart));
                            break;
                        }
                    }
                }

                // Data that runs to the end of the range is yielded with all remaining bytes.
                if (offset == length)
                    yield return new MarkerSegment(dataStart, JpegMarker.EntropyCodedDataSegment, Convert.ToInt32(offset - dataStart));
            }

            stream.Position = original;
        }

        /// <summary>
        /// Always reports one frame, regardless of frameCount.
        /// </summary>
        protected override int GetFrameCount() => 1;
        protected override void __nbce610e86c013f9633664413(int page, out int width, out int height) => (width, height) = (this.width, this.height);
        protected override void GetResolution(int page, out double horizontalResolution, out double verticalResolution) => (horizontalResolution, verticalResolution) = (this.horizontalResolution, this.verticalResolution);
        protected override PixelFormat2 __n87eacd33a09e8c228cc133f8(int page) => pixelFormat;
        protected override PaletteEntry[]? __n6e3f87ed7667fff700d6feff(int page) => null;
        /// <summary>
        /// Returns null when no ICC segment was found.
        /// </summary>
        protected override byte[] GetProfile(int page) => iccProfile;

        internal byte[] GetIccProfile() => GetProfile(0);

        // no-op
        internal override ResolutionSettings? __nefa517f6ad245fff2af42bfa() => null;
        internal override FrameMetadata? __nefa517f6ad245fff2af42bfa(int page) => null;

        internal override ImageReader CreateSubImage(int newWidth, PixelFormat2 newPixelType) => throw new NotSupportedException();

        int IJpegInfo.__n936a7917d94fe4ab70ab7444() => quality; // QFactor
        int IJpegInfo.__nea3c22fc87f2f393470b7108() => width; // Width
        int IJpegInfo.__n0eeaa02d111b4e8164b8bcec() => height; // Height
        double IJpegInfo.__nb6e4430b9bbe4179a2b0aac6() => horizontalResolution; // HorzRes
        double IJpegInfo.__n46cfe70f0592a90155026dfb() => verticalResolution; // VertRes

        Orientation IJpegInfo.__ne82cd0b6c83096e4792bb14e() => ReadOrientation().GetValueOrDefault();
        byte[] IJpegInfo.__ne8e5b6bdaa315be12d03c81c() => xmpData;

        bool IJpegInfo.__n60126c589b9792dd7509c10d(int value, out bool isNonZero)
        {
            // Returns true when value is zero, and isNonZero reports the opposite.
            return !(isNonZero = value != 0);
        }

        /// <summary>
        /// Declares the color space, ICC profile and bit depth to the writer, then streams the
        /// original JPEG bytes into the writer's output, leaving out XMP, ICC or APP14 segments
        /// when the matching flag below is set.
        /// </summary>
        void IJpegInfo.__n7cbe78d61d0f5b6dbab6033e(IFrameWriter writer, DecoderOptions options, ArrayPool<byte> pool)
        {
            var iccP = iccProfile is not null;
            var xmpP = options.__n1703dbbd6d5226d4886260fa() && xmpData is not null;
            var untouchedCmykP = adobeTransform.HasValue && adobeTransform.GetValueOrDefault() == 0 && pixelFormat == PixelFormat2.Cmyk32;
            var csp = ImageMath.amom(pixelFormat);

            writer.__n8373351a04d036881d1fe043(csp, null, iccP ? iccProfile : null, false);
            writer.__n4d7f207fa96c72ac0985cd80(8);

            if (csp == ColorSpace.Cmyk)
                writer.__n1a3c7f7b02d3859e13716867(ComponentScales);

            using var output = writer.__n331ec9e529ae65050646aca6(null);

            // With nothing to strip, the whole stream is copied unchanged from its start.
            if (!iccP && !xmpP && !untouchedCmykP)
            {
                GetStream().Position = 0;
                GetStream().CopyTo(output);
                return;
            }

            // Absolute position of the first byte not yet copied; positions are absolute because
            // enumeration starts at 0.
            long from = 0;

            foreach (var segment in EnumerateSegments(GetStream(), 0, GetStream().Length))
            {
                // Each check runs while the stream sits just after the segment's length field,
                // where MatchesString compares the identifier.
                var shouldBeRemoved = segment.ahus() switch
                {
                    JpegMarker.APP1 when xmpP && StreamExtensions2.MatchesString(GetStream(), StringResources.GetString(1104354057), true) => true,
                    JpegMarker.APP2 when iccP && StreamExtensions2.MatchesString(GetStream(), StringResources.GetString(1104354090), true) => true,
                    JpegMarker.APP14 when untouchedCmykP && StreamExtensions2.MatchesString(GetStream(), StringResources.GetString(1104354116), false) => true,
                    _ => false
                };

                // For example, a removed segment at 100 with length 30 moves from to 132, skipping
                // the 2 marker bytes plus 30. The copy moves the stream, which is allowed because
                // the enumerator seeks on resume after length-bearing segments.
                if (shouldBeRemoved)
                {
                    // Copy all until start of the segment.
                    if (from < segment.ahur())
                    {
                        GetStream().Position = from;
                        StreamHelper.amdj(GetStream(), output, (int)(segment.ahur() - from));
                    }

                    // Jump to immediately after the segment.
                    from = segment.ahur() + segment.ahut() + 2 /* Marker */;
                }
            }

            // Copy all until end of stream.
            if (from < GetStream().Length)
            {
                // Copies the bytes after the last removed segment.
                GetStream().Position = from;
                StreamHelper.amdj(GetStream(), output, (int)(GetStream().Length - from));
            }
        }
    }
}
