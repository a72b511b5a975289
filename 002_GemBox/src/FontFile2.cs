/*
 * Reads the header and table directory of a font file from a stream, then opens single tables by
 * tag. The first 32-bit value picks one of three layouts: WOFF, WOFF2, or a plain sfnt font whose
 * version value becomes the flavor. WOFF and plain directories are read entry by entry into a
 * read-only dictionary keyed by table name. WOFF2 reads its directory through FontTableReader and
 * then inflates its Brotli data into a memory stream that replaces the input. OpenTable and
 * TryOpenTable read a found entry from whichever stream is held at that point.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;

// http://www.microsoft.com/typography/otspec/otff.htm#ScalerTypeNotes
// https://www.w3.org/TR/WOFF/
// https://www.w3.org/TR/WOFF2/

/// <summary>
/// Represents a file containing an OpenType font.
/// </summary>
/// <seealso cref="ObjectEntry"/>
/// <seealso href="http://www.microsoft.com/typography/otspec/">OpenType Specification</seealso>
internal sealed class FontFile2
{
	/// <summary>
	/// For WOFF2 this becomes the decompressed memory stream, and the caller's stream is disposed.
	/// </summary>
	readonly Stream _stream;
	readonly ReaderOptions _data;
	readonly FontFormat2 _version;
	readonly IReadOnlyDictionary<string, ObjectEntry> _tables;
	readonly bool _isCompressed;
	readonly FontFileSignature _flavor;
	readonly Dictionary<Type, ReservedBase> _cache = new Dictionary<Type, ReservedBase>();

	internal FontFile2(Stream stream, ReaderOptions data)
	{
		_data = data;

		// Plain fonts read entries with ObjectEntry.ReadFrom; the WOFF branch replaces it with
		// OffsetFontTable.FromReader.
		Func<ByteReader, ObjectEntry> readFunc = ObjectEntry.ReadFrom;
		var startPosition = stream.Position;
		_stream = stream;

		var reader = new ByteReader(stream, true);
		uint sfntVersion = reader.laz();
		ushort numTables;

		if (sfntVersion == 0x774F4646) // 'wOFF'
		{
			_version = FontFormat2.Woff;

			_flavor = (FontFileSignature)reader.laz();

			reader.laz(); // length
			numTables = reader.lar();
			reader.lar(); // reserved

			reader.laz(); // totalSfntSize
			reader.lar(); // majorVersion
			reader.lar(); // minorVersion
			reader.laz(); // metaOffset
			reader.laz(); // metaLength
			reader.laz(); // metaOrigLength
			reader.laz(); // privateOffset
			reader.laz(); // privateLength

			_isCompressed = true;
			readFunc = OffsetFontTable.FromReader;
		}
		// https://www.w3.org/TR/WOFF2/
		else if (sfntVersion == 0x774F4632) // 'wOF2'
		{
			_version = FontFormat2.Woff2;

			_flavor = (FontFileSignature)reader.laz();

			reader.laz(); // length
			numTables = reader.lar();
			reader.lar(); // reserved
			uint totalSfntSize = reader.laz();
			uint totalCompressedSize = reader.laz();
			reader.lar(); // majorVersion
			reader.lar(); // minorVersion
			reader.laz(); // metaOffset
			reader.laz(); // metaLength
			reader.laz(); // metaOrigLength
			reader.laz(); // privateOffset
			reader.laz(); // privateLength

			_isCompressed = true;
			_tables = FontTableReader.ReadDictionary(reader, numTables);

			// The size must fit in an int for lbb and, on a seekable stream, must not exceed the
			// bytes from startPosition to the end.
			if (totalCompressedSize > int.MaxValue || (stream.CanSeek && totalCompressedSize > stream.Length - startPosition))
				throw new InvalidDataException();

			var compressedSfntBytes = reader.lbb((int)totalCompressedSize);

			var memoryStream = new MemoryStream();
			using (var compressedSfnt = new MemoryStream(compressedSfntBytes))
			using (var brotliStream = new System.IO.Compression.BrotliStream(compressedSfnt, System.IO.Compression.CompressionMode.Decompress))
			{
				var buffer = new byte[81920];
				long decompressedLength = 0;
				int read;
				while ((read = brotliStream.Read(buffer, 0, buffer.Length)) > 0)
				{
					decompressedLength += read;
					// Output is capped at the declared totalSfntSize. With 100000 declared, the
					// second 81920-byte chunk brings the total to 163840 and throws before it is
					// written.
					if (decompressedLength > totalSfntSize)
						throw new InvalidDataException();

					memoryStream.Write(buffer, 0, read);
				}
				// Rewinds so that table offsets are read from the start of the decompressed data.
				memoryStream.Position = 0;

				_stream.Dispose();
				_stream = memoryStream;

				// Returning here skips the directory loop below, because _tables was already
				// filled from the WOFF2 directory.
				return;
			}
		}
		else
		{
			_version = FontFormat2.Otf;

			_flavor = (FontFileSignature)sfntVersion;

			numTables = reader.lar();
			reader.lar(); // searchRange
			reader.lar(); // entrySelector
			reader.lar(); // rangeShift

			_isCompressed = false;
		}

		var tables = new Dictionary<string, ObjectEntry>(numTables);

		for (int i = 0; i < numTables; i++)
		{
			var table = readFunc(reader);
			// A repeated table name overwrites the earlier entry.
			tables[table.GetName()] = table;
		}
		_tables = new ReadOnlyDictionary<string, ObjectEntry>(tables);
	}

	public FontFile2(Stream stream) : this(stream, ReaderOptions.kvu()) { }

	public FontFormat2 GetFormat() => _version;

	public IReadOnlyDictionary<string, ObjectEntry> GetTables() => _tables;

	public bool IsCompressed() => _isCompressed;

	public FontFileSignature GetFlavor() => _flavor;

	/// <summary>
	/// Returns null when the tag is absent.
	/// </summary>
	public ObjectEntry FindTable(string tag)
	{
		if (!GetTables().TryGetValue(tag, out var entry))
			return null;

		return entry;
	}

	public ByteReader OpenTable(string tag)
	{
		if (!TryOpenTable(tag, out var reader))
			throw new LabeledText(ResourceStrings.ResolveString(1898440146) + tag, tag);

		return reader;
	}

	public bool TryOpenTable(string tag, [NotNullWhen(true)] out ByteReader reader)
	{
		return TryOpenTable(tag, out reader, out _);
	}

	public bool TryOpenTable(string tag, [NotNullWhen(true)] out ByteReader reader, [NotNullWhen(true)] out ObjectEntry entry)
	{
		entry = FindTable(tag);

		if (entry == null)
		{
			reader = null;
			return false;
		}

		// OpenAt may return null even for a present entry; the result is then false while entry
		// stays set.
		reader = entry.OpenAt(_stream);
		return reader != null;
	}
}
