/*
 * Serializes PDF structures on top of PdfWriterBase: indirect objects, stream bodies,
 * cross-reference tables, the trailer and startxref. The object, xref-table and xref-section
 * writers record the byte offset where each part begins. While an indirect object is written, its
 * id stays in currentObjectId so that the optional encryptor can transform data for that object.
 * The id goes back to Empty afterwards. BeginFilterScope and ScopeAtOffset return disposable
 * structs that restore the earlier filter flag or offset on Dispose, so they belong in using
 * blocks.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

internal class PdfDocumentWriter : PdfWriterBase
{
	/// <summary>
	/// When true, neither stream bodies nor FilterOutput data pass through the encryptor.
	/// </summary>
	private bool filterDisabled;
	/// <summary>
	/// Holds the id of the indirect object being written, and ColumnIndex.Empty between objects.
	/// </summary>
	private ColumnIndex currentObjectId;
	private IStreamFilter encryptor;

	internal PdfDocumentWriter(Stream outputStream, FlaggedByteData document) : base(new LineTrackingWriter(outputStream, true), document)
	{
	}

	public FlaggedByteData GetDocument()
		=> (FlaggedByteData) GetDocumentData();

	/// <summary>
	/// The scope takes the current offset before it is changed, so disposing it puts the writer
	/// back where it was.
	/// </summary>
	internal OffsetScope ScopeAtOffset(long offset)
	{
		OffsetScope scope = new OffsetScope(this);
		SetOffset(offset);
		return scope;
	}

	/// <summary>
	/// The scope saves the earlier flag before it is overwritten, so disposing it restores nested
	/// settings correctly.
	/// </summary>
	internal FilterScope BeginFilterScope(bool disabled)
	{
		FilterScope scope = new FilterScope(this);
		filterDisabled = disabled;
		return scope;
	}

	internal void SetEncryptor(IStreamFilter encryptor)
		=> this.encryptor = encryptor;

	protected override void WriteObject(PdfStream stream)
	{
		Track(stream);
		PdfDictionary dictionary = stream.GetDictionary();
		ByteSegment data = stream.GetEncodedBytes();
		int originalLength = data.GetLength();

		// Length starts as the byte count of the encoded data, before any encryption.
		using (dictionary.BeginDeferral())
			dictionary[PdfStream.LengthKey.GetName()] = PdfInteger.Create(originalLength);

		bool encrypted = false;

		// Encryption is tried only when filtering is on, an encryptor is set and it accepts this
		// object. The stream itself is passed to it as well.
		if (!filterDisabled && encryptor != null && encryptor.TryTransform(StreamAccess.Write, currentObjectId, data.Buffer, data.Offset, data.GetLength(), stream, false, out byte[] output, out int outputOffset, out int outputLength))
		{
			encrypted = true;

			// If encryption changed the size, for example from 100 to 112 bytes, Length is
			// rewritten to 112 before the dictionary is written.
			if (outputLength != originalLength)
			{
				using (dictionary.BeginDeferral())
					dictionary[PdfStream.LengthKey.GetName()] = PdfInteger.Create(outputLength);
			}

			// When the dictionary holds a text value, the encrypted bytes are copied into an array
			// of exact size. Otherwise the segment points into the encryptor's output buffer.
			if (dictionary.ContainsTextValue())
			{
				byte[] copy = new byte[outputLength];
				Buffer.BlockCopy(output, outputOffset, copy, 0, outputLength);
				data = new ByteSegment(copy);
			}
			else
			{
				data = new ByteSegment(outputOffset, outputOffset + outputLength, output);
			}
		}

		// In a flagged document, an unencrypted stream whose filters can be decoded is written
		// decoded. A clone of the dictionary drops Filter and DecodeParms and gets the decoded
		// length.
		if (GetDocument().IsFlagged() && stream.GetPrimaryAccessor().Count > 0 && stream.GetPrimaryAccessor().IsDecodable() && !encrypted)
		{
			data = stream.GetDecodedBytes();
			dictionary = dictionary.Clone(true);
			dictionary.Remove(PdfStream.DecodeParmsKey.GetName());
			dictionary.Remove(PdfStream.FilterKey.GetName());
			dictionary[PdfStream.LengthKey.GetName()] = PdfInteger.Create(data.GetLength());
		}

		WriteDictionary(dictionary);

		// After the dictionary is written, Length goes back to the original count, so the
		// encrypted size does not stay in the stream's dictionary.
		if (encrypted && data.GetLength() != originalLength)
		{
			using (dictionary.BeginDeferral())
				dictionary[PdfStream.LengthKey.GetName()] = PdfInteger.Create(originalLength);
		}

		// The body is framed by keywords: a line break after the opening keyword, then the raw
		// bytes, then a new line and the closing keyword.
		WriteKeyword(StringTable.GetString(-1060723926));
		WriteStreamLineBreak();
		GetStream().Write(data.Buffer, data.Offset, data.GetLength());
		ScopeAtOffset(GetStream().Position);
		WriteLine();
		WriteKeyword(StringTable.GetString(-1061121994));
	}

	/// <summary>
	/// Data passes through unchanged when filtering is off, when no encryptor is set, or when the
	/// encryptor declines. No stream object is given to the encryptor here.
	/// </summary>
	protected override ByteSegment FilterOutput(ByteSegment data)
	{
		if (filterDisabled)
			return data;

		if (encryptor != null)
		{
			if (encryptor.TryTransform(StreamAccess.Write, currentObjectId, data.Buffer, data.Offset, data.GetLength(), null, false, out byte[] output, out int outputOffset, out int outputLength))
				return new ByteSegment(outputOffset, outputOffset + outputLength, output);

			return data;
		}

		return data;
	}

	/// <summary>
	/// Starts on a fresh line and returns the offset taken before anything is written. It then
	/// writes the header, the value, and a closing keyword on its own line.
	/// </summary>
	internal long WriteIndirectObject(IndirectObject obj)
	{
		EnsureNewLine();
		long offset = GetOffset();
		Track(obj);
		// The id is set before the value is written so that nested streams and filtered output use
		// this object's id. It is cleared once the object is done.
		currentObjectId = obj.GetFlags();
		WriteObjectHeader(obj.GetFlags());
		WriteValue(obj);
		WriteKeywordOnNewLine(StringTable.GetString(-1061121675));
		currentObjectId = ColumnIndex.Empty;
		return offset;
	}

	/// <summary>
	/// Writes the object number, the generation number and a keyword, then makes sure the body
	/// starts on its own line.
	/// </summary>
	private void WriteObjectHeader(ColumnIndex id)
	{
		WriteInteger(id.GetObjectNumber());
		WriteInteger(id.GetGenerationNumber());
		WriteKeyword(StringTable.GetString(-1060871092));
		EnsureNewLine();
	}

	/// <summary>
	/// Writes the xref keyword and then every section, and returns the offset where the table
	/// begins.
	/// </summary>
	internal long WriteXrefTable(XrefTable table)
	{
		EnsureNewLine();
		long offset = GetOffset();
		WriteKeyword(StringTable.GetString(-1061121718));
		WriteLine();

		foreach (XrefSection section in table)
			WriteXrefSection(section);

		return offset;
	}

	/// <summary>
	/// A section header is its first object number and its count. The section then records the
	/// offset where its entries start.
	/// </summary>
	private void WriteXrefSection(XrefSection section)
	{
		WriteInteger(section.FirstObjectNumber);
		WriteSpace();
		WriteInteger(section.Count);
		WriteLine();
		section.SetOffset(GetOffset());

		for (int i = 0, count = section.Count; i < count; i++)
			WriteXrefEntry(section[i]);
	}

	/// <summary>
	/// Each entry is an offset and a generation, both formatted by strings from StringTable,
	/// followed by a type letter: f for Free, n for Table. Other kinds get no letter.
	/// </summary>
	private void WriteXrefEntry(XrefEntry entry)
	{
		WriteLong(entry.GetOffset(), StringTable.GetString(-1061120821));
		WriteSpace();
		WriteInteger(entry.GetGeneration(), StringTable.GetString(-1061120803));
		WriteSpace();

		EntryKind kind = entry.GetKind();
		if (kind == EntryKind.Free)
			WriteByte((byte) 'f');
		else if (kind == EntryKind.Table)
			WriteByte((byte) 'n');

		WriteEntryLineEnd();
	}

	internal void WriteTrailer(PdfDictionary trailer)
	{
		WriteKeywordOnNewLine(StringTable.GetString(-1061121437));
		WriteLine();
		WriteDictionary(trailer);
	}

	internal void WriteStreamObject(ProtectionSettings settings)
	{
		// Records where the text starts, writes the hash text and the salt if there is one, then
		// stores the byte count. For example, a start of 500 and an end of 540 give a raw size of
		// 40.
		settings.SetSealedValue(GetOffset());
		WriteRawText(settings.GetHashText());

		if (!string.IsNullOrEmpty(settings.GetSaltOrDefault()))
			WriteRawText(settings.GetSaltOrDefault());

		settings.SetRawSize(GetOffset() - settings.GetSealedValue());
	}

	internal void WriteStartXref(long offset)
	{
		// The startxref keyword and offset are written only for a positive offset, but the closing
		// raw text is always written.
		if (offset > 0L)
		{
			WriteKeywordOnNewLine(StringTable.GetString(-1061121262));
			WriteLine();
			WriteLong(offset);
		}

		WriteLine();
		WriteRawText(StringTable.GetString(-1061108242));
	}

	/// <summary>
	/// Takes the writer's offset when created. Dispose sets it back, which undoes any SetOffset
	/// made in between.
	/// </summary>
	internal struct OffsetScope : IDisposable
	{
		private readonly PdfDocumentWriter writer;
		private readonly long offset;

		public OffsetScope(PdfDocumentWriter writer)
		{
			this.writer = writer;
			this.offset = writer.GetOffset();
		}

		public void Dispose()
			=> writer.SetOffset(offset);
	}

	internal struct FilterScope : IDisposable
	{
		private readonly PdfDocumentWriter writer;
		private readonly bool previousFilterDisabled;

		public FilterScope(PdfDocumentWriter writer)
		{
			this.writer = writer;
			this.previousFilterDisabled = writer.filterDisabled;
		}

		public void Dispose()
			=> writer.filterDisabled = previousFilterDisabled;
	}
}
