/*
 * Checks a three-value signature through ByteReader, then a header record, then walks the
 * remaining records until a closing condition. It collects start positions and derived lengths for
 * records with one flags code into two parallel lists. Parse must run and succeed before
 * ToLongArray, GetFirstPosition or GetFirstCount, which read those lists. A signature mismatch
 * either throws or sets IsValid false and returns with the lists still null. A read that hits
 * EndOfStreamException becomes an InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class RecordReader
{
	ByteReader reader;
	List<int> positions;
	List<int> lengths;
	public bool IsValid;

	public RecordReader(ByteReader a)
	{
		reader = a;
	}

	public long[] ToLongArray()
	{
		var count = positions.Count;
		var result = new long[count];

		for (var i = 0; i < count; i++)
			result[i] = positions[i];

		return result;
	}

	public int GetFirstPosition() => positions[0];

	public int GetFirstCount() => lengths[0];

	public void Parse()
	{
		long length = 0;
		var closed = false;
		var first = false;

		try
		{
			// All three successive values must match. The || stops at the first mismatch, so later
			// values are not read in that case.
			if (reader.__ne1fa7213af452327bbd0b2b6() != 12 ||
				reader.__ne1fa7213af452327bbd0b2b6() != 1783636000 ||
				reader.__ne1fa7213af452327bbd0b2b6() != 218793738)
			{
				reader.__na20ec9a4afe89a2037fefe2e(0);

				// After resetting with 0, a single value equal to -177 is the only non-throwing
				// way out of a failed signature.
				if (reader.__n86ba8553d7cb68db93bc828c() != -177)
					throw new InvalidOperationException("Not a JBIG2 file.");;

				IsValid = false;
				reader.__na20ec9a4afe89a2037fefe2e(0);
				
				return;
			}

			IsValid = true;

			if (!ReadHeader())
				throw new InvalidOperationException("Jbig2 file header without a preceding end of file seg?");;

			while (!closed)
			{
				Int32 segmentNumber = reader.__nd49b3cd7cd51ba6be067227d();
				Int32 majorType = reader.__ne1fa7213af452327bbd0b2b6();

				// When the record's two values sum to the __n68f1c40adbc4c8e01f40cc1e result, this
				// is the last record, but it is still dispatched below.
				if (segmentNumber + majorType == reader.__n68f1c40adbc4c8e01f40cc1e())
					closed = true;

				Int32 flags = reader.__ne1fa7213af452327bbd0b2b6();

				// A size of 0 means the box runs to that end, so its size is derived from the
				// box start.
				if (majorType == 0)
				{
					closed = true;
					majorType = reader.__n68f1c40adbc4c8e01f40cc1e() - segmentNumber;
				}
				else if (majorType == 1)
				{
					length = reader.__n70b18fcc06624513d09bbf5b();
					throw new IOException("JBIG2 segment file headers not yet supported.");
				}
				else if (majorType < 8)
				{
					// Any value 2 through 7, or any negative value, is rejected here. Values 0 and
					// 1 are handled above.
					throw new InvalidOperationException("Jbig2 box length is smaller than its header.");
				}
				else
				{
					length = 0;
				}

				switch (flags)
				{
					case 1785737827:
						
						// One flags code must follow the record handled by ReadStart, which sets
						// first. A second ReadStart record throws.
						if (!first)
							throw new InvalidOperationException("Image header after the page info header.");;

						RecordValue(segmentNumber, majorType, length);
						break;

					case 1785737832:
						
						if (first)
							throw new InvalidOperationException("Page info header is not on first page?");;

						ReadStart(segmentNumber, majorType, length);
						first = true;
						break;

					case 1685074537:
						SkipRecordA(majorType);
						break;

					case 2020437024:
						SkipRecordB(majorType);
						break;

					case 1970628964:
						SkipRecordC(majorType);
						break;

					case 1969843814:
						SkipRecordD(majorType);
						break;

					case 1920099697:
						SkipRecordE(majorType);
						break;

					default:
						var iv = Diagnostics2.fit();
						// Unknown flags codes are reported through Diagnostics2 with the code in
						// hex and are then passed over rather than treated as errors.
						iv.__ne196d1dfff048dbf9a75b959(2, "Unsupported JBIG2 record owner (segment type) 0x" + Convert.ToString(flags, 16));

						break;
				}

				// The sum of the record's first two values is what gets passed on before the next
				// record is read.
				if (!closed)
					reader.__na20ec9a4afe89a2037fefe2e(segmentNumber + majorType);
			}
		}

		catch (EndOfStreamException)
		{
			throw new InvalidOperationException("Jbig2 file ends before the end of file record.");;
		}

		// Parse also fails when it reached the end without recording any position.
		if (positions == null || positions.Count == 0)
			throw new InvalidOperationException("No images in Jbig2 file.");;
	}

	public bool ReadHeader()
	{
		Int32 length;
		bool found = false;
		reader.__nd49b3cd7cd51ba6be067227d();
		// Zero and one are rejected. Any other value also sets how many codes are scanned below:
		// (length - 16) / 4, so 24 means two codes.
		length = reader.__ne1fa7213af452327bbd0b2b6();

		if (length == 0)
			throw new InvalidOperationException("JBIG2: Non progressive file with no page information segment: not supported.");;

		Int32 majorType = reader.__ne1fa7213af452327bbd0b2b6();

		if (majorType != 1718909296)
			return false;

		if (length == 1)
		{
			reader.__n70b18fcc06624513d09bbf5b();
			throw new IOException("JBIG2 segment file headers not yet supported.");
		}

		reader.__ne1fa7213af452327bbd0b2b6();
		reader.__ne1fa7213af452327bbd0b2b6();

		// The loop reads every code even after a match, so the same number of values is consumed
		// either way.
		for (int i = (length - 16) / 4; i > 0; i--)
		{
			int code = reader.__ne1fa7213af452327bbd0b2b6();

			if (code == 1785737760)
			{
				found = true;
			}
		}

		if (!found)
			return false;

		return true;
	}

	public bool ReadStart(long position, Int32 length, long headerLength)
	{
		// Only a zero length is rejected; every other input returns true without reading.
		if (length == 0)
			throw new InvalidOperationException("Unable to determine length of Jbig2: not supported.");

		return true;
	}

	public bool RecordValue(long position, Int32 length, long headerLength)
	{
		var pos = reader.__nd49b3cd7cd51ba6be067227d();

		if (positions == null)
			positions = new List<int>(10);

		positions.Add(pos);

		if (lengths == null)
			lengths = new List<int>(10);

		// The length counts from the value read here to the sum of the record's two values. For
		// example, position 100, length 40 and pos 108 give 32.
		lengths.Add((int)(position + length - pos));

		return true;
	}

	public void SkipRecordA(Int32 length) { }

	public void SkipRecordB(Int32 length) { }

	public void SkipRecordC(Int32 length) { }

	public void SkipRecordD(Int32 length) { }

	public void SkipRecordE(Int32 length) { }
}
