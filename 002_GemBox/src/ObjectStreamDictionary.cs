/*
 * Wraps the dictionary of a PDF object stream, which packs many indirect objects into one stream,
 * and handles both reading and writing it. LoadObjectStream decodes the data into memory and
 * parses the offset table into ObjectStreamIndex, after which AddObject reads each object at the
 * first offset plus its table offset. WriteObjectStream serializes objects into a buffer, prepends
 * the table, writes it under a Flate filter and records count and first offset. The index stays
 * null until one of these runs, and AddObject needs it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using GemBox.Pdf;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;

internal sealed partial class ObjectStreamDictionary : PdfBasicNode
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ObjectStreamIndex index;

	internal ObjectStreamDictionary(PdfDictionary dictionary)
	{
		streamDictionary = dictionary;
		// Binds this wrapper as the dictionary's State and turns caching off on its indirect
		// object.
		streamDictionary.State = this;
		streamDictionary.AsStream().GetIndirect().SetCacheState(false);
	}

	/// <summary>
	/// Creates a new empty stream and registers it in the given table before wrapping its
	/// dictionary.
	/// </summary>
	internal ObjectStreamDictionary(IndirectObjectTable template) : this(CreateDictionary(template))
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor countEntry = new(ResourceStrings.ResolveString(1898417233), PdfObjectType2.Number, 54, PdfVersion.PDF_1_0, PdfRequirement.Required, default);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor firstEntry = new(ResourceStrings.ResolveString(1898123128), PdfObjectType2.Number, 54, PdfVersion.PDF_1_0, PdfRequirement.Required, default);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor extendsEntry = new(ResourceStrings.ResolveString(1898123116), PdfObjectType2.Stream, 54, PdfVersion.PDF_1_0, PdfRequirement.Optional, default);

	private static PdfDictionary CreateDictionary(IndirectObjectTable template)
	{
		var dictionary = PdfStream.Create().Dictionary;
		template.AddObject(dictionary.AsStream());
		return dictionary;
	}

	internal override PdfBasicCollection Source => streamDictionary;

	[SpecialName]
	internal override PdfDictionary GetDictionary() => streamDictionary;

	[SpecialName]
	internal override PdfObjectType GetObjectKind() => ((PdfObject)this).GetFlagValue(inherit: true, PdfObjectType.ObjStm);

	[SpecialName]
	internal override void SetObjectKind(PdfObjectType space) => ((PdfObject)this).SetFlagValue(space, inherit: true, PdfObjectType.ObjStm);

	internal void SetCount(int value)
	{
		if (value < 0)
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898123106), value, ResourceStrings.ResolveString(1898171492));
		streamDictionary.SetEntry(countEntry, PdfInteger.Create(value));
	}

	internal void SetOffset(long value)
	{
		if (value < 0L)
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898123157), value, ResourceStrings.ResolveString(1898171492));
		streamDictionary.SetEntry(firstEntry, PdfInteger.FromInt64(value));
	}

	public void SetNextStream(PdfStream value) => streamDictionary.SetEntry(extendsEntry, value);

	/// <summary>
	/// Follows the extends links to the last stream and returns that stream's object number, not a
	/// count; a stream without a link returns its own number, and the chain must end.
	/// </summary>
	public int CountChainedObjects()
	{
		var dictionary = streamDictionary;
		while (true)
		{
			var next = (dictionary.GetEntry(extendsEntry) as PdfStream)?.Dictionary;
			if (next == null)
				break;
			dictionary = next;
		}
		return dictionary.AsStream().GetIndirect().Xref.GetObjectNumber();
	}

	internal bool IsEmpty() => index == null;

	internal void LoadObjectStream(FontSourceContext stream)
	{
		// Table size and first offset come from GetCount and GetOffset before any data is read.
		index = new ObjectStreamIndex(GetCount(), GetOffset());
		MemoryStream data;
		// The decoded data is copied fully into memory and the source stream disposed, so later
		// AddObject calls read from the copy.
		using (var dataStream = streamDictionary.AsStream().Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
			data = StreamExtensions3.ToMemoryStream(dataStream, true);
		index.LoadEntries(data, stream);
		CommitStream();
	}

	internal void WriteObjectStream(IList<PdfIndirectObject> uncompressedObjects, IList<XrefEntry> encryptInfos, NumberFormatBase id, FontSourceContext seed)
	{
		// The stream's own number tags each encryption range, together with the object's position
		// i; only objects with a Store get one, in object order.
		var objStmSteamNumber = streamDictionary.AsStream().GetIndirect().Xref.GetObjectNumber();
		SetObjectKind(PdfObjectType.ObjStm);
		index = new ObjectStreamIndex(uncompressedObjects.Count);
		using (var innerDataStream = new MemoryStream())
		{
			using (var innerDataWriter = new PdfWriter2(innerDataStream, id))
			{
				for (var i = 0; i < uncompressedObjects.Count; i++)
				{
					var uncompressedObject = uncompressedObjects[i];
					index.SetEntry(i, uncompressedObject, innerDataWriter);
					if (uncompressedObject.Store != null)
						encryptInfos.Add(uncompressedObject.Store.OpenRange(uncompressedObject, objStmSteamNumber, i));
				}

				var objStmStream = streamDictionary.AsStream();
				// The filter is set before the decoded data is written, so the data is stored
				// Flate-compressed.
				objStmStream.Filters.AddFilter(PdfFilterType.FlateDecode);

				// Rewinds the buffer, left at its end by the writer, so Compress copies it from
				// the start.
				innerDataStream.Position = 0L;
				var outerDataStream = index.Compress(innerDataStream, id, seed);
				using (var dataStream = objStmStream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
					outerDataStream.CopyTo(dataStream);
				objStmStream.SetLength(default);
			}
		}

		// Count and first offset are set only after Compress, which computes the first offset.
		SetCount(index.GetCount());
		SetOffset(index.GetFirstOffset());
		CommitStream();
	}

	internal void AddObject(PdfIndirectObject objectInfo)
	{
		// Requires an index built by LoadObjectStream or WriteObjectStream; IsEmpty reports
		// whether one exists.
		index.WriteObject(objectInfo);
	}

	internal override void CommitStream()
	{
		streamDictionary.AsStream().GetIndirect().MakeDeep();
	}

	public override string ToString() => FormatHelpers.FormatInvariant(ResourceStrings.ResolveString(1898123144), new object[] { GetObjectKind(), GetCount(), GetOffset() });

	private sealed class ObjectStreamIndex
	{
		private readonly IndexEntry[] entries;
		private PdfStreamReader2 reader;
		private long firstOffset;

		public ObjectStreamIndex(int count, long firstObjectOffset) : this(count)
		{
			SetFirstOffset(firstObjectOffset);
		}

		public ObjectStreamIndex(int count)
		{
			entries = new IndexEntry[count];
		}

		public int GetCount()
		{
			return entries.Length;
		}

		public long GetFirstOffset()
		{
			return firstOffset;
		}

		private void SetFirstOffset(long value)
		{
			firstOffset = value;
		}

		public void LoadEntries(Stream inputStream, FontSourceContext stream)
		{
			reader = new PdfStreamReader2(inputStream, stream);
			for (var i = 0; i < entries.Length; i++)
				entries[i] = ReadEntry();
		}

		public MemoryStream Compress(Stream inputStream, NumberFormatBase id, FontSourceContext stream)
		{
			var startStream = new MemoryStream();
			var writer = new PdfWriter2(startStream, id);

			// location is a copy, so it keeps the original first offset while the loop rebases
			// every entry; reading entries[0] means at least one object is needed.
			var location = entries[0];
			if (location.GetOffset() != 0L)
				for (var i = 0; i < entries.Length; i++)
					entries[i] = new(entries[i].GetObjectNumber(), entries[i].GetOffset() - location.GetOffset());
			for (var i = 0; i < entries.Length; i++)
				WriteEntry(entries[i], writer);
			writer.WriteEolIfNeeded();

			// Example: a 12-byte table and objects at buffer offsets 10 and 40 give entries 0 and
			// 30 and a first offset of 22; the whole buffer follows the table, so the second
			// object sits at 22 + 30 = 52.
			SetFirstOffset(writer.GetSourceLength() + location.GetOffset());

			inputStream.CopyTo(startStream);

			// The reader is rebuilt over the combined stream so WriteObject can read objects back
			// at first offset plus entry offset.
			reader = new PdfStreamReader2(startStream, stream);
			startStream.Position = 0L;
			return startStream;
		}

		private IndexEntry ReadEntry()
		{
			// Each table pair is an object number followed by its offset relative to the first
			// object, with whitespace before each.
			reader.SkipWhitespace();
			var objNumber = reader.ReadInt32(ResourceStrings.ResolveString(1898122903), ResourceStrings.ResolveString(1898122885), 54);
			reader.SkipWhitespace();
			var offset = reader.ReadInt64(ResourceStrings.ResolveString(1898123017), ResourceStrings.ResolveString(1898123067), 54);
			return new IndexEntry(objNumber, offset);
		}

		private static void WriteEntry(IndexEntry location, PdfContentWriter output)
		{
			output.WriteInt32(location.GetObjectNumber());
			output.WriteInt64(location.GetOffset());
		}

		public void WriteObject(PdfIndirectObject objectInfo)
		{
			// The xref's stream index selects the table entry, so it must be below the table size.
			var location = entries[objectInfo.Xref.GetStreamIndex()];
			reader.ReadObjectAt(GetFirstOffset() + location.GetOffset(), objectInfo);
		}

		public void SetEntry(int location, PdfIndirectObject objectInfo, PdfWriter2 output)
		{
			// Stores the object number with the buffer offset returned by the writer; Compress
			// later rebases these offsets.
			entries[location] = new(objectInfo.Id.ObjectNumber, output.WriteIndirectObject(objectInfo));
		}

		internal readonly struct IndexEntry
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly int objectNumber;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly long offset;

			public IndexEntry(int number, long offset)
			{
				objectNumber = number;
				this.offset = offset;
			}

			public readonly int GetObjectNumber() => objectNumber;

			public readonly long GetOffset() => offset;

			public override string ToString() => FormatHelpers.FormatInvariant(ResourceStrings.ResolveString(1898122878), new object[] { GetObjectNumber(), GetOffset() });
		}
	}
}
