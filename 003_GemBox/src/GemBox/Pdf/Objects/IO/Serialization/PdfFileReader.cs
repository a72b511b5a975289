/*
 * Parses a PDF file's byte-level structure on top of PdfObjectStoreReader: header and footer
 * lines, cross-reference tables, trailers, indirect objects and stream keywords. It also copies
 * stream bytes from given ranges and decrypts them through the file's security handler. Three
 * pieces of reader state steer decryption: doNotDecrypt turns it off, currentObjectId supplies the
 * identifier that string decryption passes to the handler, and an optional context defers
 * decryption of chosen hexadecimal dictionary entries. Each is changed through a disposable object
 * that remembers the earlier value, so callers scope changes with using blocks that unwind in
 * reverse order. ReadStream records only the offset and length of stream data and does not read
 * the bytes.
 */
using GemBox.Binary;
using GemBox.IO;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace GemBox.Pdf.Objects.IO.Serialization
{
    internal sealed class PdfFileReader : PdfObjectStoreReader
    {
        /// <summary>
        /// While true, ReadStreamData, IsEncrypted and DecryptString leave bytes untouched. It is
        /// changed through SetDoNotDecrypt so the earlier value comes back on Dispose.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private bool doNotDecrypt;
        /// <summary>
        /// Non-null only from SetDoNotDecryptHexadecimalStringDictionaryEntry until the context's
        /// Dispose, which clears it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private DoNotDecryptHexadecimalStringDictionaryEntryContext doNotDecryptHexadecimalStringDictionaryEntryContext;
        /// <summary>
        /// Set to the identifier parsed from an object's header while that object's value is read,
        /// and to Undefined while an indirect stream Length is resolved or a root object is read.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private PdfIndirectObjectIdentifier currentObjectId;

        internal PdfFileReader(Stream stream, PdfFileReaderSettings settings)
            : base(new SeekableByteStreamReader(stream, true), settings)
        {
        }

        public new PdfFileReaderSettings Settings => (PdfFileReaderSettings)base.Settings;

        internal ObjectContextResetter SetObjectContext(PdfFileObjectCollection value) => SetObjectContext(value, value.FileSection);
        /// <summary>
        /// The resetter is built before the flag is set because it captures the value current at
        /// its construction. Built afterwards, it would restore true.
        /// </summary>
        internal DoNotDecryptResetter SetDoNotDecrypt() { var resetter = new DoNotDecryptResetter(this); doNotDecrypt = true; return resetter; }

        /// <summary>
        /// Any context already in the field is replaced rather than nested. Disposing the returned
        /// context clears the field and re-reads the entries it was not told to keep.
        /// </summary>
        internal DoNotDecryptHexadecimalStringDictionaryEntryContext SetDoNotDecryptHexadecimalStringDictionaryEntry(PdfName[] keys) => doNotDecryptHexadecimalStringDictionaryEntryContext = new DoNotDecryptHexadecimalStringDictionaryEntryContext(this, keys);

        internal CurrentObjectIdResetter ResetCurrentObjectId() => SetCurrentObjectId(PdfIndirectObjectIdentifier.Undefined);
        private CurrentObjectIdResetter SetCurrentObjectId(PdfIndirectObjectIdentifier value) { var resetter = new CurrentObjectIdResetter(this); currentObjectId = value; return resetter; }

        /// <summary>
        /// For a listed key, the dictionary, key and start position of the value are recorded
        /// before the value is read with decryption off. Records are kept per dictionary, so a
        /// second listed key read in the same dictionary replaces the first record. Other keys are
        /// read normally.
        /// </summary>
        protected override PdfDictionaryEntry ReadHexadecimalStringDictionaryEntry(PdfDictionary dictionary, PdfName key)
        {
            if (doNotDecryptHexadecimalStringDictionaryEntryContext != null && doNotDecryptHexadecimalStringDictionaryEntryContext.IsNotDecrypted(key))
            {
                using (SetDoNotDecrypt())
                {
                    doNotDecryptHexadecimalStringDictionaryEntryContext.Add(dictionary, key, Position);
                    var entry = base.ReadHexadecimalStringDictionaryEntry(dictionary, key);
                    return entry;
                }
            }
            else
            {
                return base.ReadHexadecimalStringDictionaryEntry(dictionary, key);
            }
        }

        #region Streams

        /// <summary>
        /// The steps run in a fixed order: the data start right after the end-of-line that follows
        /// 'stream', then the declared length, then a jump past the data and its optional
        /// end-of-line, and finally a check for 'endstream'.
        /// </summary>
        protected override PdfStream ReadStream(PdfDictionary dictionary)
        {
            ReadKeyword("stream", 27);

            var stream = PdfStream.Create(dictionary);

            var streamDataPosition = GetStreamDataPosition();
            var streamDataLength = ReadStreamLength(stream);
            ReadStreamDataEnd(streamDataLength);

            // In non-strict mode, when 'endstream' is not where the declared length points, the
            // file is searched from the data start for the end pattern. The 12 is the longest
            // match the pattern allows: CR LF, the nine letters of the keyword and one delimiter.
            if (!PeekKeyword("endstream") && Settings.isNotStrict && Match(endStreamRegex, streamDataPosition, SeekOrigin.Begin, 12, BaseStream.Length - streamDataPosition, 1024, out var streamEndPosition).Success)
            {
                // The match starts at the optional end-of-line before 'endstream', so the
                // corrected length excludes that end-of-line. For data starting at 1000 with a
                // match at 1250, the Length becomes 250.
                using (dictionary.SetTemporaryTransparent())
                    dictionary[PdfStream.LengthEntryInfo.Key] = PdfInteger.Create(streamDataLength = streamEndPosition - streamDataPosition);

                SetReaderPosition(streamEndPosition);
                SkipWhiteSpacesAndComments();
            }

            ReadKeyword("endstream", 27);

            // Only the offset and length are kept here, so the stream bytes stay in the file and
            // are not read during parsing.
            stream.data = new PdfStreamData(stream.Filter, stream.DecodeParms)
            {
                source = new PdfStreamPdfFileDataSource(streamDataPosition, streamDataLength)
            };

            OnContainerObjectRead(stream);

            return stream;
        }

        /// <summary>
        /// Returns the integer value of /Length, following one indirect reference when there is
        /// one. It falls back to the stream's own Length when the entry is missing or is not an
        /// integer.
        /// </summary>
        private long ReadStreamLength(PdfStream stream)
        {
            if (stream.Dictionary.TryGetValue(PdfStream.LengthEntryInfo.Key, out var lengthBasicObject))
            {
                if (lengthBasicObject.IsIndirect)
                {
                    // The object identifier is reset while the referenced Length object is read,
                    // so the outer stream's identifier is not used for anything decrypted inside
                    // it.
                    using (ResetCurrentObjectId())
                    {
                        var indirectLength = (PdfIndirectObject)lengthBasicObject;
                        if (indirectLength.Root == null)
                            throw new InvalidPdfFileException("Stream length is indirect object and therefore stream cannot be parsed.", 464);

                        lengthBasicObject = indirectLength.Value;
                    }
                }

                if (lengthBasicObject.ObjectType == PdfBasicObjectType.Number && lengthBasicObject is PdfInteger length)
                    return length.Value;
            }

            return stream.Length;
        }

        /// <summary>
        /// Copies length bytes at position into a new array, restores the stream position, and
        /// decrypts the array unless doNotDecrypt is set or the file has no security handler.
        /// </summary>
        internal PdfStreamMemoryDataSource ReadStreamData(long position, long length, PdfStream parentStream, PdfFile file)
        {
            var stream = BaseStream;

            // The last test is written as a subtraction so that a huge length cannot overflow
            // position plus length and slip past the check.
            if (position < 0 || length < 0 || position > stream.Length || length > stream.Length - position)
                throw new InvalidPdfFileException("Stream data length exceeds the end of the PDF file.", 27);

            var readerInitialPosition = stream.Position;
            stream.Position = position;

            var data = new byte[length];
            stream.Read(data, 0, data.Length);
            stream.Position = readerInitialPosition;

            // Is decryption disabled?
            if (doNotDecrypt)
                return PdfStreamMemoryDataSource.FromArray(data);

            var securityHandler = file.SecurityHandler;
            if (securityHandler != null)
            {
                var position_ = 0;
                var count = data.Length;

                // The parent stream's indirect object identifier is passed to the handler. When
                // Transform returns false, execution falls through and the raw bytes are returned.
                if (securityHandler.Transform(PdfStreamDataMode.Read, parentStream.IndirectParent.Id, data, position_, count, parentStream, out var decryptedData, out var decryptedPosition, out var decryptedCount))
                {
                    if (decryptedCount != count)
                    {
                        // Store new length because it is required when saving.
                        using (parentStream.Dictionary.SetTemporaryTransparent())
                            parentStream.Dictionary[PdfStream.LengthEntryInfo.Key] = PdfInteger.Create(decryptedCount);
                    }

                    if (decryptedData != data)
                    {
                        // In case length has increased, allocate new array to decrypt into.
                        if (decryptedCount <= count)
                        {
                            // If already allocated array has enough length, use it.
                            Buffer.BlockCopy(decryptedData, decryptedPosition, data, position_, decryptedCount);
                            // For example, with count 48 and a separate 32-byte result, the 32
                            // bytes are copied into data[0..32) and the segment becomes 0 to 32.
                            count = decryptedCount;
                        }
                        else
                        {
                            // A result longer than the encrypted bytes cannot fit in the array
                            // that held them, so a new array of exactly decryptedCount bytes is
                            // used.
                            var decryptedBlockData = new byte[decryptedCount];
                            Buffer.BlockCopy(decryptedData, decryptedPosition, decryptedBlockData, 0, decryptedCount);

                            data = decryptedBlockData;
                            count = decryptedCount;
                        }
                    }
                    else
                    {
                        // The handler worked in place, so the segment just adopts its offset and
                        // count. For example, offset 16 and count 32 give the segment 16 to 48.
                        position_ = decryptedPosition;
                        count = decryptedCount;
                    }

                    return PdfStreamMemoryDataSource.FromArraySegment(new ByteArraySegment(position_, position_ + count, data));
                }
            }

            return PdfStreamMemoryDataSource.FromArray(data);
        }

        /// <summary>
        /// Returns false whenever decryption is disabled or the file has no security handler.
        /// Otherwise the handler decides for the given stream.
        /// </summary>
        internal bool IsEncrypted(PdfStream parentStream, PdfFile file)
        {
            // Is decryption disabled?
            if (doNotDecrypt)
                return false;

            var securityHandler = file.SecurityHandler;
            return securityHandler != null && securityHandler.IsEncrypted(parentStream);
        }

        protected override ByteArrayRefSegment DecryptString(ByteArrayRefSegment value)
        {
            // Is decryption disabled?
            if (doNotDecrypt)
                return value;

            // The handler comes from the file of the section that owns the entry being read.
            var securityHandler = ParentEntryFileSection.File.SecurityHandler;
            if (securityHandler != null)
            {
                var data = value.ArrayRef.Array;
                var offset = value.Offset;
                var count = value.NextOffset - value.Offset;

                // The identifier is the currentObjectId in effect, so strings are decrypted with
                // the object being read unless an enclosing scope has changed it.
                if (securityHandler.Transform(PdfStreamDataMode.Read, currentObjectId, data, offset, count, null, out var decryptedData, out var decryptedOffset, out var decryptedCount))
                {
                    // When the handler decrypts in place without moving the segment, the original
                    // segment already holds the plaintext.
                    if (decryptedData != data || decryptedOffset != offset || decryptedCount != count)
                        return ReplaceLastBufferedString(value, decryptedData, decryptedOffset, decryptedCount);
                }
            }

            return value;
        }

        /// <summary>
        /// Finds the first data byte after the 'stream' keyword. For "stream\r\n" both modes
        /// consume CR and LF and return the position after LF. For a lone CR followed by data,
        /// non-strict mode returns right after the CR, while strict mode passes the data's first
        /// byte to ReplaceNextCharacter.
        /// </summary>
        private long GetStreamDataPosition()
        {
            while (true)
            {
                var b = PeekByte();

                switch (b)
                {
                    case PdfConstants.CarriageReturn:
                        ReadByte();

                        // In strict mode the loop always runs again, so the next byte must be LF
                        // to reach a return.
                        if (!Settings.isNotStrict || PeekByte() == PdfConstants.LineFeed)
                            continue;

                        return Position;

                    case PdfConstants.LineFeed:
                        ReadByte();
                        return Position;

                    // Spaces before the end-of-line are skipped only in non-strict mode. In strict
                    // mode they fall through to ReplaceNextCharacter.
                    case PdfConstants.Space:
                        if (Settings.isNotStrict)
                        {
                            SkipSpaces();
                            continue;
                        }
                        break;
                }

                // Any other byte goes to ReplaceNextCharacter with the end-of-line bytes it may be
                // replaced by, and the loop then examines the byte again.
                ReplaceNextCharacter("The keyword 'stream' that follows the stream dictionary must be followed by an end-of-line marker consisting of either a CARRIAGE RETURN and a LINE FEED or just a LINE FEED, and not by a CARRIAGE RETURN alone.", PeekByte(), "\n\r", 27);
            }
        }

        /// <summary>
        /// Jumps over the declared data and consumes at most one end-of-line there, LF, CR or CR
        /// LF, so ReadStream can check for 'endstream' next.
        /// </summary>
        private void ReadStreamDataEnd(long streamDataLength)
        {
            SetReaderPosition(Position + streamDataLength);

            // Make sure to move position after end-of-line by checking whether current character is an line-feed or carriage return.

            switch (PeekByte())
            {
                case PdfConstants.LineFeed:
                    ReadByte();
                    return;

                case PdfConstants.CarriageReturn:
                    ReadByte();
                    if (PeekByte() == PdfConstants.LineFeed)
                        ReadByte();
                    return;
            }
        }

        #endregion

        #region Indirect objects

        /// <summary>
        /// The reader position is moved only for this read and the object's context is set for it.
        /// In non-strict mode the closing 'endobj' is not required.
        /// </summary>
        internal void ReadIndirectObject(long position, PdfIndirectObject obj)
        {
            using (SetObjectContext(obj))
            using (SetPosition(position))
                ReadIndirectObject(obj, skipEndObj: Settings.isNotStrict);
        }

        /// <summary>
        /// The current object identifier is reset for the whole read, whether or not this is a root
        /// object.
        /// </summary>
        internal void ReadRootIndirectObject(long position, PdfIndirectObject obj, bool isRoot = true)
        {
            using (ResetCurrentObjectId())
            {
                if (isRoot)
                {
                    // Unlike the non-root branch, this SetPosition is not scoped by using, so the
                    // reader is left after the parsed 'endobj'. The keyword is always required
                    // here.
                    SetPosition(position);
                    ReadIndirectObject(obj, skipEndObj: false);
                }
                else
                {
                    using (SetPosition(position))
                        ReadIndirectObject(obj, skipEndObj: Settings.isNotStrict);
                }
            }
        }

        private void ReadIndirectObject(PdfIndirectObject obj, bool skipEndObj)
        {
            // The parsed identifier stays current while the value is read, so strings inside the
            // object are decrypted with it. It is restored once the object is complete.
            using (SetCurrentObjectId(ReadIndirectObjectId()))
            {
                SkipWhiteSpacesAndComments();
                obj.SetInitialValue(ReadIndirectObjectValue(obj, true));

                if (!skipEndObj)
                {
                    SkipWhiteSpacesAndComments();
                    ReadKeyword("endobj", 29);
                }

                OnContainerObjectRead(obj);
            }
        }

        internal PdfIndirectObjectIdentifier ReadIndirectObjectId(long position)
        {
            using (SetPosition(position))
                return ReadIndirectObjectId();
        }

        /// <summary>
        /// Parses "number generation obj". Leading whitespace and comments are skipped only in
        /// non-strict mode.
        /// </summary>
        internal PdfIndirectObjectIdentifier ReadIndirectObjectId()
        {
            if (Settings.isNotStrict)
                SkipWhiteSpacesAndComments();

            var number = ReadObjectIdentifierNumber();
            SkipWhiteSpacesAndComments();
            var generationNumber = ReadObjectIdentifierNumber();

            SkipWhiteSpacesAndComments();
            ReadKeyword("obj", 29);

            return new PdfIndirectObjectIdentifier(number, generationNumber);
        }

        #endregion

        #region File

        /// <summary>
        /// Reads the 'xref' keyword and then subsection headers for as long as the next byte is a
        /// digit. Entries are not parsed here: the reader jumps over them, and each subsection
        /// keeps the position of its first entry.
        /// </summary>
        internal PdfCrossReferenceSection ReadCrossReferenceTableSection()
        {
            // A standard entry is 20 bytes: 10 offset digits, a space, 5 generation digits, a
            // space, the type letter and a two-byte end-of-line.
            var maxEntryLength = 20;

            SkipWhiteSpacesAndComments();
            ReadKeyword(PdfConstants.XrefKeyword, 48);
            SkipWhiteSpacesAndComments();

            var subsections = new List<PdfCrossReferenceSubsection>();

            while (true)
            {
                var b = PeekByte();
                // The unsigned cast makes bytes below '0' wrap to large values, so one comparison
                // rejects every non-digit. For '/' the difference is -1, which becomes 4294967295.
                if (((uint) (b - PdfConstants.Digit0)) > 9)
                {
                    // Return if not a digit.
                    break;
                }

                var subsection = ReadCrossReferenceTableSubsection();
                subsections.Add(subsection);

                if (Settings.isNotStrict && subsection.Count > 0)
                {
                    for (var i = 0; i < subsection.Count; i++)
                    {
                        // Byte 18 of an entry is the first byte after the type letter
                        // (10+1+5+1+1). An LF there marks a 19-byte entry with a single-byte
                        // end-of-line.
                        using (SetPosition(Position + 18))
                        {
                            if (PeekByte() == PdfConstants.LineFeed)
                            {
                                // Once an entry is 19 bytes long, later entries are assumed to be
                                // 19 until one shows a different byte at offset 18. The value
                                // passed to the section is therefore the length in effect for the
                                // last entry.
                                subsection.SetEntryLength(i, maxEntryLength = 19);
                            }
                            else if (maxEntryLength == 19)
                            {
                                maxEntryLength = 20;
                            }
                        }

                        SetReaderPosition(Position + maxEntryLength);
                    }
                }
                else
                {
                    // The long cast keeps a large count from overflowing int arithmetic.
                    SetReaderPosition(Position + (long)maxEntryLength * subsection.Count);
                }
            }

            // At least Acrobat Reader 9 and Nitro PDF Pro 8 seems to skip non-compliant zero entry and use standard.
            if (Settings.isNotStrict && subsections.Count > 0 && subsections[0].FirstObjectNumber == 1)
            {
                var subsection = subsections[0];

                PdfCrossReferenceEntry entry;
                // When a table starts at object 1 but its first entry is the free entry 0 65535 f,
                // the subsection is renumbered to start at 0. For example, "1 5" becomes a
                // subsection from 0 with the same five entries and position.
                subsection.SetEntry(0, entry = ReadCrossReferenceTableEntry(subsection.FirstEntryPosition));

                if (entry.EntryType == PdfCrossReferenceEntryType.Free && entry.ByteOffsetOrObjectNumber == 0 && entry.generationNumberOrObjectIndex == 65535)
                    subsections[0] = new PdfCrossReferenceSubsection(0, subsection.Count, subsection.FirstEntryPosition);
            }

            return new PdfCrossReferenceSection(subsections, true, maxEntryLength);
        }

        /// <summary>
        /// The first number must end with one space. The count may end with any PDF whitespace or
        /// '%', and whatever whitespace and comments follow it are skipped, so Position is the
        /// first entry.
        /// </summary>
        private PdfCrossReferenceSubsection ReadCrossReferenceTableSubsection()
        {
            var firstObjectNumber = ReadInt32(" ", "Invalid character was detected while reading a PDF cross-reference table subsection.", 48);
            ReadSpace("Invalid character was detected while reading a PDF cross-reference table subsection.", 48);

            var count = ReadInt32("\0\t\n\f\r %", "Invalid character was detected while reading a PDF cross-reference table subsection.", 48);
            SkipWhiteSpacesAndComments();

            return new PdfCrossReferenceSubsection(firstObjectNumber, count, Position);
        }

        internal PdfCrossReferenceEntry ReadCrossReferenceTableEntry(long position)
        {
            using (SetPosition(position))
                return ReadCrossReferenceTableEntry();
        }

        /// <summary>
        /// Reads a fixed-width entry. For "0000000017 00000 n", the offset is 17, the generation is
        /// 0 and the type is Table.
        /// </summary>
        private PdfCrossReferenceEntry ReadCrossReferenceTableEntry()
        {
            long byteOffset = 0;
            for (var i = 0; i < 10; i++)
                byteOffset = 10 * byteOffset + ReadCrossReferenceTableEntryDigit();
            ReadCrossReferenceTableEntrySpace();

            var gen = 0;
            for (var i = 0; i < 5; i++)
                gen = 10 * gen + ReadCrossReferenceTableEntryDigit();
            ReadCrossReferenceTableEntrySpace();

            var entryType = ReadCrossReferenceTableEntryType();
            ReadCrossReferenceTableEntryEndOfLine();

            return new PdfCrossReferenceEntry(entryType, byteOffset, gen);
        }

        /// <summary>
        /// Non-digits go to ReplaceNextCharacter and the byte is examined again until a digit can
        /// be consumed.
        /// </summary>
        private int ReadCrossReferenceTableEntryDigit()
        {
            while (true)
            {
                var b = PeekByte();
                if (((uint) (b - PdfConstants.Digit0)) <= 9)
                    return ReadByte() - PdfConstants.Digit0;

                ReplaceNextCharacter("Invalid character was detected while reading a PDF cross-reference table entry.", PeekByte(), "0123456789", 49);
            }
        }

        private void ReadCrossReferenceTableEntrySpace() => ReadSpace("Invalid character was detected while reading a PDF cross-reference table entry.", 49);

        private PdfCrossReferenceEntryType ReadCrossReferenceTableEntryType()
        {
            while (true)
            {
                switch (PeekByte())
                {
                    case PdfConstants.LowercaseF:
                        ReadByte();
                        return PdfCrossReferenceEntryType.Free;

                    case PdfConstants.LowercaseN:
                        ReadByte();
                        return PdfCrossReferenceEntryType.Table;

                    default:
                        ReplaceNextCharacter("Invalid character was detected while reading a PDF cross-reference table entry.", PeekByte(), "nf", 49);
                        break;
                }
            }
        }

        /// <summary>
        /// Accepts " \r", " \n", "\r\n" and "\r\r" as the two-byte end-of-line. A lone "\n" is
        /// accepted only in non-strict mode. firstByte remembers the first end-of-line byte, and
        /// zero means none has been read yet.
        /// </summary>
        private void ReadCrossReferenceTableEntryEndOfLine()
        {
            var firstByte = 0;

            while (true)
            {
                switch (PeekByte())
                {
                    case PdfConstants.CarriageReturn:
                        if (firstByte == PdfConstants.Null)
                        {
                            firstByte = ReadByte();
                            break;
                        }

                        // A CR as the second byte completes the end-of-line only after a space or
                        // a CR.
                        if (firstByte == PdfConstants.Space || firstByte == PdfConstants.CarriageReturn)
                        {
                            ReadByte();
                            return;
                        }

                        ReplaceNextCharacter("Invalid character was detected while reading a PDF cross-reference table entry.", PeekByte(), "\n", 49);
                        break;

                    case PdfConstants.LineFeed:
                        // In strict mode an LF cannot be the first end-of-line byte because the
                        // entry must keep two end-of-line bytes.
                        if (firstByte == PdfConstants.Null && !Settings.isNotStrict)
                        {
                            ReplaceNextCharacter("Invalid character was detected while reading a PDF cross-reference table entry.", PeekByte(), " \r", 49);
                            break;
                        }

                        ReadByte();
                        return;

                    case PdfConstants.Space:
                        if (firstByte == PdfConstants.Null)
                        {
                            firstByte = ReadByte();
                            break;
                        }

                        // A second space is rejected, and only LF or CR are offered in its place.
                        ReplaceNextCharacter("Invalid character was detected while reading a PDF cross-reference table entry.", PeekByte(), firstByte == PdfConstants.Space ? "\n\r" : "\n", 49);
                        break;

                    default:
                        ReplaceNextCharacter("Invalid character was detected while reading a PDF cross-reference table entry.", PeekByte(), firstByte == PdfConstants.Space ? "\n\r" : firstByte == PdfConstants.Null ? " \r\n" : "\n", 49);
                        break;
                }
            }
        }

        /// <summary>
        /// Requires 'trailer' followed by '&lt;&lt;' and then parses the dictionary body.
        /// Whitespace before the keyword is skipped only in non-strict mode.
        /// </summary>
        internal PdfDictionary ReadFileTrailer()
        {
            if (Settings.isNotStrict)
                SkipWhiteSpacesAndComments();

            ReadKeyword(PdfConstants.TrailerKeyword, 50);
            SkipWhiteSpacesAndComments();

            ReadCharacter('<', "PDF file trailer dictionary must start with keyword 'trailer' and dictionary start sequence '<<'.", 50);
            ReadCharacter('<', "PDF file trailer dictionary must start with keyword 'trailer' and dictionary start sequence '<<'.", 50);

            return ReadDictionaryContent();
        }

        /// <summary>
        /// Matches the header line at the start of the first line that follows it with an
        /// end-of-line, taking single-digit major and minor versions. The relaxed form also allows
        /// any characters before that end-of-line.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly Regex fileHeaderRegex = RegexHelper.Create(@"%((PDF-(?<major>\d)\.(?<minor>\d))|(!PS−Adobe−\d\.\d PDF−(?<major>\d)\.(?<minor>\d)))(?=\r\n|\n|\r)", RegexOptions.ExplicitCapture | RegexOptions.CultureInvariant);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly Regex fileHeaderRelaxedRegex = RegexHelper.Create(@"%((PDF-(?<major>\d)\.(?<minor>\d))|(!PS−Adobe−\d\.\d PDF−(?<major>\d)\.(?<minor>\d)))[^\r\n]*(?=\r\n|\n|\r)", RegexOptions.ExplicitCapture | RegexOptions.CultureInvariant);

        /// <summary>
        /// The header is searched for in the first 1024 bytes, so it need not be at offset 0. Value
        /// drops the leading '%'. Length counts from the match start and includes the following
        /// comment line only when IsBinaryCharacters accepts it.
        /// </summary>
        internal PdfFileHeader ReadFileHeader(Regex fileHeaderRegex)
        {
            var fileHeaderMatch = Match(fileHeaderRegex, 0, SeekOrigin.Begin, 24, 1024, 1024, out var position);
            if (!fileHeaderMatch.Success)
                throw new InvalidPdfFileException("PDF file does not contain a valid PDF file header line (%PDF-N.n) in the first 1024 bytes.", 47);

            var fileHeader = new PdfFileHeader
            {
                Value = fileHeaderMatch.Value.Substring(1),
                // MajorVersion and MinorVersion are already validated in regular expression.
                MajorVersion = fileHeaderMatch.Groups["major"].Value[0] - PdfConstants.Digit0,
                MinorVersion = fileHeaderMatch.Groups["minor"].Value[0] - PdfConstants.Digit0
            };

            // The reader is moved past the header and its end-of-line so that ReadComment sees the
            // next line.
            SetReaderPosition(position + fileHeaderMatch.Length);
            SkipEndOfLine();

            var binaryCharactersPosition = Position;
            var binaryComment = ReadComment();
            if (PdfFileHeader.IsBinaryCharacters(binaryComment))
            {
                fileHeader.BinaryCharacters = binaryComment;
                fileHeader.Length = Position - position;
            }
            else
            {
                fileHeader.BinaryCharacters = string.Empty;
                // When the next comment is not binary characters, the header length stops before
                // that comment, even though the reader has already consumed it.
                fileHeader.Length = binaryCharactersPosition - position;
            }

            fileHeader.Position = position;
            return fileHeader;
        }

        internal PdfFileHeader ReadFileHeader() => ReadFileHeader(Settings.isNotStrict ? fileHeaderRelaxedRegex : fileHeaderRegex);

        /// <summary>
        /// RightToLeft makes the search begin at the end of the file, so the last footer in the
        /// file is found. The offset is limited to 18 digits after any leading zeros, so it fits a
        /// long.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly Regex fileFooterRegex = RegexHelper.Create(@"(\r\n|\n|\r)startxref(\r\n|\n|\r)0*(?<offset>\d{1,18})(\r\n|\n|\r)%%EOF(\z|\r\n|\n|\r)", RegexOptions.ExplicitCapture | RegexOptions.RightToLeft | RegexOptions.CultureInvariant);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly Regex fileFooterRelaxedRegex = RegexHelper.Create(@"(\r\n|\n|\r)startxref(\r\n|\n|\r| )+0*(?<offset>\d{1,18})[ ]*(\r\n|\n|\r)+%%EOF", RegexOptions.ExplicitCapture | RegexOptions.RightToLeft | RegexOptions.CultureInvariant);

        /// <summary>
        /// Returns null without consuming the keyword when the next non-whitespace byte is not 's'.
        /// Otherwise it reads the offset after 'startxref' and the comment line that follows.
        /// </summary>
        internal long? ReadFileFooter()
        {
            SkipWhiteSpacesAndComments();

            if (PeekByte() == PdfConstants.LowercaseS)
            {
                ReadKeyword(PdfConstants.StartxrefKeyword, 50);

                // Non-strict mode accepts any mix of spaces and end-of-lines between the keyword
                // and the number. Strict mode accepts exactly one end-of-line.
                if (Settings.isNotStrict)
                {
                    bool shouldContinue;
                    do
                    {
                        switch (PeekByte())
                        {
                            case PdfConstants.Space:
                                shouldContinue = true;
                                SkipSpaces();
                                break;

                            case PdfConstants.CarriageReturn:
                            case PdfConstants.LineFeed:
                                shouldContinue = true;
                                SkipEndOfLine();
                                break;

                            default:
                                shouldContinue = false;
                                break;
                        }
                    }
                    while (shouldContinue);
                }
                else
                {
                    SkipEndOfLine();
                }

                // In non-strict mode a space may end the number, and trailing spaces and extra
                // end-of-lines are then skipped before the comment.
                var crossReferenceStartPosition = ReadInt64(Settings.isNotStrict ? " \r\n" : "\r\n", "Invalid character was detected while reading a number.", 50);

                if (Settings.isNotStrict)
                    SkipSpaces();

                SkipEndOfLine();
                if (Settings.isNotStrict)
                {
                    while (PeekByte() == PdfConstants.CarriageReturn || PeekByte() == PdfConstants.LineFeed)
                        SkipEndOfLine();
                }

                ReadComment();

                return crossReferenceStartPosition;
            }
            else
            {
                return null;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly Regex endStreamRegex = RegexHelper.Create(@"(\n|\r\n)?endstream(\0|\t|\n|\f|\r| )", RegexOptions.CultureInvariant);

        internal long TryGetLastCrossReferenceSectionStart()
        {
            var regex = Settings.isNotStrict ? fileFooterRelaxedRegex : fileFooterRegex;
            // In strict mode only the last 1057 bytes are searched. The relaxed search may scan
            // back over the whole file.
            var searchLength = Settings.isNotStrict ? long.MaxValue : 1057;

            var match = Match(regex, 0, SeekOrigin.End, 40, searchLength, 1057, out _);
            if (!match.Success)
                return -1;

            // NumberStyles.None allows digits only, which is all the offset group can hold.
            return long.Parse(match.Groups["offset"].Value, NumberStyles.None, NumberFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Same as TryGetLastCrossReferenceSectionStart, but a missing footer becomes
        /// InvalidPdfFileException instead of -1.
        /// </summary>
        internal long GetLastCrossReferenceSectionStart()
        {
            var position = TryGetLastCrossReferenceSectionStart();
            if (position < 0)
                throw new InvalidPdfFileException("PDF file does not contain a valid PDF file footer lines (startxref, Byte_offset_of_last_cross-reference_section and %%EOF) in the last 1024 bytes.", 50);

            return position;
        }

        /// <summary>
        /// Runs a regex search on the base stream starting at seekOffset from seekOrigin. The
        /// position of the match start comes back in position. The reader position is restored when
        /// the using scope ends, so callers must move the reader themselves.
        /// </summary>
        private Match Match(Regex regex, long seekOffset, SeekOrigin seekOrigin, int matchMaxLength, long searchLength, int bufferLength, out long position)
        {
            using (SetPosition(Position))
            {
                var stream = BaseStream;
                stream.Seek(-1, SeekOrigin.Current);
                stream.Seek(seekOffset, seekOrigin);
                return stream.Match(regex, matchMaxLength, searchLength, bufferLength, out position);
            }
        }

        #endregion

        #region Resetter structs

        /// <summary>
        /// Captures the flag at construction and restores it on Dispose, which lets nested using
        /// scopes unwind correctly.
        /// </summary>
        internal readonly struct DoNotDecryptResetter : IDisposable
        {
            private readonly PdfFileReader reader;
            private readonly bool oldDoNotDecrypt;

            public DoNotDecryptResetter(PdfFileReader reader)
            {
                this.reader = reader;
                this.oldDoNotDecrypt = reader.doNotDecrypt;
            }

            public void Dispose() => reader.doNotDecrypt = oldDoNotDecrypt;
        }

        /// <summary>
        /// Holds deferred hexadecimal entries that were read without decryption. Entries marked
        /// through Mark stay as read, and Dispose re-reads every other recorded entry from its
        /// saved position with decryption allowed.
        /// </summary>
        internal sealed class DoNotDecryptHexadecimalStringDictionaryEntryContext : IDisposable
        {
            private readonly PdfFileReader reader;
            private readonly PdfName[] keys;
            private readonly Dictionary<PdfDictionary, EntryInfo> entries = new Dictionary<PdfDictionary, EntryInfo>();

            public DoNotDecryptHexadecimalStringDictionaryEntryContext(PdfFileReader reader, PdfName[] keys)
            {
                this.reader = reader;
                this.keys = keys;
            }

            internal bool IsNotDecrypted(PdfName key)
            {
                var length = keys.Length;
                for (var i = 0; i < length; i++)
                {
                    if (key.Equals(keys[i]))
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Only one record is kept per dictionary, and a later Add for the same dictionary
            /// replaces it.
            /// </summary>
            internal void Add(PdfDictionary dictionary, PdfName key, long position) => entries[dictionary] = new EntryInfo(key, position);

            /// <summary>
            /// Marks the record only when the dictionary has one and its key matches. A null
            /// dictionary or another key leaves the records unchanged.
            /// </summary>
            public void Mark(PdfDictionary dictionary, PdfName key)
            {
                if (dictionary != null)
                {
                    if (entries.TryGetValue(dictionary, out var entry))
                    {
                        if (entry.Key.Equals(key))
                            entry.Marked = true;
                    }
                }
            }

            #region IDisposable
            public void Dispose()
            {
                // The field is cleared first so the re-reads below go down the normal path of
                // ReadHexadecimalStringDictionaryEntry instead of being recorded and read
                // undecrypted again.
                reader.doNotDecryptHexadecimalStringDictionaryEntryContext = null;

                foreach (var keyValuePair in entries)
                {
                    var entry = keyValuePair.Value;
                    if (entry.Marked)
                        continue;

                    var dictionary = keyValuePair.Key;
                    var parentObject = dictionary.IndirectRoot;

                    // Each re-read uses the identifier and object context of the dictionary's
                    // indirect root, since DecryptString needs the owning object's identifier. The
                    // recorded position is restored afterwards.
                    using (dictionary.SetTemporaryTransparent())
                    using (reader.SetPosition(entry.Position))
                    using (reader.SetCurrentObjectId(parentObject.Id))
                    using (reader.SetObjectContext(parentObject))
                    {
                        var newEntry = reader.ReadHexadecimalStringDictionaryEntry(dictionary, entry.Key);
                        dictionary[newEntry.Key] = newEntry.Value;
                    }
                }
            }

            /// <summary>
            /// A class rather than a struct, so setting Marked on the instance from TryGetValue
            /// changes the stored record instead of a copy.
            /// </summary>
            private sealed class EntryInfo
            {
                public readonly PdfName Key;
                public readonly long Position;

                public bool Marked;

                public EntryInfo(PdfName key, long position)
                {
                    Key = key;
                    Position = position;
                }
            }
            #endregion
        }

        /// <summary>
        /// Captures currentObjectId at construction and restores it on Dispose. SetCurrentObjectId
        /// therefore creates it before assigning the new identifier.
        /// </summary>
        internal readonly struct CurrentObjectIdResetter : IDisposable
        {
            private readonly PdfFileReader reader;
            private readonly PdfIndirectObjectIdentifier oldObjectId;

            public CurrentObjectIdResetter(PdfFileReader reader)
            {
                this.reader = reader;
                this.oldObjectId = reader.currentObjectId;
            }

            public void Dispose() => reader.currentObjectId = oldObjectId;
        }

        #endregion 
    }
}
