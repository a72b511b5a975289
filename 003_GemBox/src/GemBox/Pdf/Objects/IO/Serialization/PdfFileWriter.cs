/*
 * Writes the parts of a PDF file to a seekable stream: the header, indirect objects,
 * cross-reference table sections, the trailer and the footer. The object and cross-reference
 * writers return the byte offset where their output began, so the caller can fill cross-reference
 * entries and pass the xref offset to WriteFileFooter. Strings and stream data pass through an
 * optional security handler. The handler is given the id of the indirect object being written,
 * which WriteIndirectObject sets for the duration of that object. SetDoNotEncrypt and SetPosition
 * change state temporarily and return structs that restore the earlier value when disposed, so
 * they suit using blocks.
 */
using System;
using System.Diagnostics;
using System.IO;
using GemBox.Binary;
using GemBox.IO;

namespace GemBox.Pdf.Objects.IO.Serialization
{
    internal class PdfFileWriter : PdfObjectStoreWriter
    {
        /// <summary>
        /// When true, strings and stream data are written as they are, even if a security handler
        /// is set.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool doNotEncrypt;

        /// <summary>
        /// Id of the indirect object being written, handed to the security handler with each
        /// transform. It is Undefined outside WriteIndirectObject.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfIndirectObjectIdentifier currentObjectId;

        /// <summary>
        /// Null means nothing is encrypted.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IPdfSecurityHandler? securityHandler;

        internal PdfFileWriter(Stream stream, PdfFileWriterSettings settings)
            : base(new SeekableByteStreamWriter(stream, true), settings) { }

        /// <summary>
        /// The cast holds because the constructor accepts only PdfFileWriterSettings.
        /// </summary>
        public new PdfFileWriterSettings Settings => (PdfFileWriterSettings)base.Settings;

        /// <summary>
        /// The resetter captures the current position before the move, so disposing it puts the
        /// writer back where it was.
        /// </summary>
        internal PositionResetter SetPosition(long value)
        {
            PositionResetter resetter = new PositionResetter(this);
            SetWriterPosition(value);
            return resetter;
        }

        /// <summary>
        /// The old flag is captured before it is overwritten, so disposing the returned resetter
        /// restores it.
        /// </summary>
        internal DoNotEncryptResetter SetDoNotEncrypt(bool value)
        {
            DoNotEncryptResetter resetter = new DoNotEncryptResetter(this);
            doNotEncrypt = value;
            return resetter;
        }

        /// <summary>
        /// Passing null turns off encryption for strings and streams written afterwards.
        /// </summary>
        internal void SetSecurityHandler(IPdfSecurityHandler? securityHandler)
        {
            this.securityHandler = securityHandler;
        }

        /// <summary>
        /// Writes the dictionary, then the data between stream and endstream. Length is first set
        /// to the encoded size. If encryption changes the size, Length is set to the encrypted size
        /// for writing and then put back to the encoded size, so the in-memory dictionary keeps
        /// describing the unencrypted data.
        /// </summary>
        protected override void WriteStream(PdfStream value)
        {
            OnContainerObjectWriting(value);

            PdfDictionary dictionary = value.Dictionary;

            ByteArraySegment buffer = value.Encode();
            int count = buffer.Count;

            // Length is changed while the dictionary is temporarily transparent. The finally block
            // disposes the resetter so that state is undone even if the assignment throws.
            PdfBasicContainer.NonTransparentResetter resetter = dictionary.SetTemporaryTransparent();

            try
            {
                // For example, 100 encoded bytes give a Length of 100.
                dictionary[PdfStream.LengthEntryInfo.Key] = PdfInteger.Create(count);
            }
            finally
            {
                resetter.Dispose();
            }

            bool encrypted = false;

            // If Transform returns false, the encoded buffer is written unencrypted and encrypted
            // stays false.
            if (!doNotEncrypt && securityHandler != null
                && securityHandler.Transform(
                    PdfStreamDataMode.Write,
                    currentObjectId,
                    buffer.Array,
                    buffer.Offset,
                    buffer.Count,
                    value,
                    out byte[]? rentedBuffer,
                    out int rentedBufferOffset,
                    out int rentedBufferLength))
            {
                encrypted = true;

                // For example, 100 encoded bytes that become 112 encrypted bytes make Length 112
                // while the dictionary is written.
                if (rentedBufferLength != count)
                {
                    resetter = dictionary.SetTemporaryTransparent();

                    try
                    {
                        dictionary[PdfStream.LengthEntryInfo.Key] = PdfInteger.Create(rentedBufferLength);
                    }
                    finally
                    {
                        resetter.Dispose();
                    }
                }

                // WriteDictionary runs before the stream bytes are written, and it encrypts any
                // direct strings through the same handler. The encrypted stream bytes are
                // therefore copied into their own array instead of staying in the buffer Transform
                // returned.
                if (dictionary.ContainsDirectStringDescendant())
                {
                    byte[] newByteArray = new byte[rentedBufferLength];
                    Buffer.BlockCopy(rentedBuffer, rentedBufferOffset, newByteArray, 0, rentedBufferLength);
                    buffer = new ByteArraySegment(newByteArray);
                }
                else
                {
                    // With no strings to encrypt, the handler's buffer is used directly without a
                    // copy.
                    buffer = new ByteArraySegment(rentedBufferOffset, rentedBufferOffset + rentedBufferLength, rentedBuffer);
                }
            }

            // Decoding is skipped for encrypted streams, for streams without filters, and for
            // streams whose filters cannot be decoded. For example, a filtered stream with
            // DecodeStreams on is written as its raw decoded bytes, with no Filter or DecodeParms
            // entries.
            if (Settings.DecodeStreams && value.Filters.Count > 0 && value.Filters.CanDecode && !encrypted)
            {
                buffer = value.Decode();

                // Clone the dictionary since there may exist other PdfStream
                // instances that share the same value.
                dictionary = dictionary.Clone(true);

                // Remove that entries since already decoded.
                dictionary.Remove(PdfStream.FilterEntryInfo.Key);
                dictionary.Remove(PdfStream.DecodeParmsEntryInfo.Key);

                dictionary[PdfStream.LengthEntryInfo.Key] = PdfInteger.Create(buffer.Count);
            }

            // At this point Length matches the size of buffer, the bytes about to be written.
            WriteDictionary(dictionary);

            // This runs only when nothing was decoded, so it touches the original dictionary and
            // restores the encoded size set earlier.
            if (encrypted && buffer.Count != count)
            {
                resetter = dictionary.SetTemporaryTransparent();

                try
                {
                    dictionary[PdfStream.LengthEntryInfo.Key] = PdfInteger.Create(count);
                }
                finally
                {
                    resetter.Dispose();
                }
            }

            WriteKeyword("stream");
            // The PDF format requires the stream keyword to be followed by LF or CRLF, never CR
            // alone.
            WriteEndOfLineNoCr();

            // The bytes go straight to the base stream, so the writer's position is synced to the
            // stream's afterwards. The returned resetter is not disposed, so the new position
            // stays.
            BaseStream.Write(buffer.Array, buffer.Offset, buffer.Count);
            SetPosition(BaseStream.Position);

            WriteEndOfLine();
            WriteKeyword("endstream");
        }

        /// <summary>
        /// Returns the input unchanged when encryption is off, no handler is set, or Transform
        /// returns false. Otherwise the result points into the buffer the handler returned. Null is
        /// passed where WriteStream passes the stream, since a string has none.
        /// </summary>
        protected override ByteArraySegment EncryptString(ByteArraySegment value)
        {
            if (doNotEncrypt)
                return value;

            if (securityHandler != null)
            {
                if (securityHandler.Transform(PdfStreamDataMode.Write,
                    currentObjectId,
                    value.Array,
                    value.Offset,
                    value.Count,
                    null,
                    out byte[]? rentedBuffer,
                    out int rentedBufferOffset,
                    out int rentedBufferLength))
                {
                    return new ByteArraySegment(rentedBufferOffset, rentedBufferOffset + rentedBufferLength, rentedBuffer);
                }
                else
                {
                    return value;
                }
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Returns the offset of the object's header, taken after any separating newline; this is
        /// the value a cross-reference entry records. The id is set before the value is written so
        /// strings and streams inside it are encrypted for this object, then reset to Undefined.
        /// </summary>
        internal long WriteIndirectObject(PdfIndirectObject obj)
        {
            WriteEndOfLineIfNeeded();

            long position = Position;

            OnContainerObjectWriting(obj);

            currentObjectId = obj.Id;

            WriteIndirectObjectId(obj.Id);
            WriteIndirectObjectValue(obj);
            WriteNewLineKeyword("endobj");

            currentObjectId = PdfIndirectObjectIdentifier.Undefined;

            return position;
        }

        /// <summary>
        /// For object 12, generation 0, this writes the tokens 12, 0 and obj.
        /// </summary>
        private void WriteIndirectObjectId(PdfIndirectObjectIdentifier id)
        {
            WriteInt32(id.ObjectNumber);
            WriteInt32(id.GenerationNumber);
            WriteKeyword("obj");
            WriteEndOfLineIfNeeded();
        }

        /// <summary>
        /// Returns the offset of the xref keyword, which the caller can pass to WriteFileFooter for
        /// startxref.
        /// </summary>
        internal long WriteCrossReferenceTableSection(PdfCrossReferenceSection value)
        {
            WriteEndOfLineIfNeeded();

            long position = Position;

            WriteKeyword("xref");
            WriteEndOfLine();

            foreach (PdfCrossReferenceSubsection? subsection in value)
                WriteCrossReferenceTableSubsection(subsection);

            return position;
        }

        /// <summary>
        /// The header line gives the first object number and the entry count, for example 0 and 6.
        /// FirstEntryPosition records where the fixed-width entries begin.
        /// </summary>
        private void WriteCrossReferenceTableSubsection(PdfCrossReferenceSubsection value)
        {
            WriteInt32(value.FirstObjectNumber);
            WriteSpace();
            WriteInt32(value.Count);
            WriteEndOfLine();

            value.FirstEntryPosition = Position;

            for (int i = 0, count = value.Count; i < count; i++)
            {
                WriteCrossReferenceTableEntry(value[i]);
            }
        }

        /// <summary>
        /// The offset is padded to 10 digits and the generation to 5. For example, offset 1234,
        /// generation 0, in use gives 0000001234 00000 n. Entry types other than Free and Table get
        /// no letter.
        /// </summary>
        private void WriteCrossReferenceTableEntry(PdfCrossReferenceEntry value)
        {
            WriteInt64(value.ByteOffsetOrObjectNumber, "D10");
            WriteSpace();
            WriteInt32(value.GenerationNumberOrObjectIndex, "D5");
            WriteSpace();

            switch (value.EntryType)
            {
                case PdfCrossReferenceEntryType.Free:
                    WriteByte((byte)'f');
                    break;
                case PdfCrossReferenceEntryType.Table:
                    WriteByte((byte)'n');
                    break;
            }

            WriteEndOfLine2();
        }

        internal void WriteFileTrailer(PdfDictionary trailer)
        {
            WriteNewLineKeyword("trailer");
            WriteEndOfLine();
            WriteDictionary(trailer);
        }

        /// <summary>
        /// Records where the header starts and how many bytes it takes. The binary-characters
        /// comment is written only when it is non-empty.
        /// </summary>
        internal void WriteFileHeader(PdfFileHeader header)
        {
            header.Position = Position;

            WriteComment(header.Value);
            if (!String.IsNullOrEmpty(header.BinaryCharacters))
                WriteComment(header.BinaryCharacters);

            header.Length = Position - header.Position;
        }

        /// <summary>
        /// startxref and the offset follow only for a positive xref. Zero or a negative value
        /// writes just the end-of-line and the %EOF comment.
        /// </summary>
        internal void WriteFileFooter(long xref)
        {
            if (xref > 0)
            {
                WriteNewLineKeyword("startxref");
                WriteEndOfLine();
                WriteInt64(xref);
            }

            WriteEndOfLine();
            WriteComment("%EOF");
        }

        /// <summary>
        /// The position is captured at construction, so the resetter must be created before the
        /// writer moves.
        /// </summary>
        internal struct PositionResetter : IDisposable
        {
            private readonly PdfFileWriter writer;
            private readonly long oldPosition;

            public PositionResetter(PdfFileWriter writer)
            {
                this.writer = writer;
                oldPosition = writer.Position;
            }

            public void Dispose()
            {
                writer.SetWriterPosition(oldPosition);
            }
        }

        /// <summary>
        /// The flag is captured at construction, and Dispose writes it back directly into the
        /// writer's field.
        /// </summary>
        internal struct DoNotEncryptResetter : IDisposable
        {
            private readonly PdfFileWriter writer;
            private readonly bool oldDoNotEncrypt;

            public DoNotEncryptResetter(PdfFileWriter writer)
            {
                this.writer = writer;
                oldDoNotEncrypt = writer.doNotEncrypt;
            }

            public void Dispose()
            {
                writer.doNotEncrypt = oldDoNotEncrypt;
            }
        }
    }
}
