/*
 * Reads a font stream's header and builds a read-only map from table tag to table entry. The first
 * 32-bit value picks the format: two signature values select WOFF or WOFF2, and any other value is
 * taken as the sfnt version of a plain OpenType font. Callers then look tables up by tag and ask
 * each entry for a reader over fileStream, the stream all lookups share. For WOFF2 the constructor
 * disposes the caller's stream and replaces it with an in-memory, Brotli-decompressed copy, so
 * table readers for that format read the decompressed data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;

internal sealed class Archive
{
	private readonly Stream fileStream;

	private readonly FontVersion fontVersion;

	private readonly FontFormat fontType;

	private readonly IReadOnlyDictionary<string, AssetBase> Tables;

	private readonly bool isCompressed;

	private readonly FontProgramType version;

	private readonly Dictionary<Type, ProtectedBase> objectCache = new Dictionary<Type, ProtectedBase>();

	#region Constructors

	/// <summary>
	/// The stream must be positioned at the start of the font header. For WOFF2 input this
	/// constructor disposes the passed stream, so the caller must not use it afterwards.
	/// </summary>
	internal Archive(Stream stream, FontVersion fontVersion)
	{
		this.fontVersion = fontVersion;
		var startPosition = stream.Position;
		fileStream = stream;
		Func<BinaryStreamReader, AssetBase> func;

		var reader = new BinaryStreamReader(stream, true);
		var version = reader.ReadUInt32();

		if (version == 2001684038) // "wOFF".
		{
			fontType = FontFormat.Woff;
			this.version = (FontProgramType)reader.ReadUInt32();
			var length = reader.ReadUInt32();
			var tableCount = reader.ReadUInt16();
			reader.ReadUInt16(); // Reserved.
			reader.ReadUInt32(); // TotalSfntSize.
			reader.ReadUInt16(); // MajorVersion.
			reader.ReadUInt16(); // MinorVersion.
			reader.ReadUInt32(); // MetaOffset.
			reader.ReadUInt32(); // MetaLength.
			reader.ReadUInt32(); // MetaOrigLength.
			reader.ReadUInt32(); // PrivOffset.
			reader.ReadUInt32(); // PrivLength.

			// Set for both WOFF formats and false only for plain sfnt, so IsWrapped tells whether
			// the tables came from a wrapper.
			isCompressed = true;
			func = WoffTableEntry.Read;

			// tableCount is a ushort, so the directory holds at most 65535 entries, and the
			// dictionary is sized for them up front.
			var tableDictionary = new Dictionary<string, AssetBase>(tableCount);
			for (var i = 0; i < tableCount; i++)
			{
				var fontTable = func(reader);
				// The indexer assigns rather than adds, so a repeated tag keeps the later entry
				// instead of throwing.
				tableDictionary[fontTable.Tag()] = fontTable;
			}

			Tables = new ReadOnlyDictionary<string, AssetBase>(tableDictionary);
		}
		else if (version == 2001684018) // "wOF2".
		{
			fontType = FontFormat.Woff2;
			this.version = (FontProgramType)reader.ReadUInt32();
			reader.ReadUInt32(); // Length.
			var tableCount = reader.ReadUInt16();
			reader.ReadUInt16(); // Reserved.
			reader.ReadUInt32(); // TotalSfntSize.
			var totalCompressedSize = reader.ReadUInt32();
			reader.ReadUInt16(); // MajorVersion.
			reader.ReadUInt16(); // MinorVersion.
			reader.ReadUInt32(); // MetaOffset.
			reader.ReadUInt32(); // MetaLength.
			reader.ReadUInt32(); // MetaOrigLength.
			reader.ReadUInt32(); // PrivOffset.
			reader.ReadUInt32(); // PrivLength.

			isCompressed = true;

			Tables = Woff2Parser.ReadTableDirectory(reader, tableCount);
			// The compressed block is read as exactly totalCompressedSize bytes, right after the
			// table directory.
			var compressedData = reader.ReadBytes((int)totalCompressedSize);
			var uncompressedStream = new MemoryStream();
			using var compressedDataStream = new MemoryStream(compressedData);
			using var brotliStream = new BrotliStream(compressedDataStream, CompressionMode.Decompress);
			brotliStream.CopyTo(uncompressedStream);
			// Rewound so that table readers built later start from the first decompressed byte.
			uncompressedStream.Position = 0;

			// fileStream is readonly, so this swap can only happen here in the constructor; from
			// here on every table lookup reads the decompressed copy.
			fileStream.Dispose();
			fileStream = uncompressedStream;
		}
		else
		{
			fontType = FontFormat.Otf;
			this.version = (FontProgramType)version;
			// After the version, the sfnt offset table holds the table count and three
			// search-helper fields, which are skipped because the tag dictionary replaces a binary
			// search.
			var tableCount = reader.ReadUInt16();
			reader.ReadUInt16(); // SearchRange.
			reader.ReadUInt16(); // EntrySelector.
			reader.ReadUInt16(); // RangeShift.

			isCompressed = false;
			func = AssetBase.Read;

			var tableDictionary = new Dictionary<string, AssetBase>(tableCount);
			for (var i = 0; i < tableCount; i++)
			{
				var fontTable = func(reader);
				tableDictionary[fontTable.Tag()] = fontTable;
			}

			Tables = new ReadOnlyDictionary<string, AssetBase>(tableDictionary);
		}
	}

	public Archive(Stream stream)
		: this(stream, FontVersion.GetDefault()) { }

	#endregion

	public FontFormat GetFormat() => fontType;

	public IReadOnlyDictionary<string, AssetBase> GetTables() => Tables;

	public bool IsWrapped() => isCompressed;

	public FontProgramType GetSfntVersion() => version;

	/// <summary>
	/// Returns null for an unknown tag instead of throwing.
	/// </summary>
	public AssetBase? FindTable(string tag) =>
		GetTables().TryGetValue(tag, out var fontTable) ? fontTable : null;

	/// <summary>
	/// Throws ParseFailure, with the tag appended to the message, both when the tag is absent and
	/// when its entry yields no reader.
	/// </summary>
	public BinaryStreamReader GetTable(string tag)
	{
		if (!TryGetTable(tag, out var reader))
			throw new ParseFailure(StringTable.Get(-1060723673) + tag, tag);

		return reader;
	}

	public bool TryGetTable(string tag, [NotNullWhen(true)] out BinaryStreamReader? reader) =>
		TryGetTable(tag, out reader, out _);

	/// <summary>
	/// Returns false when the tag is absent, with both outputs null, and also when the entry gives
	/// no reader for fileStream; in that second case fontTable is still set to the entry.
	/// </summary>
	public bool TryGetTable(
		string tag, [NotNullWhen(true)] out BinaryStreamReader? reader,
		[NotNullWhen(true)] out AssetBase? fontTable
	)
	{
		fontTable = FindTable(tag);
		if (fontTable == null)
		{
			reader = null;
			return false;
		}

		reader = fontTable.GetTableReader(fileStream);
		return reader != null;
	}

}
