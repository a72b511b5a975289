/*
 * Writes one bilevel image as a single-strip little-endian TIFF: header, tag directory, four zero
 * bytes, strip data, then optional X and Y resolution rationals. Tags are collected first with
 * placeholder offsets, which are patched once the directory size is known. GetSource().aqcs()
 * selects the compression, and mode 3 with fillBits re-encodes the strip through PixelWriter
 * first.
 */
using System;
using System.Buffers;
using System.Collections.Generic;

internal sealed class TiffEncoder : StreamSourceBase
{
	public TiffEncoder(System.IO.Stream stream, int pageIndex) : base(new EncodeJob(stream, ImageFormat3.Tiff, pageIndex, default)) { }

	public void WriteTiff(bool twoDimensional, bool fillBits, int width, int height, bool blackIsZero, int badFaxLines, System.IO.Stream imageStream, bool writeResolution, double dpiX, double dpiY, ArrayPool<byte> memoryPool)
	{
		// Convert.ToInt32 throws OverflowException past int.MaxValue; this is the strip byte count
		// unless re-encoding below changes it.
		int length = Convert.ToInt32(imageStream.Length);

		List<ImageFileDirectoryEntry> tagList = new()
		{
			new(ExifTag.ImageWidth, width),
			new(ExifTag.ImageHeight, height),
			new(ExifTag.BitsPerSample, 1, TiffFieldType.Short),
			new(ExifTag.Compression, GetSource().aqcs() switch { 2 => 3, 3 => 4, _ => throw new NotSupportedException() }, TiffFieldType.Short),
			new(ExifTag.PhotometricInterpretation, blackIsZero ? 1 : 0, TiffFieldType.Short),
			new(ExifTag.StripOffsets, 0),
			new(ExifTag.RowsPerStrip, height),
			new(ExifTag.StripByteCounts, length),
		};

		if (writeResolution)
		{
			tagList.Add(new(ExifTag.XResolution, 0, TiffFieldType.Rational));
			tagList.Add(new(ExifTag.YResolution, 0, TiffFieldType.Rational));
		}

		bool isGroup3 = GetSource().aqcs() == 2;
		if (isGroup3)
		{
			// Value 1 marks two-dimensional coding and value 4 fill bits, so both together give 5;
			// a result of 0 leaves the tag out.
			int t4Options = twoDimensional ? 1 : 0;
			if (fillBits)
				t4Options |= 4;
			if (t4Options != 0)
				tagList.Add(new(ExifTag.T4Options, t4Options, TiffFieldType.Long));
		}

		byte[] imageConvertBuffer = null;
		// The re-encoded data can differ in size, so StripByteCounts is replaced with the length
		// PixelWriter returns.
		if (GetSource().aqcs() == 3 && fillBits)
		{
			var imageCache = ImageCache.GetDefault();
			imageConvertBuffer = memoryPool.Rent(length);

			PixelWriter imageProcessor = new(imageCache.GetOptions(), FaxParameters.Ccitt, width, 1, blackIsZero ? PhotometricInterpretation.WhiteIsZero : PhotometricInterpretation.BlackIsZero);
			length = imageProcessor.abtf(new PooledReadStream(imageCache, imageStream), length, height, imageConvertBuffer);
			tagList[ListSearch.awqf<ImageFileDirectoryEntry, ExifTag>(tagList, ExifTag.StripByteCounts)] = new(ExifTag.StripByteCounts, length);
		}

		if (isGroup3 && badFaxLines > 0)
			tagList.Add(new(ExifTag.BadFaxLines, badFaxLines));

		var outputStream = OpenStream();

		// 0x49 0x49 and 42 form the standard little-endian TIFF header, and the first directory
		// offset is 8, directly after it.
		outputStream.WriteByte(0x49);
		outputStream.WriteByte(0x49);

		StreamExtensions2.WriteUInt16LittleEndian(outputStream, 42);

		int offset = 8;
		StreamExtensions2.WriteInt32LittleEndian(outputStream, offset);

		StreamExtensions2.WriteUInt16LittleEndian(outputStream, (ushort)tagList.Count);
		// A directory is a 2-byte count, 12 bytes per entry and a 4-byte next offset; with 10
		// entries the strip starts at 8 + 2 + 120 + 4 = 134.
		offset += 2 + (12 * tagList.Count) + 4;

		tagList[ListSearch.awqf<ImageFileDirectoryEntry, ExifTag>(tagList, ExifTag.StripOffsets)] = new(ExifTag.StripOffsets, offset);

		if (writeResolution)
		{
			// The rationals follow the strip at 8 bytes each, so a 1000-byte strip at 134 puts
			// XResolution at 1134 and YResolution at 1142.
			offset += length;

			tagList[ListSearch.awqf<ImageFileDirectoryEntry, ExifTag>(tagList, ExifTag.XResolution)] = new(ExifTag.XResolution, offset, TiffFieldType.Rational);

			offset += 8;

			tagList[ListSearch.awqf<ImageFileDirectoryEntry, ExifTag>(tagList, ExifTag.YResolution)] = new(ExifTag.YResolution, offset, TiffFieldType.Rational);
		}

		int tagIndex;
		for (tagIndex = 0; tagIndex < tagList.Count; tagIndex++)
			tagList[tagIndex].WriteEntry(outputStream);


		outputStream.WriteByte(0);
		outputStream.WriteByte(0);
		outputStream.WriteByte(0);
		outputStream.WriteByte(0);

		if (imageConvertBuffer != null)
		{
			outputStream.Write(imageConvertBuffer, 0, length);
			memoryPool.Return(imageConvertBuffer);
		}
		else
		{
			// Writes straight from the stream's buffer when one is exposed; otherwise copies
			// through a rented buffer that is returned in finally.
			if (StreamExtensions3.TryGetSegment(imageStream, out var segment))
			{
				outputStream.Write(segment.Array, segment.Offset, length);
			}
			else
			{
				imageConvertBuffer = memoryPool.Rent(length);

				try
				{
					StreamExtensions2.ReadBlock(imageStream, imageConvertBuffer, 0, length);
					outputStream.Write(imageConvertBuffer, 0, length);
				}
				finally
				{
					memoryPool.Return(imageConvertBuffer);
				}
			}
		}

		// Written last, in the same X-then-Y order as the offsets assigned above.
		if (writeResolution)
		{
			WriteRational(outputStream, dpiX);
			WriteRational(outputStream, dpiY);
		}
	}


	private static void WriteRational(System.IO.Stream stream, double value)
	{
		ToRational(value, out int numerator, out int denominator);

		StreamExtensions2.WriteInt32LittleEndian(stream, numerator);
		StreamExtensions2.WriteInt32LittleEndian(stream, denominator);
	}


	/// <summary>
	/// Scales value and denominator by 8 until either reaches 2^28, then rounds. For 300 the loop
	/// stops after 7 steps at 629145600/2097152. Values of 0 or below keep denominator 1.
	/// </summary>
	private static void ToRational(double value, out int numerator, out int denominator)
	{
		const int MaxDenominator = 1 << 28;

		denominator = 1;
		if (value > 0)
		{
			while (value < MaxDenominator && denominator < MaxDenominator)
			{
				value *= 8;
				denominator = denominator * 8;
			}
		}

		numerator = (int)(value + 0.5);
	}
}
