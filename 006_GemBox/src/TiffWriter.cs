/*
 * Writes a single-strip, 1-bit TIFF file around fax data that is already encoded. It builds the
 * tag list, patches offsets once the layout is known, and then writes the header, the tag
 * directory, the strip data and, if asked, two resolution rationals, in that order.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;

internal sealed class TiffWriter : ContentStream
{
	public TiffWriter(Stream str, int validBytes) : base(new DecoderOptions(str, ImageFormat2.Tiff, validBytes, false)) { }

	public void WriteTiff(bool twoDimensional, bool byteAligned, int widthPixels, int heightPixels, bool blackIsZero, int badFaxLines, Stream stream, bool writeResolution, double xResolution, double yResolution, ArrayPool<byte> sharedArrays)
	{
		int dataLength = System.Convert.ToInt32(stream.Length);
		var tags = new List<IfdEntry>();
		tags.Add(new IfdEntry(Tag.ImageWidth, widthPixels));
		tags.Add(new IfdEntry(Tag.ImageLength, heightPixels));
		tags.Add(new IfdEntry(Tag.BitsPerSample, 1, FieldType2.Short));
		int compression;
		// A value of 2 from awcp().amlv() gives TIFF compression 3, and 3 gives compression 4; any
		// other value throws NotSupportedException.
		switch (awcp().amlv())
		{
			case 2:
				compression = 3;
				break;
			case 3:
				compression = 4;
				break;
			default:
				throw new NotSupportedException();
		}
		tags.Add(new IfdEntry(Tag.Compression, compression, FieldType2.Short));
		// In TIFF, photometric 1 means black is zero and 0 means white is zero.
		tags.Add(new IfdEntry(Tag.PhotometricInterpretation, blackIsZero ? 1 : 0, FieldType2.Short));
		tags.Add(new IfdEntry(Tag.StripOffsets, 0));
		tags.Add(new IfdEntry(Tag.RowsPerStrip, heightPixels));
		tags.Add(new IfdEntry(Tag.StripByteCounts, dataLength));
		if (writeResolution)
		{
			tags.Add(new IfdEntry(Tag.XResolution, 0, FieldType2.Rational));
			tags.Add(new IfdEntry(Tag.YResolution, 0, FieldType2.Rational));
		}
		bool isGroup3 = awcp().amlv() == 2;
		if (isGroup3)
		{
			int options;
			// T4Options bit 0 marks two-dimensional coding and bit 2 marks byte-aligned lines, so
			// both together give 5; a value of zero is not written.
			if (twoDimensional)
				options = 1;
			else
				options = 0;

			if (byteAligned)
				options |= 4;

			if (options != 0)
				tags.Add(new IfdEntry(Tag.T4Options, options, FieldType2.Long));
		}

		byte[] rbuffer = null;
		// For compression 4 with byte alignment, the data is re-encoded into a rented buffer and
		// StripByteCounts is replaced with the new length.
		if (awcp().amlv() == 3 && byteAligned)
		{
			var settings = ExecutionSettings.Default();
			rbuffer = sharedArrays.Rent(dataLength);
			var encoder = new ayt(settings.GetPolicy(), DecoderSettings.Raw, widthPixels, 1, blackIsZero ? PhotometricMode.WhiteIsZero : PhotometricMode.BlackIsZero);
			dataLength = encoder.zvh(new ByteReader(settings, stream), dataLength, heightPixels, rbuffer);
			// Entries are found by binary search on Tag, so the list must stay sorted by Tag, and
			// any new entry must go in at its sorted position.
			tags[ListExtensions.BinarySearch<IfdEntry, Tag>(tags, Tag.StripByteCounts)] = new IfdEntry(Tag.StripByteCounts, dataLength);
		}

		if (isGroup3 && badFaxLines > 0)
			tags.Add(new IfdEntry(Tag.BadFaxLines, badFaxLines));

		Stream tiffStream = awcq();

		// Write header.
		tiffStream.WriteByte(73);
		tiffStream.WriteByte(73);
		BigEndianReader2.axji(tiffStream, 42);

		var fileOffset = 8;
		BigEndianReader2.axjm(tiffStream, fileOffset);

		// Write tags.
		BigEndianReader2.axji(tiffStream, (ushort)tags.Count);
		// The directory takes 2 bytes for the count, 12 per entry and 4 for the next-directory
		// offset. For example, 11 entries after the 8-byte header put the strip data at 8 + 2 +
		// 132 + 4 = 146.
		fileOffset += 2 + 12 * tags.Count + 4;

		tags[ListExtensions.BinarySearch<IfdEntry, Tag>(tags, Tag.StripOffsets)] = new IfdEntry(Tag.StripOffsets, fileOffset);

		if (writeResolution)
		{
			// The rationals follow the strip data, X first and Y eight bytes later, matching the
			// order in which they are written at the end.
			fileOffset += dataLength;
			tags[ListExtensions.BinarySearch<IfdEntry, Tag>(tags, Tag.XResolution)] = new IfdEntry(Tag.XResolution, fileOffset, FieldType2.Rational);
			fileOffset += 8;
			tags[ListExtensions.BinarySearch<IfdEntry, Tag>(tags, Tag.YResolution)] = new IfdEntry(Tag.YResolution, fileOffset, FieldType2.Rational);
		}

		for (int i = 0; i < tags.Count; i++)
			tags[i].WriteLittleEndian(tiffStream);

		// A zero next-directory offset ends the directory chain after this single directory.
		tiffStream.WriteByte(0);
		tiffStream.WriteByte(0);
		tiffStream.WriteByte(0);
		tiffStream.WriteByte(0);

		// Write image data.
		if (rbuffer != null)
		{
			tiffStream.Write(rbuffer, 0, dataLength);
			sharedArrays.Return(rbuffer);
		}
		else if (StreamExtensions3.TryGetBufferSegment(stream, out var arraySegment))
		{
			// When the stream exposes its underlying array, that array is written without an extra
			// copy.
			tiffStream.Write(arraySegment.Array, arraySegment.Offset, dataLength);
		}
		else
		{
			// Otherwise the data is copied through a rented array, which is returned even if the
			// read or the write fails.
			rbuffer = sharedArrays.Rent(dataLength);
			try
			{
				BigEndianReader2.axke(stream, rbuffer, 0, dataLength);
				tiffStream.Write(rbuffer, 0, dataLength);

			}
			finally { sharedArrays.Return(rbuffer); }
		}

		if (!writeResolution)
			return;

		WriteRational(tiffStream, xResolution);
		WriteRational(tiffStream, yResolution);
	}

	static void WriteRational(Stream str, double unit)
	{
		int a;
		int b;
		ToRational(unit, out a, out b);

		// Write dividend;
		BigEndianReader2.axjm(str, a);

		// Write divisor.
		BigEndianReader2.axjm(str, b);
	}

	// Converts the specified double value to dividend/divisor format.
	static void ToRational(double val, out int dividend, out int divisor)
	{
		divisor = 1;
		if (val > 0.0)
		{
			// Scales the value and the divisor by 8 until the value reaches 2^28 or the divisor
			// stops being below 2^28, which caps the divisor at 2^30. For example, 300 takes seven
			// steps and gives 629145600/2097152; a non-positive value gives (int)(val+0.5)/1.
			while (val < 268435456.0 && divisor < 268435456L)
			{
				val *= 8.0;
				divisor *= 8;
			}
		}

		dividend = (int)(val + 0.5);
	}
}
