/*
 * Opens a compound file from a stream or a path and answers lookups of its directory entries and
 * stream contents. Both constructors build the same chain in order: the data reader, the volume
 * header, the FAT, the directory, then the mini-stream reader. The mini-stream reader needs the
 * mini-stream start and size taken from the directory. If any step throws, a reader already opened
 * is closed before the exception is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

#pragma warning disable MA0048

internal sealed class CompoundFileReader : IResourceCatalog, IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private DataReader _Reader;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private Volume _Volume;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private CompoundFileFatReader _Fat;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private MiniStreamReader _MiniFat;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private DirectoryReader _Directory;

	public CompoundFileReader(System.IO.Stream inputStream)
	{
		try
		{
			this._Reader = new DataReader(inputStream);
			this._Volume = new Volume(this._Reader);
			this._Fat = new CompoundFileFatReader(this._Volume, this._Reader);
			this._Directory = new DirectoryReader(this._Fat, this._Volume, this._Reader);
			this._MiniFat = new MiniStreamReader(this._Fat, this._Volume, this._Reader, this._Directory.GetMiniStreamStart(), this._Directory.GetMiniStreamSize());
		}
		catch
		{
			this.Reset();
			throw;
		}
	}

	public CompoundFileReader(string inputFile)
	{
		try
		{
			this._Reader = new DataReader(inputFile);
			this._Volume = new Volume(this._Reader);
			this._Fat = new CompoundFileFatReader(this._Volume, this._Reader);
			this._Directory = new DirectoryReader(this._Fat, this._Volume, this._Reader);
			this._MiniFat = new MiniStreamReader(this._Fat, this._Volume, this._Reader, this._Directory.GetMiniStreamStart(), this._Directory.GetMiniStreamSize());
		}
		catch
		{
			this.Reset();
			throw;
		}
	}

	public ICollection<string> GetNames() => this._Directory.GetEntryNames();

	public ICollection<string> GetStorageNames() => this._Directory.GetStorageNames();

	public ICollection<HeaderReader> GetImages() => this._Directory.GetStreamEntries();

	public ICollection<HeaderReader> GetForms() => this._Directory.GetStorageEntries();

	public HeaderReader GetRoot() => this._Directory.GetEntry(0u);

	/// <summary>
	/// Returns null for an unknown name, unlike GetEntry, which throws EntryNotFoundException; a
	/// found entry must be a stream.
	/// </summary>
	public OleStream GetItem(string name)
	{
		HeaderReader entry = this._Directory.GetEntry(name);
		if (entry == null)
			return null;

		if (entry.GetEntryType() != ColorModel2.STGTY_STREAM)
			throw new InvalidStreamTypeException();

		// The size is unsigned but OleStream takes a long, so sizes above long.MaxValue are
		// rejected before the cast.
		if (entry.GetSize() > 9223372036854775807ul)
			throw new StreamTooLargeException(entry.GetSize().ToString());

		// Streams smaller than the cutoff are stored in the mini stream.
		if (entry.GetSize() < this._Volume.GetMiniStreamCutoff())
			return new OleStream(this._MiniFat, entry.GetStartSector(), (long)entry.GetSize(), name);

		// Streams at or above the cutoff are read through the FAT instead.
		return new OleStream(this._Fat, entry.GetStartSector(), (long)entry.GetSize(), name);
	}

	public HeaderReader GetEntry(string name) => this._Directory.GetEntry(name) ?? throw new EntryNotFoundException(name);

	/// <summary>
	/// Only closes the data reader; Dispose does exactly this.
	/// </summary>
	public void Reset()
	{
		this._Reader?.Close();
	}

	public void Dispose()
	{
		this.Reset();
	}
}
