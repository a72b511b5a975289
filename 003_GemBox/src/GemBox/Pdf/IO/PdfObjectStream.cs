/*
 * Wraps the dictionary of an object stream, a stream that packs indirect objects after a header of
 * N pairs of object number and offset. First gives where the object data begins. Read buffers the
 * decoded stream and parses the pairs, and objects are parsed later by index at First plus their
 * offset. Write serializes objects into a buffer while recording offsets and file entries, then
 * joins header and buffer, compresses them with Flate into the stream, and stores N and First.
 * Both paths end by making the stream's indirect object deep read-only.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GemBox.IO;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;
using GemBox.Pdf.Objects.IO.Serialization;
using GemBox.Pdf.Objects.Validation;

namespace GemBox.Pdf.IO
{
	internal sealed class PdfObjectStream: PdfFileObject
	{
		/// <summary>
		/// N and First are required numbers; Extends is an optional stream.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo NEntryInfo = new(nameof(N), PdfValueTypes.Number, 54, PdfVersion.PDF_1_0, PdfValueOptions.Required);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo FirstEntryInfo = new(nameof(First), PdfValueTypes.Number, 54, PdfVersion.PDF_1_0, PdfValueOptions.Required);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo ExtendsEntryInfo = new(nameof(Extends), PdfValueTypes.Stream, 54, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfDictionary dictionary;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfObjectStreamData? data;

		internal PdfObjectStream(PdfDictionary dictionary)
		{
			this.dictionary = dictionary;
			dictionary.AttachedObject = this;

			// The stream must already have an indirect parent. Its id is marked as not reusable.
			dictionary.ParentStream.IndirectParent!.CanReuseId = false;
		}

		internal PdfObjectStream(PdfFileObjectCollection trailerFileObjects): this(CreateDictionary(trailerFileObjects))
		{
		}

		private static PdfDictionary CreateDictionary(PdfFileObjectCollection trailerFileObjects)
		{
			var dictionary = PdfStream.Create().Dictionary;
			// Creates the indirect object for the new stream in the trailer's file objects, which
			// the constructor needs before it runs.
			trailerFileObjects.Create(dictionary.ParentStream);
			return dictionary;
		}

		internal override PdfBasicCollection Source => this.dictionary;

		internal override PdfDictionary Dictionary => this.dictionary;

		internal override PdfObjectType Type
		{
			get => this.GetTypeValue(true, PdfObjectType.ObjStm);
			set => this.SetTypeValue(value, true, PdfObjectType.ObjStm);
		}

		public int N
		{
			get => this.dictionary.GetValue<PdfInteger>(NEntryInfo).Value;
			internal set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(value), value, "Argument is less than zero.");
				}

				this.dictionary[NEntryInfo] = PdfInteger.Create(value);
			}
		}

		public long First
		{
			get => this.dictionary.GetValue<PdfInteger>(FirstEntryInfo).LongValue;
			internal set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(value), value, "Argument is less than zero.");
				}

				this.dictionary[FirstEntryInfo] = PdfInteger.Create(value);
			}
		}

		public PdfStream Extends
		{
			set => this.dictionary[ExtendsEntryInfo] = value;
		}

		/// <summary>
		/// Follows the Extends chain to the last stream and returns that stream's object number, so
		/// streams extending one another report the same id.
		/// </summary>
		public int CollectionId
		{
			get
			{
				var dictionary = this.dictionary;

				while (((PdfStream?) dictionary[ExtendsEntryInfo])?.Dictionary is { } extendsDictionary)
				{
					dictionary = extendsDictionary;
				}

				return dictionary.ParentStream.IndirectParent!.FileObjectId.ObjectNumber;
			}
		}

		/// <summary>
		/// Stays true until Read or Write creates the data.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool ShouldRead => this.data == null;

		internal void Read(PdfReaderSettings settings)
		{
			MemoryStream memoryStream;
			using (var stream = this.dictionary.ParentStream.Open(PdfStreamDataMode.Read))
			{
				// The decoded contents are buffered in memory and the source stream is disposed
				// before parsing.
				memoryStream = stream.ToMemory(true);
			}

			// Each entry occupies at least one byte of the stream, so N cannot exceed its length.
			int n = this.N;
			if (n < 0 || n > memoryStream.Length)
			{
				throw new InvalidDataException("Object stream entry count is out of range.");
			}

			// First comes from the dictionary on read; on write it is computed.
			this.data = new PdfObjectStreamData(n, this.First);

			this.data.Read(memoryStream, settings);

			this.Seal();
		}

		internal void Write(IList<PdfIndirectObject> objects, IList<PdfFileObjectEntry> fileObjectEntries, PdfWriterSettings settings, PdfReaderSettings readerSettings)
		{
			// The stream's own object number goes into each contained object's stream entry.
			int objectStreamNumber = this.dictionary.ParentStream.IndirectParent!.FileObjectId.ObjectNumber;

			this.Type = PdfObjectType.ObjStm;
			this.data = new PdfObjectStreamData(objects.Count);

			using var uncompressedStream = new MemoryStream();
			using var writer = new PdfObjectStreamWriter(uncompressedStream, settings);

			// Each object's offset is taken from the object data buffer, not from the final
			// stream.
			for (int i = 0; i < objects.Count; i++)
			{
				var obj = objects[i];
				this.data.WriteObject(i, obj, writer);
				fileObjectEntries.Add(obj.RootFileObjects!.SetStreamEntry(obj, objectStreamNumber, i));
			}

			var stream = this.dictionary.ParentStream;
			// The Flate filter is added before the stream is opened for writing, so the copied
			// data is compressed.
			stream.Filters.AddFilter(PdfFilterType.FlateDecode);

			uncompressedStream.Position = 0;
			// Rewinding first matters because the data's Write copies the object buffer from its
			// current position after the header pairs.
			var uncompressedStreamToCopy = this.data.Write(uncompressedStream, settings, readerSettings);

			using (var compressedStream = stream.Open(PdfStreamDataMode.Write))
			{
				uncompressedStreamToCopy.CopyTo(compressedStream);
			}

			stream.DecodedLength = null;

			// N and First take their final values from the data once the header is built.
			this.N = this.data.N;
			this.First = this.data.First;

			this.Seal();
		}

		internal void ReadIndirectObject(PdfIndirectObject obj) => this.data!.ReadObject(obj);

		internal override void Seal() => this.dictionary.ParentStream.IndirectParent!.SetDeepReadOnly();

		private sealed class PdfObjectStreamData
		{
			private readonly ObjectStreamEntry[] entries;

			private PdfObjectStreamReader? reader;

			public int N => this.entries.Length;

			public long First { get; private set; }

			public PdfObjectStreamData(int n, long first): this(n) => this.First = first;

			public PdfObjectStreamData(int n) => this.entries = new ObjectStreamEntry[n];

			public void Read(Stream stream, PdfReaderSettings settings)
			{
				this.reader = new PdfObjectStreamReader(stream, settings);

				for (int i = 0; i < this.entries.Length; i++)
				{
					this.entries[i] = this.ReadEntry();
				}
			}

			public Stream Write(Stream objectStream, PdfWriterSettings settings, PdfReaderSettings readerSettings)
			{
				var stream = new MemoryStream();
				var writer = new PdfObjectStreamWriter(stream, settings);

				// At least one object is needed; with no entries, indexing entries[0] throws
				// IndexOutOfRangeException.
				var firstEntry = this.entries[0];
				if (firstEntry.Position != 0)
				{
					// Assure object stream begins with an object, and not a comment.
					for (int i = 0; i < this.entries.Length; i++)
					{
						// Offsets are shifted so the first object is at 0. For example, offsets 5
						// and 40 become 0 and 35.
						this.entries[i] = new(this.entries[i].ObjectNumber, this.entries[i].Position - firstEntry.Position);
					}
				}

				for (int i = 0; i < this.entries.Length; i++)
				{
					WriteEntry(this.entries[i], writer);
				}

				writer.WriteEndOfLineIfNeeded();
				// First is the header length plus the bytes that precede the first object. For
				// example, a 12-byte header and a first object at 5 give 17, so the rebased
				// offsets 0 and 35 resolve to 17 and 52.
				this.First = writer.Position + firstEntry.Position;

				objectStream.CopyTo(stream);

				// A reader over the combined buffer is kept so ReadObject can parse the written
				// objects back.
				this.reader = new PdfObjectStreamReader(stream, readerSettings);

				stream.Position = 0;
				return stream;
			}

			private ObjectStreamEntry ReadEntry()
			{
				this.reader!.SkipWhiteSpacesAndComments();
				// Each number ends at whitespace or a comment start; the offset may also end at
				// the start of a string, hex string, array or name.
				int objectNumber = this.reader.ReadInt32("\0\t\n\u000C\r %", "Invalid character was detected while reading an object identifier number (either object number or generation number).", 54);

				this.reader.SkipWhiteSpacesAndComments();
				long position = this.reader.ReadInt64("\0\t\n\u000C\r %(<[/", "Invalid character was detected while reading a number.", 54);

				return new(objectNumber, position);
			}

			private static void WriteEntry(in ObjectStreamEntry entry, PdfWriter writer)
			{
				writer.WriteInt32(entry.ObjectNumber);
				writer.WriteInt64(entry.Position);
			}

			public void ReadObject(PdfIndirectObject obj)
			{
				// The index comes from the object's file id and is checked against N before it is
				// used.
				var index = obj.FileObjectId.ObjectStreamObjectIndex;
				if (index < 0 || index >= this.entries.Length)
				{
					throw new InvalidDataException("Object stream object index is out of range.");
				}

				var entry = this.entries[index];
				// The absolute position is First plus the entry offset. For example, First 17 and
				// offset 35 read at 52.
				this.reader!.ReadIndirectObject(this.First + entry.Position, obj);
			}

			/// <summary>
			/// Stores the object number with the offset the writer returns, which is relative to
			/// the object data buffer.
			/// </summary>
			public void WriteObject(int index, PdfIndirectObject obj, PdfObjectStreamWriter writer)
				=> this.entries[index] = new(obj.Id.ObjectNumber, writer.WriteIndirectObject(obj));

			private readonly struct ObjectStreamEntry
			{
				public int ObjectNumber { get; }

				public long Position { get; }

				public ObjectStreamEntry(int objectNumber, long position)
				{
					this.ObjectNumber = objectNumber;
					this.Position = position;
				}

				/// <summary>
				/// Formats the entry as its object number and offset for display.
				/// </summary>
				public override string ToString() => Messages.Format(
					"{0} = {1}, {2} = {3}",
					nameof(this.ObjectNumber), this.ObjectNumber,
					nameof(this.Position), this.Position
				);
			}
		}

		/// <summary>
		/// Shows Type, N and First in dictionary-like form.
		/// </summary>
		public override string ToString() => Messages.Format(
			"<< {0}={1} {2}={3} {4}={5} >>",
			nameof(this.Type), this.Type,
			nameof(this.N), this.N,
			nameof(this.First), this.First
		);
	}
}
