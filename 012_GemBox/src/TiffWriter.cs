/*
 * Writes a one-strip, 1-bit TIFF in little-endian order: header, a single IFD built from
 * ExifReader entries, the pixel bytes, then optional resolution rationals. khv().gcg() selects the
 * compression tag: 2 gives TIFF code 3 (CCITT T.4), 3 gives code 4 (T.6), anything else throws.
 * Entries holding offsets start at 0 and are patched once the IFD size is known. With mode 3 and
 * groupedBytes, the pixel data first passes through coq into a pooled buffer and the strip byte
 * count is replaced.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Buffers;

internal sealed class TiffWriter : ImageEncoder2
{

	// Constructors

	public TiffWriter(Stream stream, int maxRows)
		: base(new EncodeOptions(stream, ImageFormat2.Tiff, maxRows, false))
	{
	}

	// Methods

	public void WriteImage(bool lsbToMsb, bool groupedBytes, int width, int height, bool isWhiteZero, int jbigBlackListLength, Stream pixelSegmentStream, bool hasDpi, double resolutionUnitPerCm, double resolutionUnitPerInch, ArrayPool<byte> pool)
	{
		// Throws OverflowException for data longer than int range.
		int length = Convert.ToInt32(pixelSegmentStream.Length);

		// Entries are added in ascending tag order, which the BinarySearch lookups below depend
		// on.
		List<ExifReader> list = new()
		{
			new(ExifTag.ImageWidth, width),

			new(ExifTag.ImageLength, height),

			new(ExifTag.BitsPerSample, 1, ExifType.Short),

			new(ExifTag.Compression, this.khv().gcg() switch { 2 => 3, 3 => 4, _ => throw new NotSupportedException() }, ExifType.Short),

			new(ExifTag.PhotometricInterpretation, isWhiteZero ? 1 : 0, ExifType.Short),

			new(ExifTag.StripOffsets, 0),

			new(ExifTag.RowsPerStrip, height),

			new(ExifTag.StripByteCounts, length)
		};

		// Resolution values go after the pixel data, so only their offsets sit in the IFD.
		if (hasDpi)
		{
			list.Add(new(ExifTag.XResolution, 0, ExifType.Rational));
			list.Add(new(ExifTag.YResolution, 0, ExifType.Rational));
		}
		bool encodingOptions = this.khv().gcg() == 2;
		if (encodingOptions)
		{
			// Bit 0 comes from lsbToMsb and bit 2 (value 4) from groupedBytes, so both true gives
			// 5; 0 adds no entry.
			int options = lsbToMsb ? 1 : 0;

			if (groupedBytes)
				options |= 4;

			if (options != 0)
				list.Add(new(ExifTag.T4Options, options, ExifType.Long));
		}
		byte[] buf = null;

		// aazn returns the new byte count, which replaces the StripByteCounts entry and the length
		// used below.
		if (this.khv().gcg() == 3 & groupedBytes)
		{
			RenderContext reader = RenderContext.rnz();
			buf = pool.Rent(length);
			coq decoder = new(reader.rom(), to.Group4, width, 1, isWhiteZero ? ImageCursor.WhiteIsZero : ImageCursor.BlackIsZero);
			length = decoder.aazn(new ByteSource(reader, pixelSegmentStream), length, height, buf);
			list[ListExtensions.BinarySearch<ExifReader, ExifTag>(list, ExifTag.StripByteCounts)] = new(ExifTag.StripByteCounts, length);
		}
		if (encodingOptions && jbigBlackListLength > 0)
			list.Add(new(ExifTag.BadFaxLines, jbigBlackListLength));

		Stream w = this.khw();

		// "II" byte-order mark, matching the little-endian writes that follow.
		w.WriteByte(73);
		w.WriteByte(73);

		// 42 identifies TIFF; the IFD starts right after this 8-byte header.
		StreamExtensions2.WriteUInt16LittleEndian(w, 42);
		int ifdOffset = 8;

		StreamExtensions2.WriteInt32LittleEndian(w, ifdOffset);

		StreamExtensions2.WriteUInt16LittleEndian(w, (ushort)list.Count);

		// Count (2) plus 12 bytes per entry plus next-IFD offset (4): 10 entries gives 8 + 2 + 120
		// + 4 = 134, where pixel data begins.
		ifdOffset += 2 + 12 * list.Count + 4;

		list[ListExtensions.BinarySearch<ExifReader, ExifTag>(list, ExifTag.StripOffsets)] = new(ExifTag.StripOffsets, ifdOffset);
		if (hasDpi)
		{
			// XResolution follows the pixel data and YResolution sits 8 bytes later, each rational
			// being two 32-bit ints.
			ifdOffset += length;
			list[ListExtensions.BinarySearch<ExifReader, ExifTag>(list, ExifTag.XResolution)] = new(ExifTag.XResolution, ifdOffset, ExifType.Rational);

			ifdOffset += 8;
			list[ListExtensions.BinarySearch<ExifReader, ExifTag>(list, ExifTag.YResolution)] = new(ExifTag.YResolution, ifdOffset, ExifType.Rational);
		}
		for (int i = 0; i < list.Count; i++)
			list[i].rqj(w);

		// A zero next-IFD offset ends the chain after this one image.
		w.WriteByte(0);
		w.WriteByte(0);
		w.WriteByte(0);
		w.WriteByte(0);
		if (buf != null)
		{
			w.Write(buf, 0, length);
			pool.Return(buf, clearArray: false);
		}
		else
		{
			// Writes straight from the array amdn exposes, else copies through a pooled buffer
			// that is always returned.
			if (StreamHelper.amdn(pixelSegmentStream, out ArraySegment<byte> segment))
			{
				w.Write(segment.Array, segment.Offset, length);
			}
			else
			{
				buf = pool.Rent(length);
				try
				{
					StreamExtensions2.ReadFully(pixelSegmentStream, buf, 0, length);
					w.Write(buf, 0, length);
				}
				finally
				{
					pool.Return(buf, clearArray: false);
				}
			}
		}
		if (hasDpi)
		{
			WriteRational(w, resolutionUnitPerCm);

			WriteRational(w, resolutionUnitPerInch);
		}
	}

	private static void WriteRational(Stream stream, double value)
	{
		ToRational(value, out int num, out int num2);
		StreamExtensions2.WriteInt32LittleEndian(stream, num);
		StreamExtensions2.WriteInt32LittleEndian(stream, num2);
	}

	private static void ToRational(double valueRational, out int numerator, out int denominator)
	{
		denominator = 1;
		if (valueRational > 0.0)
		{
			// Multiplies by 8 until the value reaches 2^28 or the denominator does, then rounds;
			// 300 stops after seven steps as 629145600 / 2097152. Non-positive values keep
			// denominator 1.
			while (valueRational < 268435456.0 && denominator < 268435456)
			{
				valueRational *= 8.0;
				denominator *= 8;
			}
		}
		numerator = (int)(valueRational + 0.5);
	}
}
