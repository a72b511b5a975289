/*
 * Manages the faces of a font collection. Built from a FontFile3, it makes a fixed array sized
 * from the owner's header, and fills each slot on first indexer access by reading that face's
 * 12-byte header and its 16-byte table records from the owner's stream. The parameterless
 * constructor uses a growable list that AddEntry fills instead. WriteTo writes the table data
 * first, past the collection header and every face directory, then writes the header and
 * directories at the start of the stream. The ICollection members route to AddEntry, RemoveEntry
 * and the indexer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;



internal sealed class EntryCollection : FontCollection, System.Collections.Generic.ICollection<TableCollection>, System.Collections.Generic.IEnumerable<TableCollection>, System.Collections.IEnumerable
{
	#region Fields

	/// <summary>
	/// When built from a file this is an array, and an array's IList Add and Remove throw
	/// NotSupportedException, so AddEntry and RemoveEntry work only on the list made by the
	/// parameterless constructor.
	/// </summary>
	readonly IList<TableCollection> entries;

	/// <summary>
	/// Null when the parameterless constructor is used; IsReadOnly is true only when this is set.
	/// </summary>
	readonly FontFile3 ttfFile;

	#endregion

	#region Constructors

	internal EntryCollection(FontFile3 ttfFile) {
		// Every slot starts null and is parsed on demand by the indexer.
		this.entries = new TableCollection[(int)ttfFile.jqw.aomu];
		this.ttfFile = ttfFile;
	}

	public EntryCollection() {
		this.entries = new List<TableCollection>();
	}

	#endregion

	#region Methods

	public override void ReleaseEntries() {
		// The null-conditional call skips faces that were never loaded.
		for (int r = 0; r < entries.Count; r++)
			entries[r]?.ReleaseTypeface();
	}

	public FontFile3 GetOwner() => this.ttfFile;



	protected override FontBase GetOwnerFont()
	{
		return this.GetOwner();
	}

	public override FontFormat GetFormatKind()
	{
		return FontFormat.TrueTypeOpenCollection;
	}

	public override int GetEntryCount()
	{
		return this.entries.Count;
	}

	public TableCollection this[int entryIndex]
	{
		get
		{
			BufferWriter memoryBuffer;

			// Double-checked locking: a first read without the lock, then a second read under it,
			// so two threads cannot both parse and store the same face.
			var entry = this.entries[entryIndex];

			if (entry == null)
			{
				lock (this.entries)
				{
					entry = this.entries[entryIndex];

					if (entry == null)
					{
						memoryBuffer = BufferWriter.pvc();

						try
						{
							memoryBuffer.pvi();

							uint scaler;
							ushort numTables;
							var ot = new BinaryCursor(memoryBuffer);

							// Each load opens a new stream from the owner, which the finally block
							// disposes.
							System.IO.Stream ttfFileAsStream = this.GetOwner().__nbbe186ded13f264fa86d927b();
							try
							{
								memoryBuffer.pvg(12);
								// Seeks to this face's start, taken from the owner's per-face
								// offset array.
								ttfFileAsStream.Position = (long)this.GetOwner().jqw.aomv[entryIndex];

								// A short read means the file is truncated, so it is rejected with
								// FormatException.
								if (memoryBuffer.pvv(ttfFileAsStream, 12) < 12)
									throw new System.FormatException();

								memoryBuffer.pve(0);

								scaler = ot.ReadUInt32();
								numTables = ot.ReadUInt16();
								memoryBuffer.pve(memoryBuffer.pvf());
								// Each table record takes 16 bytes, so 10 tables need 160 bytes
								// and the buffer grows from 12 to 172.
								int tableRecordsLength = numTables << 4;

								memoryBuffer.pvg(memoryBuffer.pvf() + tableRecordsLength);

								if (memoryBuffer.pvv(ttfFileAsStream, tableRecordsLength) < tableRecordsLength)
									throw new System.FormatException();
							}
							finally
							{
								if (ttfFileAsStream != null) { ((IDisposable)ttfFileAsStream).Dispose(); }
							}

							// Position 6 lies just past the 4-byte scaler and 2-byte table count
							// already read.
							memoryBuffer.pve(6);
							entry = new TableCollection(PaletteMap.Create(this.GetOwner(), scaler, numTables, ot));
						}
						finally
						{
							if (memoryBuffer != null) { ((IDisposable)memoryBuffer).Dispose(); }
						}

						// The owner is set before the entry is stored in the slot, so other
						// threads see only fully set up entries.
						entry.AssignOwner(this);
						this.entries[entryIndex] = entry;
					}
				}
			}

			return entry;
		}
	}

	public void AddEntry(TableCollection ttfFileEntry)
	{
		ttfFileEntry.AssignOwner(this);
		this.entries.Add(ttfFileEntry);
	}

	public bool RemoveEntry(TableCollection ttfFileEntry)
	{
		if (this.entries.Remove(ttfFileEntry))
		{
			ttfFileEntry.AssignOwner(null);
			return true;
		}

		return false;
	}

	public override void WriteTo(System.IO.Stream sink)
	{
		BufferWriter ontomemoryBuffer;

		// The collection header takes 12 bytes plus 4 per face, so 3 faces give 24. Each face
		// directory then adds 12 + 16 × tables; with 10, 12 and 8 tables the table data starts at
		// 24 + 172 + 204 + 140 = 540.
		int collectionDataOffset = 12 + (this.GetEntryCount() << 2);
		int collectionFormatDataOffset = collectionDataOffset;

		for (int r = 0, count = this.GetEntryCount(); r < count; r++)
			collectionFormatDataOffset += 12 + (this[r].GetTableCount() << 4);

		var tableProcessingStates = new TableData[this.GetEntryCount()][];
		// One dictionary keyed by FontTable is passed to every face, so a table that an earlier
		// face already handled can be found by a later one.
		var sharedTables = new Dictionary<FontTable, TableData>();

		// Table data is written first, starting after the space kept for the header and
		// directories.
		sink.Position = collectionFormatDataOffset;

		for (int r = 0, count = this.GetEntryCount(); r < count; r++)
			tableProcessingStates[r] = this[r].ReadTableRecords(sink, sharedTables);

		ontomemoryBuffer = BufferWriter.pvc();
		try
		{
			ontomemoryBuffer.pvg(collectionFormatDataOffset);
			// The buffer covers the header and all directories; writing starts at the first
			// directory, and the header is filled in afterwards.
			ontomemoryBuffer.pve(collectionDataOffset);

			var binaryWriter = new ValueAccessor(ontomemoryBuffer);

			uint[] nextTableOffsetsForTtfEntries = new uint[this.GetEntryCount()];

			for (int i = 0; i < nextTableOffsetsForTtfEntries.Length; i++)
			{
				// Records where each face's directory begins, for the header's offset list.
				nextTableOffsetsForTtfEntries[i] = binaryWriter.GetOffset();
				this[i].WriteTableRecords(tableProcessingStates[i], binaryWriter);
			}

			ontomemoryBuffer.pve(0);
			// The header is written at position 0 from the collected directory offsets.
			new Checksum(nextTableOffsetsForTtfEntries, 0u, 0u, 0u).aona(binaryWriter);

			ontomemoryBuffer.pve(0);
			// Header and directories are copied to the start of the sink, in front of the table
			// data already written.
			sink.Position = 0;
			ontomemoryBuffer.pvu(sink, ontomemoryBuffer.pvf());
		}
		finally
		{
			if (ontomemoryBuffer != null) { ((IDisposable)ontomemoryBuffer).Dispose(); }
		}
	}

	protected override FontFaceBase GetItemAt(int format)
	{
		return this[format];
	}

	#endregion

	#region Explicit Methods

	bool System.Collections.Generic.ICollection<TableCollection>.IsReadOnly
	{
		get
		{
			// Read-only whenever the collection is backed by a file.
			return this.GetOwner() != null;
		}
	}

	int System.Collections.Generic.ICollection<TableCollection>.Count
	{
		get
		{
			return this.GetEntryCount();
		}
	}

	void System.Collections.Generic.ICollection<TableCollection>.Add(TableCollection item)
	{
		this.AddEntry(item);
	}

	bool System.Collections.Generic.ICollection<TableCollection>.Remove(TableCollection item)
	{
		return this.RemoveEntry(item);
	}

	void System.Collections.Generic.ICollection<TableCollection>.Clear()
	{
		// Removes from the end so each step clears the last entry's owner.
		while (this.GetEntryCount() > 0)
			this.RemoveEntry(this.entries[this.entries.Count - 1]);
	}

	bool System.Collections.Generic.ICollection<TableCollection>.Contains(TableCollection item)
	{
		// Checks ownership instead of searching the list; a null item gives false.
		return (object)item?.GetOwner() == (object)this;
	}

	void System.Collections.Generic.ICollection<TableCollection>.CopyTo(TableCollection[] array, int arrayIndex)
	{
		// Enumerating goes through the indexer and so loads every face.
		foreach (var item in (IEnumerable<TableCollection>)this)
			array[arrayIndex++] = item;
	}

	IEnumerator<TableCollection> System.Collections.Generic.IEnumerable<TableCollection>.GetEnumerator()
	{
		for (int i = 0, count = this.GetEntryCount(); i < count; i++)
			yield return this[i];
	}

	IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		for (int i = 0, count = this.GetEntryCount(); i < count; i++)
			yield return this[i];
	}



	#endregion
}
