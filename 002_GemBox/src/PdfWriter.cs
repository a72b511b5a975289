/*
 * Serializes PDF structures to a stream: indirect objects, stream objects, cross-reference tables,
 * the trailer, the header comments and the startxref tail. WriteIndirectObject2 sets
 * currentObjectId while an object body is written, so TransformBytes and WriteStreamObject can
 * hand that id to the security handler. Encryption is skipped while encryptionSuspended is set.
 * SuspendEncryption returns a struct that restores the previous flag when disposed, and SeekScope
 * does the same for the write position.
 */
using System;
using System.Diagnostics;
using System.IO;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;

internal class PdfWriter : IndirectObjectWriter
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool encryptionSuspended;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfIndirectObjectIdentifier currentObjectId;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private StreamFilter securityHandler;

	internal PdfWriter(Stream stream, ImageDecodeOptions options) : base(new LineTrackingWriter2(stream, true), options)
	{
	}

	public ImageDecodeOptions Document()
	{
		return (ImageDecodeOptions) GetOptions();
	}

	internal SeekScope CreateSeekScope(long position)
	{
		SeekScope scope = new SeekScope(this);
		SeekSource(position);
		return scope;
	}

	internal EncryptionSuspension SuspendEncryption(bool suspend)
	{
		EncryptionSuspension suspension = new EncryptionSuspension(this);
		encryptionSuspended = suspend;
		return suspension;
	}

	internal void SetSecurityHandler(StreamFilter handler)
	{
		securityHandler = handler;
	}

	protected override void WriteStreamObject(PdfStream stream)
	{
		WriteContainerHeader(stream);
		PdfDictionary dictionary = stream.Dictionary;
		ByteSegment data = stream.bovj();
		int originalLength = data.jgb();
		int encryptedLength;
		bool encrypted;
		// The Length entry is changed inside an update scope; try/finally closes the scope even if
		// the assignment throws.
		PdfBasicContainer.UpdateScope scope = dictionary.BeginUpdate();
		try
		{
			dictionary[PdfStream.boua.GetPdfName()] = PdfInteger.Create(originalLength);
		}
		finally
		{
			scope.Dispose();
		}

		encrypted = false;
		int offset;
		byte[] copy, buffer;
		// Encrypts only when encryption is not suspended, a handler is set and the handler reports
		// success; otherwise the data and Length stay as they are.
		if (!encryptionSuspended && securityHandler != null && securityHandler.__nd99f1b0e35bfd8bb93e733e1(PdfStreamDataMode.Write, currentObjectId, data.jfz, data.jfx, data.jgb(), stream, false, out buffer, out offset, out encryptedLength))
		{
			encrypted = true;
			if (encryptedLength != originalLength)
			{
				scope = dictionary.BeginUpdate();
				try
				{
					dictionary[PdfStream.boua.GetPdfName()] = PdfInteger.Create(encryptedLength);
				}
				finally
				{
					scope.Dispose();
				}
			}

			// When ContainsStringObject is true, the encrypted bytes are copied into a new array.
			// Otherwise the segment points straight into the handler's buffer at the returned
			// offset.
			if (dictionary.ContainsStringObject())
			{
				copy = new byte[encryptedLength];
				Buffer.BlockCopy(buffer, offset, copy, 0, encryptedLength);
				data = new ByteSegment(copy);
			}
			else
			{
				data = new ByteSegment(offset, offset + encryptedLength, buffer);
			}
		}

		// This path runs only for unencrypted data. The dictionary is cloned, so removing the two
		// filter-related entries and resetting Length changes only the copy that gets written,
		// never the stream's own dictionary.
		if (Document().GetExtraFlag() && stream.Filters.Count > 0 && stream.Filters.bmxj() && !encrypted)
		{
			data = stream.bovk();
			dictionary = dictionary.Clone(true);
			dictionary.Remove(PdfStream.boub.GetPdfName());
			dictionary.Remove(PdfStream.bouc.GetPdfName());
			dictionary[PdfStream.boua.GetPdfName()] = PdfInteger.Create(data.jgb());
		}

		__n7c4c60f5339d7f570cadd9c0(dictionary);
		// After the dictionary is written, Length on the stream's own dictionary goes back to the
		// plain length. For example, 100 plain bytes encrypted to 112 are written with Length 112,
		// and afterwards the dictionary says 100 again.
		if (encrypted && data.jgb() != originalLength)
		{
			scope = dictionary.BeginUpdate();
			try
			{
				dictionary[PdfStream.boua.GetPdfName()] = PdfInteger.Create(originalLength);
			}
			finally
			{
				scope.Dispose();
			}
		}

		WriteToken(ResourceStrings.ResolveString(1898439893));
		WriteNewlineOrSpace();
		OpenStream().Write(data.jfz, data.jfx, data.jgb());
		CreateSeekScope(OpenStream().Position);
		WriteNewlineBytes();
		WriteToken(ResourceStrings.ResolveString(1898133488));
	}

	protected override ByteSegment TransformBytes(ByteSegment data)
	{
		// Returns the input unchanged when encryption is suspended, when no handler is set, or
		// when the handler declines; no stream object is passed to the handler here.
		if (encryptionSuspended)
		{
			return data;
		}

		if (securityHandler != null)
		{
			byte[] buffer;
			int offset, length;
			if (securityHandler.__nd99f1b0e35bfd8bb93e733e1(PdfStreamDataMode.Write, currentObjectId, data.jfz, data.jfx, data.jgb(), null, false, out buffer, out offset, out length))
			{
				return new ByteSegment(offset, offset + length, buffer);
			}

			return data;
		}

		return data;
	}

	/// <summary>
	/// Returns the stream length taken before the object header is written, that is, the byte
	/// position where this object starts.
	/// </summary>
	internal long WriteIndirectObject2(PdfIndirectObject indirectObject)
	{
		WriteEolIfNeeded();
		long position = GetSourceLength();
		WriteContainerHeader(indirectObject);
		// The id is set before the body is written so nested strings and streams encrypt with this
		// object's id, and reset to Undefined afterwards so writes outside an object are not keyed
		// to it.
		currentObjectId = indirectObject.Id;
		WriteObjectHeader(indirectObject.Id);
		WriteIndirectObject(indirectObject);
		WriteLine(ResourceStrings.ResolveString(1898132791));
		currentObjectId = PdfIndirectObjectIdentifier.Undefined;
		return position;
	}

	private void WriteObjectHeader(PdfIndirectObjectIdentifier id)
	{
		WriteInt32(id.ObjectNumber);
		WriteInt32(id.GenerationNumber);
		WriteToken(ResourceStrings.ResolveString(1898132772));
		WriteEolIfNeeded();
	}

	/// <summary>
	/// Writes the table keyword and one subsection per range, and returns the position where the
	/// table starts.
	/// </summary>
	internal long WriteCrossReferenceTable(ObjectRangeList ranges)
	{
		WriteEolIfNeeded();
		long position = GetSourceLength();
		WriteToken(ResourceStrings.ResolveString(1898132830));
		WriteNewlineBytes();
		foreach (ObjectRange range in ranges)
		{
			WriteSubsection(range);
		}

		return position;
	}

	private void WriteSubsection(ObjectRange range)
	{
		WriteInt32(range.FirstObjectNumber);
		WriteSpace();
		WriteInt32(range.Count);
		WriteNewlineBytes();
		// Passes agyn the position where this subsection's entries begin, taken just after the
		// subsection header line.
		range.agyn(GetSourceLength());
		for (int index = 0, count = range.Count; index < count; index++)
		{
			WriteEntry(range[index]);
		}
	}

	private void WriteEntry(PackedCode entry)
	{
		WriteInt64(entry.GetValue(), ResourceStrings.ResolveString(1898130399));
		WriteSpace();
		WriteInt32(entry.GetWidth(), ResourceStrings.ResolveString(1898130385));
		WriteSpace();
		XrefEntryType type = entry.GetKind();
		// Free entries get the byte 102 (ASCII 'f') and Table entries the byte 110 (ASCII 'n');
		// any other kind gets neither letter before the closing space and newline.
		if (type != XrefEntryType.Free)
		{
			if (type == XrefEntryType.Table)
			{
				WriteByte(110);
			}
		}
		else
		{
			WriteByte(102);
		}

		WriteSpaceThenNewline();
	}

	internal void WriteTrailer(PdfDictionary trailer)
	{
		WriteLine(ResourceStrings.ResolveString(1898129975));
		WriteNewlineBytes();
		__n7c4c60f5339d7f570cadd9c0(trailer);
	}

	/// <summary>
	/// Records where the header starts, writes the version comment and the optional binary marker,
	/// then stores the header's byte length through SetXrefOffset. For example, a header starting
	/// at 0 and ending at 15 stores 15.
	/// </summary>
	internal void WriteDeferredLength(PdfHeader header)
	{
		header.SetHeaderOffset(GetSourceLength());
		WriteComment2(header.GetVersionString());
		if (!string.IsNullOrEmpty(header.GetBinaryMarker()))
		{
			WriteComment2(header.GetBinaryMarker());
		}

		header.SetXrefOffset(GetSourceLength() - header.GetHeaderOffset());
	}

	internal void WriteStartXref(long offset)
	{
		// An offset of zero or less skips the keyword and the number and writes only the closing
		// comment.
		if (offset > 0)
		{
			WriteLine(ResourceStrings.ResolveString(1898130182));
			WriteNewlineBytes();
			WriteInt64(offset);
		}

		WriteNewlineBytes();
		WriteComment2(ResourceStrings.ResolveString(1898150699));
	}

	/// <summary>
	/// Records the stream length when created and seeks back to it when disposed.
	/// </summary>
	internal struct SeekScope : IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfWriter writer;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly long position;

		public SeekScope(PdfWriter owner)
		{
			writer = owner;
			position = owner.GetSourceLength();
		}

		public void Dispose()
		{
			writer.SeekSource(position);
		}
	}

	/// <summary>
	/// Records the flag before SuspendEncryption overwrites it, so nested suspensions each restore
	/// the value they found.
	/// </summary>
	internal struct EncryptionSuspension : IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfWriter writer;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly bool previousValue;

		public EncryptionSuspension(PdfWriter owner)
		{
			writer = owner;
			previousValue = owner.encryptionSuspended;
		}

		public void Dispose()
		{
			writer.encryptionSuspended = previousValue;
		}
	}
}
