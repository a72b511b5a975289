/*
 * Models a font collection made of several FontTableCollection faces. When built from a
 * FontSource, the slot array is sized from the source and each face is parsed from the stream on
 * first indexer access, then cached. When built empty, it is a growable list filled with AddFont.
 * WriteTo lays out a header with one offset per face, each face's table directory, then table
 * data, storing tables shared between faces once. Faces point back through AssignFontHeader, which
 * Add, Remove and Contains rely on.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal sealed class FontCollection : FontCollectionBase, global::System.Collections.Generic.ICollection<FontTableCollection>, global::System.Collections.Generic.IEnumerable<FontTableCollection>, global::System.Collections.IEnumerable {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IList<FontTableCollection> fonts = null;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FontSource source = null;

	internal FontCollection(FontSource fontSource) {
		source = fontSource;
		// A fixed-size array, so the ICollection Add and Remove on it throw NotSupportedException;
		// IsReadOnly reports true in this mode.
		fonts = new FontTableCollection[(int)fontSource.ajks.Count];
	}

	public FontCollection() {
		fonts = new global::System.Collections.Generic.List<FontTableCollection>();
	}

	public override void ReleaseFonts() {
		for (int i = 0; i < fonts.Count; i++) {
			// Null-conditional because faces never accessed are still null slots.
			fonts[i]?.ReleaseTypeface();
		}
	}

	public FontSource GetSource() {
		return source;
	}

	protected override StreamSource GetDataSource() {
		return GetSource();
	}

	public override FontFormat GetFormat() {
		return FontFormat.TrueTypeOpenCollection;
	}

	public override int GetFontCount() {
		return fonts.Count;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public FontTableCollection this[int index] {
		get {
			FontTableCollection font = fonts[index];
			if (font == null) {
				// Checked again under the lock so threads racing on one index parse it once; the
				// slot list itself is the lock object.
				lock (fonts) {
					font = fonts[index];
					if (font == null) {
						PooledByteBuffer buffer = PooledByteBuffer.GetInstance();
						try {
							buffer.Reset();
							FieldReader reader = new FieldReader(buffer);
							uint sfntVersion;
							ushort tableCount;
							global::System.IO.Stream stream = GetSource().OpenStream();
							try {
								buffer.SetLength(12);
								// Reads the 12-byte face header at this index's offset: a 4-byte
								// version, a 2-byte table count and 6 more bytes.
								stream.Position = GetSource().ajks.Data[index];
								if (buffer.ReadFromStream(stream, 12) < 12) {
									throw new global::System.FormatException();
								}
								buffer.SetPosition(0);
								sfntVersion = reader.ReadUInt32Unsigned();
								tableCount = reader.ReadUInt16();
								buffer.SetPosition(buffer.GetLength());
								// Each table record is 16 bytes, so 10 tables need 160 more bytes,
								// 172 in all. A short read in either step throws FormatException.
								int directoryLength = tableCount << 4;
								buffer.SetLength(buffer.GetLength() + directoryLength);
								if (buffer.ReadFromStream(stream, directoryLength) < directoryLength) {
									throw new global::System.FormatException();
								}
							}
							finally {
								if (stream != null) {
									((global::System.IDisposable)stream).Dispose();
								}
							}
							buffer.SetPosition(6);
							font = new FontTableCollection(FontFile.Create(GetSource(), sfntVersion, tableCount, reader));
						}
						finally {
							if (buffer != null) {
								((global::System.IDisposable)buffer).Dispose();
							}
						}
						// The back-reference is set before the face becomes visible in its slot.
						font.AssignFontHeader(this);
						fonts[index] = font;
					}
				}
			}
			return font;
		}
	}

	public void AddFont(FontTableCollection font) {
		font.AssignFontHeader(this);
		fonts.Add(font);
	}

	public bool RemoveFont(FontTableCollection font) {
		if (fonts.Remove(font)) {
			font.AssignFontHeader(null);
			return true;
		}
		return false;
	}

	public override void WriteTo(global::System.IO.Stream stream) {
		int directoryOffset;
		int dataOffset;
		int i;
		int j;
		{
			// The header takes 12 bytes plus 4 per face, so with 2 faces the directories start at
			// 20. Each directory adds 12 plus 16 per table, so faces of 10 and 12 tables put table
			// data at 20 + 172 + 204 = 396.
			directoryOffset = 12 + (GetFontCount() << 2);
			dataOffset = directoryOffset;
			int count = GetFontCount();
			for (i = 0; i < count; i++) {
				dataOffset += 12 + ((int)this[i].GetTableCount() << 4);
			}
		}
		Quad[][] tableRecords = new Quad[GetFontCount()][];
		global::System.Collections.Generic.Dictionary<FontTable, Quad> sharedTables = new global::System.Collections.Generic.Dictionary<FontTable, Quad>();
		// Table data is written first, at dataOffset, and needs a seekable stream.
		// LoadTableRecords returns each face's records and reuses sharedTables entries for tables
		// already written.
		stream.Position = dataOffset;
		int fontCount = GetFontCount();
		for (i = 0; i < fontCount; i++) {
			tableRecords[i] = this[i].LoadTableRecords(stream, sharedTables);
		}
		using (PooledByteBuffer buffer = PooledByteBuffer.GetInstance()) {
			buffer.SetLength(dataOffset);
			buffer.SetPosition(directoryOffset);
			PackedWriter writer = new PackedWriter(buffer);
			uint[] offsets = new uint[GetFontCount()];
			for (j = 0; j < offsets.Length; j++) {
				offsets[j] = writer.GetPosition();
				this[j].WriteTableDirectory(tableRecords[j], writer);
			}
			buffer.SetPosition(0);
			// The header goes last into the buffer's first bytes, and then the whole buffer, up to
			// dataOffset, is copied over the start of the stream.
			new RecordHeader(offsets, 0u, 0u, 0u).Write(writer);
			buffer.SetPosition(0);
			stream.Position = 0L;
			buffer.WriteToStream(stream, buffer.GetLength());
		}
	}

	protected override FontFaceBase GetFontAt(int index) {
		return this[index];
	}

	bool global::System.Collections.Generic.ICollection<FontTableCollection>.IsReadOnly {
		get {
			return GetSource() != null;
		}
	}

	int global::System.Collections.Generic.ICollection<FontTableCollection>.Count {
		get {
			return GetFontCount();
		}
	}

	void global::System.Collections.Generic.ICollection<FontTableCollection>.Add(FontTableCollection font) {
		AddFont(font);
	}

	bool global::System.Collections.Generic.ICollection<FontTableCollection>.Remove(FontTableCollection font) {
		return RemoveFont(font);
	}

	void global::System.Collections.Generic.ICollection<FontTableCollection>.Clear() {
		// Removes from the end and clears each face's back-reference.
		while (GetFontCount() > 0) {
			RemoveFont(fonts[fonts.Count - 1]);
		}
	}

	bool global::System.Collections.Generic.ICollection<FontTableCollection>.Contains(FontTableCollection font) {
		// Membership is decided by the face's back-reference, not by searching the list; null
		// gives false.
		return (object)font?.GetFontHeader() == this;
	}

	void global::System.Collections.Generic.ICollection<FontTableCollection>.CopyTo(FontTableCollection[] array, int arrayIndex) {
		foreach (FontTableCollection item in (global::System.Collections.Generic.IEnumerable<FontTableCollection>)this) {
			array[arrayIndex++] = item;
		}
	}

	global::System.Collections.Generic.IEnumerator<FontTableCollection> global::System.Collections.Generic.IEnumerable<FontTableCollection>.GetEnumerator() {
		// Goes through the indexer, so enumerating parses every face not yet loaded.
		for (int i = 0; i < GetFontCount(); i++) {
			yield return this[i];
		}
	}

	global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() {
		for (int i = 0; i < GetFontCount(); i++) {
			yield return this[i];
		}
	}

	public override void __nefe156106cca32a71f333a4e() {
		for (int i = 0; i < fonts.Count; i++) {
			fonts[i]?.ReleaseHarfBuzzFace();
		}
	}
}
