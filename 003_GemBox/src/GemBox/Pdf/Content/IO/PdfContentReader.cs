/*
 * Parses a sequence of decoded PDF content streams as one input, collecting operands until an
 * operator keyword appears and then handing the operator and its operands to the content context.
 * The constructor opens the first stream. When a stream runs out, PeekEOF switches to the next one
 * and sets a flag so that Read tells the context about the break. Inline images (BI … ID … EI) are
 * read into a dictionary with short keys expanded, plus a stream holding the raw bytes, and that
 * stream is added as an operand of BI. The context can ask for the current position through an
 * event, and it can request disposal, which also disposes the context.
 */
using GemBox.Binary;
using GemBox.IO;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;
using GemBox.Pdf.Objects.IO.Serialization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace GemBox.Pdf.Content.IO
{
    internal sealed class PdfContentReader : PdfReader
    {
        /// <summary>
        /// Current is the stream being read at the moment, and it is reported in line info.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IEnumerator<PdfStream> contentEnumerator;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IPdfBasicContentContext context;

        /// <summary>
        /// Holds the operands read since the last operator and is reused for every operation.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly OperandList operands = new OperandList();

        /// <summary>
        /// Holds the bytes of the current operator packed together, first byte lowest. Read resets
        /// it to zero after ReadOperator, so it is nonzero only while an operator is being scanned.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int operatorCode;

        /// <summary>
        /// Set by PeekEOF when reading crosses into the next stream, so Read can report the break
        /// once the current token has been handled.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool breakStream;

        /// <summary>
        /// If the enumerator is empty, Stream.Null is read, so Read ends at once. The handlers
        /// attached here are detached in Dispose.
        /// </summary>
        internal PdfContentReader(IEnumerator<PdfStream> contentEnumerator, IPdfBasicContentContext context, PdfContentReaderSettings settings) : base(CreateStreamReader(contentEnumerator.MoveNext() ? contentEnumerator.Current.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default) : Stream.Null), settings)
        {
            this.contentEnumerator = contentEnumerator;
            this.context = context;
            this.context.LineInfoRequested += OnLineInfoRequested;
            this.context.DisposeRequested += OnDisposeRequested;
        }

        private static IByteStreamReader CreateStreamReader(Stream stream)
        {
            return new NonSeekableByteStreamReader(stream, false);
        }

        private void OnLineInfoRequested(object sender, PdfStreamLineInfoRequestedEventArgs e)
        {
            // Reports the stream that is being read together with the reader's current position in
            // it.
            e.LineInfo = new PdfStreamLineInfo(contentEnumerator.Current, BaseStream, Position, LineNumber, LinePosition);
        }

        private void OnDisposeRequested(object sender, EventArgs e)
        {
            Dispose();
        }

        public void Read()
        {
            for (;;)
            {
                SkipWhiteSpacesAndComments();

                int cur = PeekByte();

                if (cur == -1)
                    break;

                // Once whitespace and comments are skipped, a delimiter (such as /, (, [ or <) or
                // the start of a number begins an operand, and any other byte begins an operator
                // keyword. For example, "1 0 0 1 50 50 cm" gives six operands and then cm.
                if (PdfCharInfo.IsNotRegular(cur) || PdfCharInfo.IsNumberStart(cur))
                {
                    operands.Add(ReadObject(false));
                }
                else
                {
                    var @operator = ReadOperator();

                    // Clearing the code before the operation runs lets PeekEOF tell leftover
                    // operands apart from an operator that is still being scanned.
                    operatorCode = default;

                    ReadOperation(@operator);
                }

                if (breakStream)
                {
                    context.BreakStream();
                    breakStream = false;
                }
            }

            // Runs only after the last stream is exhausted.
            Settings.TrimBuffers();
        }

        /// <summary>
        /// Keywords of up to three bytes are packed into an int and cast to the operator enum. For
        /// example, "Tj" packs 'T' in the low byte and 'j' in the next one. Keywords of four or
        /// more bytes are copied into textBuilder and return -1, which ReadOperation treats as a
        /// literal keyword.
        /// </summary>
        private PdfContentOperator ReadOperator()
        {
            operatorCode = PeekByte();
            ReadByte();

            int next = PeekByte();

            if (PdfCharInfo.IsNotRegular(next))
                return (PdfContentOperator) operatorCode;

            operatorCode |= next << 8;
            ReadByte();

            next = PeekByte();

            if (PdfCharInfo.IsNotRegular(next))
                return (PdfContentOperator) operatorCode;

            operatorCode |= next << 16;
            ReadByte();
            next = PeekByte();

            if (PdfCharInfo.IsNotRegular(next))
                return (PdfContentOperator) operatorCode;

            // next has only been peeked at this point, so the ReadByte at the start of the loop
            // consumes it.
            textBuilder
                .Append((char) (operatorCode & 0xFF))
                .Append((char) ((operatorCode >> 8) & 0xFF))
                .Append((char) (operatorCode >> 16))
                .Append((char) next);

            for (;;)
            {
                ReadByte();

                next = PeekByte();

                if (PdfCharInfo.IsNotRegular(next))
                    break;

                textBuilder.Append((char) next);
            }

            return (PdfContentOperator) (-1);
        }

        private void ReadOperation(PdfContentOperator @operator)
        {
            // The inline image is read before the operation runs, so BI receives the image stream
            // as its last operand.
            if (@operator == PdfContentOperator.BI)
                operands.Add(ReadInlineImage());

            if (!PdfContentOperationInfoHelper.ExecuteReadOperation(context, @operator, operands))
            {
                // A positive code is an operator that could not be executed and is reported under
                // its packed name. A negative code means the keyword text is waiting in
                // textBuilder.
                if (@operator > 0)
                    ReadUnknownOperation((int) @operator);
                else
                {
                    // A literal keyword is kept as a value for the next operation.
                    ReadUnknownOperation();
                    return;
                }
            }

            // Operands belong to one operation only, so they are dropped after it runs or is
            // reported.
            operands.Clear();
        }

        private PdfStream ReadInlineImage()
        {
            return ReadInlineImageData(ReadInlineImageDictionary());
        }

        /// <summary>
        /// Reads /Key value pairs until the ID keyword. After ReplaceNextCharacter is called, the
        /// loop examines the input again.
        /// </summary>
        private PdfDictionary ReadInlineImageDictionary()
        {
            var dictionary = PdfDictionary.Create();

            for (;;)
            {
                SkipWhiteSpacesAndComments();

                switch (PeekByte())
                {
                    case -1:
                        ReplaceNextCharacter("End-of-file was reached before inline image dictionary was read entirely.", PeekByte(), "I", 222);
                        continue;
                    case 0x2F: // /
                        PdfDictionaryEntry entry = ReadDictionaryEntry(dictionary);

                        // A short key such as /W becomes /Width, unless the full key is already in
                        // the dictionary. In that case the short key is kept as it is.
                        if (inlineImageEntries.TryGetValue(entry.Key, out PdfName name) && !dictionary.ContainsKey(name))
                            entry = new PdfDictionaryEntry(name, entry.Value);

                        dictionary.Add(entry);
                        continue;
                    case 0x49: // I
                        ReadByte();

                        if (PeekByte() != 0x44) // D
                            ReplaceNextCharacter("Missing 'D' character to end the reading of inline image dictionary (ID operator).", PeekByte(), "D", 222);

                        ReadByte();

                        if (!PdfCharInfo.IsWhiteSpace(PeekByte()))
                            ReplaceNextCharacter("Missing whitespace character to end the reading of inline image dictionary (ID operator).", PeekByte(), "\0\t\n\f\r ", 222);

                        // ID is followed by a single whitespace byte. In non-strict mode a CR LF
                        // pair after ID is consumed as one separator.
                        if ((ReadByte() == '\r') && Settings.isNotStrict && (PeekByte() == '\n'))
                            ReadByte();

                        NormalizeInlineImageDictionary(dictionary);
                        OnContainerObjectRead(dictionary);

                        return dictionary;
                    default:
                        ReplaceNextCharacter("Invalid character was detected while reading an inline image dictionary.", PeekByte(), "I\0\t\n\f\r %/", 222);
                        break;
                }
            }
        }

        /// <summary>
        /// Marks the dictionary as an image XObject and expands short colour space names, including
        /// those inside arrays. For example, [/I /RGB 255 &lt;…&gt;] becomes [/Indexed /DeviceRGB
        /// 255 &lt;…&gt;].
        /// </summary>
        private static void NormalizeInlineImageDictionary(PdfDictionary dictionary)
        {
            dictionary.SetTypeValue(PdfObjectType.XObject, true, PdfObjectType.XObject);
            dictionary.SetSubtypeValue(PdfObjectType.Image, true, false, PdfObjectType.Image);

            if (dictionary[PdfImage.ColorSpaceEntryInfo] is { } colorSpace)
            {
                switch (colorSpace.ObjectType)
                {
                    case PdfBasicObjectType.Name:
                        if (inlineImageColorSpaces.TryGetValue((PdfName) colorSpace, out PdfName name))
                            dictionary[PdfImage.ColorSpaceEntryInfo] = name;

                        break;
                    case PdfBasicObjectType.Array:
                        ((PdfArray) colorSpace).ReplaceAllDirect(static @object =>
                            @object.ObjectType == PdfBasicObjectType.Name &&
                            inlineImageColorSpaces.TryGetValue((PdfName) @object, out PdfName name) ? name : @object, true);

                        break;
                }
            }
        }

        /// <summary>
        /// Copies raw bytes until EI is followed by at least one whitespace byte and then Q, or
        /// until EI is followed by end of input. An EI that is followed by anything else stays in
        /// the data. For "…data\nEI Q", the bytes EI and the space are cut, then the LF before EI
        /// is cut. The Q is left unread, so it is parsed as the next operator.
        /// </summary>
        private PdfStream ReadInlineImageData(PdfDictionary dictionary)
        {
            var stream = PdfStream.Create(dictionary);

            using (var data = new MemoryStream(4096))
            {
                for (;;)
                {
                    if (PeekByte() == -1)
                        ReplaceNextCharacter("End-of-file was reached before inline image dictionary was read entirely.", PeekByte(), "E", 222);

                    if (PeekByte() != 0x45) // E
                    {
                        data.WriteByte((byte) ReadByte());
                        continue;
                    }

                    ReadByte();

                    if (PeekByte() == -1)
                        ReplaceNextCharacter("End-of-file was reached before inline image dictionary was read entirely.", PeekByte(), "E", 222);

                    if (PeekByte() != 0x49) // I
                    {
                        data.WriteByte(0x45); // E
                        // A second E is not consumed, so the next pass can check it as the start
                        // of EI.
                        if (PeekByte() != 0x45) // E
                            data.WriteByte((byte) ReadByte());
                        continue;
                    }

                    ReadByte();

                    if (PeekByte() == -1)
                        break;

                    data.WriteByte(0x45); // E
                    data.WriteByte(0x49); // I

                    int whiteSpacesCount = 0;

                    while (PdfCharInfo.IsWhiteSpace(PeekByte()))
                    {
                        data.WriteByte((byte) ReadByte());
                        whiteSpacesCount++;
                    }

                    if (whiteSpacesCount <= 0 || PeekByte() != 0x51) // Q
                        continue;

                    // Shrinking a MemoryStream also moves Position back to the new length, so
                    // Position-- followed by ReadByte reads the last byte that remains.
                    data.SetLength(data.Length - (2 + whiteSpacesCount));

                    if (data.Position <= 0)
                        break;

                    data.Position--;
                    int previousCharacter = data.ReadByte();

                    if (!PdfCharInfo.IsWhiteSpace(previousCharacter))
                        break;

                    // One whitespace byte before EI counts as the separator and is not part of the
                    // image data.
                    data.SetLength(data.Length - 1);

                    // Only non-strict mode treats CR LF before EI as a single separator.
                    if (!Settings.isNotStrict || ((previousCharacter != '\n') || (data.Position <= 0)))
                        break;

                    data.Position--;
                    if (data.ReadByte() != '\r')
                        break;

                    data.SetLength(data.Length - 1);

                    break;
                }

                // The collected bytes are stored still encoded, so the Filter and DecodeParms from
                // the dictionary apply to them.
                stream.data = new PdfStreamData(stream.Filter, stream.DecodeParms)
                {
                    source = PdfStreamMemoryDataSource.FromArray(data.ToArray())
                };
            }

            OnContainerObjectRead(stream);

            return stream;
        }

        /// <summary>
        /// Maps the short keys allowed in an inline image dictionary to the full image and stream
        /// keys. L maps to Length.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly IDictionary<PdfName, PdfName> inlineImageEntries = new Dictionary<PdfName, PdfName>
        {
            { PdfName.Intern("BPC"), PdfImage.BitsPerComponentEntryInfo.Key },
            { PdfName.Intern("CS"), PdfImage.ColorSpaceEntryInfo.Key },
            { PdfName.Intern("D"), PdfImage.DecodeEntryInfo.Key },
            { PdfName.Intern("DP"), PdfStream.DecodeParmsEntryInfo.Key },
            { PdfName.Intern("F"), PdfStream.FilterEntryInfo.Key },
            { PdfName.Intern("H"), PdfImage.HeightEntryInfo.Key },
            { PdfName.Intern("IM"), PdfImage.ImageMaskEntryInfo.Key },
            { PdfName.Intern("I"), PdfImage.InterpolateEntryInfo.Key },
            { PdfName.Intern("W"), PdfImage.WidthEntryInfo.Key },
            { PdfName.Intern("L"), PdfName.Intern("Length") }
        };

        /// <summary>
        /// Maps short inline colour space names to full names. Entries in an array are mapped the
        /// same way.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly IDictionary<PdfName, PdfName> inlineImageColorSpaces = new Dictionary<PdfName, PdfName>
        {
            { PdfName.Intern("G"), PdfName.Intern("DeviceGray") },
            { PdfName.Intern("RGB"), PdfName.Intern("DeviceRGB") },
            { PdfName.Intern("CMYK"), PdfName.Intern("DeviceCMYK") },
            { PdfName.Intern("I"), PdfName.Intern("Indexed") },
        };

        /// <summary>
        /// The keywords null, true and false become operands for the next operation. Any other
        /// keyword is reported as unknown, and its operands are discarded.
        /// </summary>
        private void ReadUnknownOperation()
        {
            string keyword = textBuilder.ToStringAndReset();

            switch (keyword)
            {
                case "null":
                    operands.Add(PdfBasicObject.Null);
                    break;
                case "false":
                    operands.Add(PdfBoolean.False);
                    break;
                case "true":
                    operands.Add(PdfBoolean.True);
                    break;
                default:
                    UnknownOperation(keyword);
                    operands.Clear();
                    break;
            }
        }

        private void ReadUnknownOperation(int code)
        {
            // Unpacks the code with the low byte first, so 0x6A54 gives back "Tj".
            for (; code > 0; code >>= 8)
                textBuilder.Append((char) (code & 0xFF));

            UnknownOperation(textBuilder.ToStringAndReset());
        }

        private void UnknownOperation(string keyword)
        {
            // The operand list is cloned because it is reused and cleared after this call.
            context.UnknownOperation(keyword, operands.Clone());
        }

        private bool MoveToNextStream()
        {
            if (contentEnumerator.MoveNext())
            {
                SetReader(CreateStreamReader(new BytePrependedReadOnlyStream(32, contentEnumerator.Current.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default), false)));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returning a space makes the token that reaches the end of a stream stop there, so tokens
        /// are never joined across two streams.
        /// </summary>
        protected override int PeekEOF()
        {
            if (MoveToNextStream())
            {
                breakStream = true;

                return ' ';
            }

            // The check on operatorCode skips operands that an operator still being scanned will
            // take. Only operands left over with no operator at all are reported.
            if (operands.Count > 0 && operatorCode == 0)
            {
                PdfContentOperationInfoHelper.ExecuteReadInvalidOperation(context, (PdfContentOperator) (-1), operands,
                    new PdfInvalidContentOperationInfo(PdfInvalidContentOperationCode.MissingOperator, "There are operands without the operator at the end of the PDF content stream.", -1),
                    PdfInvalidContentOperationAction.ReportInvalid);
            }

            return base.PeekEOF();
        }

        /// <summary>
        /// Comments are passed to the context as well as returned to the base parser.
        /// </summary>
        protected override string ReadComment()
        {
            string comment = base.ReadComment();
            context.Comment(comment);

            return comment;
        }

        /// <summary>
        /// The IsDisposed check keeps the context from being disposed again. Because the context
        /// can itself request disposal, this guard matters.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                context.LineInfoRequested -= OnLineInfoRequested;
                context.DisposeRequested -= OnDisposeRequested;

                context.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Not supported

        /// <summary>
        /// Content streams are parsed with direct objects only, so indirect references and stream
        /// objects are rejected.
        /// </summary>
        protected override PdfIndirectObject GetIndirectObject(PdfIndirectObjectIdentifier id)
        {
            throw new NotSupportedException();
        }

        protected override PdfStream ReadStream(PdfDictionary dictionary)
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// A fixed buffer of 33 slots. When it is full, Add shifts every item one slot down,
        /// dropping the oldest, so the 34th operand pushes out the first.
        /// </summary>
        private sealed class OperandList : PdfBasicContentOperandList
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private int count;

            public OperandList() : base(new PdfBasicObject[33])
            {
            }

            private protected override bool IsReadOnly => false;

            public override int Count => count;

            public void Add(PdfBasicObject value)
            {
                if (count >= items.Length)
                {
                    Array.Copy(items, 1, items, 0, items.Length - 1);
                    count = items.Length - 1;
                }

                items[count] = value;
                count++;
            }

            public void Clear()
            {
                count = 0;
            }
        }
    }
}
