/*
 * Holds an EMF metafile as a header record, an ordered list of body records and a final
 * end-of-file record, and moves it between streams and this object model. ReadFrom reads the
 * header, jumps to the offset the header reports, and then reads records until the end-of-file
 * record appears. One handle table is shared by all of these record reads. Write emits the header,
 * the body records and the end record in that order. UpdateHeader recomputes the header totals
 * from the current records, and Write does not do this by itself.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Represents an EMF file.
/// </summary>
internal sealed partial class EmfFile
{
	private List<EmfRecord> records;

	private EmfFile(
		EnhancedMetafileHeader header,
		List<EmfRecord> records,
		EmfEofRecord endOfFileRecord)
	{
		this.SetHeader(header);
		this.SetRecords(records);

		// The end record has no setter, so it stays fixed once the file is constructed.
		this.mvk = endOfFileRecord;
	}

	/// <summary>
	/// Gets the header of this EMF file.
	/// </summary>
	public EnhancedMetafileHeader GetHeader()
	{
		return mvi;
	}

	public void SetHeader(EnhancedMetafileHeader value)
	{
		this.mvi = value;
	}

	/// <summary>
	/// Gets the list containing all records contained in this EMF file, other than the header and the end-of-file record.
	/// </summary>
	public List<EmfRecord> GetRecords()
	{
		return records;
	}

	public void SetRecords(List<EmfRecord> value)
	{
		this.records = value;
	}

	/// <summary>
	/// Gets the end-of-file record of this EMF file.
	/// </summary>
	public EmfEofRecord GetEndRecord()
	{
		return mvk;
	}

	/// <summary>
	/// Creates an EMF file from the specified information.
	/// Function should be called internally because it does not check input values.
	/// </summary>
	/// <param name="header">The header record for EMF file.</param>
	/// <param name="records">The list containing all records contained in this EMF file, other than the header and the end-of-file record. If null then the list will be created empty.</param>
	/// <param name="endOfFileRecord">The end-of-file record for EMF file. If null then the default will be used.</param>
	/// <returns>Created EMF file.</returns>
	public static EmfFile Create(EnhancedMetafileHeader header, List<EmfRecord> records, EmfEofRecord endOfFileRecord)
	{
		// A null list becomes an empty one and a null end record becomes the default, so Write
		// never meets null there; the header is passed on without a check.
		return new EmfFile(
			header,
			records ?? new List<EmfRecord>(),
			endOfFileRecord ?? EmfEofRecord.CreateDefault()
		);
	}

	/// <summary>
	/// Loads an EMF file from the specified path.
	/// </summary>
	/// <param name="path">A relative or absolute path to the file to open.</param>
	/// <returns>Loaded EMF file.</returns>
	public static EmfFile OpenFile(string path)
	{
		// The file stream is disposed whether reading succeeds or throws.
		using (var stream = File.OpenRead(path))
			return ReadFrom(stream);
	}

	/// <summary>
	/// Loads an EMF file from the specified stream.
	/// </summary>
	/// <param name="stream">A stream containing the EMF file to load.</param>
	/// <returns>Loaded EMF file.</returns>
	public static EmfFile ReadFrom(Stream stream)
	{
		// This table is passed to every roi call, so the header read and all later record reads
		// see the same handle entries.
		var handleTable = new Dictionary<uint, PooledRecord>();

		// A first record that is not a header, or a null result, raises ProcessingException.
		var header = EmfRecord.roi(stream, handleTable) as EnhancedMetafileHeader;

		if (header == null)
			throw new ProcessingException(ResourceStrings.GetString(-1865244280));

		// Seeking by rof() minus the current position leaves the stream at absolute offset rof();
		// e.g. rof() 108 at position 88 moves forward 20 bytes.
		stream.Seek(header.rof() - stream.Position, SeekOrigin.Current);

		// Pre-sizes the list to the smaller of GetByteSize() minus 2 and the remaining bytes
		// divided by 8, with a floor of 0. UpdateHeader stores record count plus 2 in that field.
		// For example, GetByteSize 50 with 240 bytes left gives min(48, 30) = 30.
		var capacity = Math.Max(0L, Math.Min((long)header.GetByteSize() - 2, (stream.Length - stream.Position) / 8));
		var records = new List<EmfRecord>((int)capacity);

		while (stream.Position < stream.Length)
		{
			var record = EmfRecord.roi(stream, handleTable);

			var eofRecord = record as EmfEofRecord;
			// Reading stops at the first end-of-file record, and any bytes after it are left
			// unread.
			if (eofRecord != null)
				return new EmfFile(header, records, eofRecord);

			records.Add(record);
		}

		// Reaching the end of the stream without an end-of-file record raises ProcessingException.
		throw new ProcessingException(ResourceStrings.GetString(-1865244207));
	}

	/// <inheritdoc cref="TryRead(Stream, out SizeD, out double)"/>
	public static bool TryRead(Stream stream, out SizeD size)
	{
		return TryRead(stream, out size, out _);
	}

	/// <summary>
	/// Tries to load an EMF file from the specified stream and to get information from its header.
	/// </summary>
	/// <param name="stream">A stream containing the EMF file to load.</param>
	/// <param name="size">Size information from the EMF file header, or the default value if file can't be loaded.</param>
	/// <param name="scaleX">Resolution from the EMF file header, or <see cref="double.NaN"/> if file can't be loaded.</param>
	/// <returns><see langword="true"/> if file is loaded without exceptions thrown, otherwise <see langword="false"/>.</returns>
	public static bool TryRead(Stream stream, out SizeD size, out double scaleX)
	{
		try
		{
			// Any exception while reading or taking header values gives false, a default size and
			// a NaN scale.
			var header = ReadFrom(stream).GetHeader();

			size = header.GetBoundsInches().baig();
			scaleX = header.GetMaxDpi();

			return true;
		}
		catch
		{
			size = default(SizeD);
			scaleX = double.NaN;

			return false;
		}
	}

	/// <summary>
	/// Saves this file to the specified output stream.
	/// </summary>
	/// <param name="stream">A stream to which to save the EMF file.</param>
	public void Write(Stream stream)
	{
		// The header is written first and the end record last, matching the order ReadFrom
		// expects.
		this.GetHeader().roh(stream);

		foreach (var record in this.GetRecords())
			record.roh(stream);

		this.GetEndRecord().roh(stream);
	}

	/// <summary>
	/// Updates the required header fields of this EMF file using the required logic.
	/// </summary>
	public void UpdateHeader()
	{
		// Starts from 88, then adds rof() of each body record and of the end record.
		var size = 88u;

		var numObjects = 0;

		foreach (var record in this.GetRecords())
		{
			size += record.rof();

			var type = record.roe();

			// Only these four record types add to the object count.
			if (type == EmfRecordType.EMR_CREATEPEN ||
				type == EmfRecordType.EMR_CREATEBRUSHINDIRECT ||
				type == EmfRecordType.EMR_EXTCREATEFONTINDIRECTW ||
				type == EmfRecordType.EMR_EXTCREATEPEN)
				numObjects++;
		}

		size += this.GetEndRecord().rof();

		// The byte total goes into SetVersion. The object count goes into SetColorCount as a
		// ushort, so counts above 65535 wrap.
		this.GetHeader().SetVersion(size);
		this.GetHeader().SetColorCount((ushort)numObjects);
		// Stores the body record count plus 2, which ReadFrom later subtracts when pre-sizing its
		// list.
		this.GetHeader().SetByteSize((uint)(this.GetRecords().Count + 2));
	}
}
