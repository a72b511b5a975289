/*
 * PDF string values are stored as byte ranges: a whole array, a slice of an array, or a slice
 * reached through a builder's array reference. All three kinds sit behind one abstract type, and
 * its Value property always yields a plain segment view. Factory methods encode text with a chosen
 * encoding, or with PDFDoc when the text fits it and UTF-16BE otherwise, then wrap the bytes in
 * one of the nested kinds. Substring and the fast join path share the underlying array instead of
 * copying it, and Reverse writes into that array, so strings viewing the same bytes see the
 * change. Reading text back tries a byte order mark first, then PDFDoc, then a plain byte
 * encoding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using GemBox.Binary;
using GemBox.Pdf.Text;

namespace GemBox.Pdf.Objects
{
    internal abstract class PdfString : PdfBasicValue, IEnumerable<byte>
    {
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PdfString EmptyLiteral = PdfString.Create(PdfStringForm.Literal, Empty<Byte>.Array);

        /// <summary>
        /// Form records whether the string is written as literal or hexadecimal; it takes no part
        /// in equality or hashing below.
        /// </summary>
        internal PdfString(PdfStringForm form)
        {
            this.Form = form;
        }

        /// <summary>
        /// Each nested kind maps its storage onto a segment of array, start offset, next offset
        /// past the end, and count, and every read in this type goes through it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal abstract ByteArraySegment Value { get; }

        public static PdfString Create(String value, IPdfEncoding encoding, PdfStringForm form)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            if (encoding == null) throw new ArgumentNullException(nameof(encoding));

            var byteArrayRef = encoding.GetBytes(value);
            return PdfString.Create(form, byteArrayRef);
        }

        public static PdfString Create(String value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            if (value.Length <= 0) return PdfString.EmptyLiteral;

            // PDFDoc is chosen only when every character can be encoded in it; any other text
            // falls back to UTF-16BE.
            var encoding = PdfEncoding.CanPdfDocEncode(value) ? PdfEncoding.PDFDoc : PdfEncoding.UTF16BE;
            var byteArrayRef = encoding.GetBytes(value);
            return PdfString.Create(PdfStringForm.Literal, byteArrayRef);
        }

        public static PdfString Create(DateTimeOffset value)
        {
            return PdfStringHelper.ToPdfString(value);
        }

        internal static PdfString CreateOrNull(String value)
        {
            // Null in gives null out, whereas Create(String) throws on null.
            if (value == null) return null;

            return PdfString.Create(value);
        }

        internal static PdfString Create(String value, IPdfTrustedEncoding encoding, ByteArrayRefBuilder bytesBuilder, PdfStringForm form)
        {
            // Bytes are appended into the caller's builder rather than into a new array, so the
            // result refers to the builder's storage.
            var bytesArray = encoding.GetBytes(bytesBuilder, value);
            return PdfString.Create(form, bytesArray);
        }

        internal static PdfString Create(String value, ByteArrayRefBuilder bytesBuilder)
        {
            // Uses the same encoding choice as Create(String) but has no null or empty check, so
            // empty text goes through the builder instead of returning EmptyLiteral.
            var encoding = PdfEncoding.CanPdfDocEncode(value) ? PdfEncoding.PDFDoc : PdfEncoding.UTF16BE;
            return PdfString.Create(value, encoding, bytesBuilder, PdfStringForm.Literal);
        }

        internal static PdfString Create(PdfStringForm form, byte[] value)
        {
            return new PdfStringByteArray(form, value);
        }

        internal static PdfString Create(PdfStringForm form, ByteArraySegment value)
        {
            return new PdfStringByteArraySegment(form, value);
        }

        internal static PdfString Create(PdfStringForm form, ByteArrayRefSegment value)
        {
            return new PdfStringByteArrayRefSegment(form, value);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Length
        {
            // This is the count of encoded bytes, not of decoded characters.
            get { return this.Value.Count; }
        }

        public sealed override PdfBasicObjectType ObjectType
        {
            get { return PdfBasicObjectType.String; }
        }

        public PdfStringForm Form { get; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal override sealed String DebuggerDisplayValue
        {
            // Decodes with DefaultEncoding, escapes the text, and wraps it in parentheses for
            // literal form or angle brackets for hexadecimal form; the hexadecimal form still
            // shows decoded text.
            get { return ((this.Form == PdfStringForm.Literal) ? '(' : '<') + this.ToString().EscapeString() + ((this.Form == PdfStringForm.Literal) ? ')' : '>'); }
        }

        /// <summary>
        /// Exposes the raw bytes to the debugger as an expandable list.
        /// </summary>
        [Obfuscation]
        DebuggerByteArray DebuggerItems
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return new DebuggerByteArray(this.Value); }
        }

        [IndexerName("Bytes")]
        public Byte this[int index]
        {
            get
            {
                // The index is relative to this string, so index 0 is its first byte even when the
                // segment starts deeper in a shared array.
                if (index < 0 || index >= this.Length) throw new ArgumentOutOfRangeException(nameof(index), index, "Index is greater or equal to the length of this PDF string instance or less than zero.");

                return this.Value[index];
            }
        }

        /// <summary>
        /// Writes into the underlying array in place, so every other string viewing that range also
        /// changes.
        /// </summary>
        internal void Reverse()
        {
            var value = this.Value;
            var form = this.Form;

            // Literal form reverses single bytes, while hexadecimal form reverses the order of
            // two-byte units and keeps the byte order inside each unit.
            switch (form)
            {
                case PdfStringForm.Literal:
                    Array.Reverse(value.Array, value.Offset, value.Count);
                    break;
                case PdfStringForm.Hexadecimal:
                    // Example for bytes A B C D at offset 0: i=0, j=2, middle=2, so one pass swaps
                    // 0 with 2 and 1 with 3, giving C D A B.
                    int i = value.Offset;
                    int j = value.NextOffset - 2;
                    int middle = value.Offset + value.Count / 2;
                    while (i < middle)
                    {
                        var tmp = value.Array[i];
                        value.Array[i] = value.Array[j];
                        value.Array[j] = tmp;

                        int nextI = i + 1, nextJ = j + 1;
                        tmp = value.Array[nextI];
                        value.Array[nextI] = value.Array[nextJ];
                        value.Array[nextJ] = tmp;

                        i += 2;
                        j -= 2;
                    }
                    break;
            }
        }

        internal PdfString Substring(int startIndex, int length)
        {
            // A whole-range request returns this instance; any other range becomes a new view over
            // the same bytes through SubstringCore.
            if (startIndex != 0 || length != this.Value.Count)
                return this.SubstringCore(startIndex, length);

            return this;
        }

        internal PdfString Substring(int startIndex)
        {
            // The length runs from startIndex to the end of the segment.
            return this.Substring(startIndex, this.Value.Count - startIndex);
        }

        private protected abstract PdfString SubstringCore(int startIndex, int length);

        /// <summary>
        /// Merges count strings from list, starting at index, into one string. Length is the total
        /// byte count, used to size the slow-path buffer and to choose the form. The fast path is
        /// tried first and yields null when the pieces are not adjacent in one array.
        /// </summary>
        internal static PdfString Join(IList list, int index, int count, int length, ByteArrayRefBuilder bytesBuilder = null)
        {
            var result = PdfString.JoinFast(list, index, count, length);

            if (result == null)
            {
                if (bytesBuilder == null)
                    result = PdfString.JoinSlow(list, index, count, length);
                else
                    result = PdfString.JoinSlow(list, index, count, length, bytesBuilder);
            }

            return result;
        }

        private static PdfString JoinFast(IList list, int index, int count, int length)
        {
            // Checks that each piece begins exactly where the previous one ended in the same
            // array; with a count of 1 the loop does not run.
            var first = (PdfString)list[index];
            var last = first;
            var firstValue = first.Value;
            var array = firstValue.Array;
            var nextOffset = firstValue.NextOffset;
            // literalLength counts only bytes that came from literal pieces.
            int literalLength = (first.Form == PdfStringForm.Literal) ? firstValue.Count : 0;

            for (int i = 1; i < count; i++)
            {
                var next = (PdfString)list[index + i];
                last = next;
                var nextValue = next.Value;
                // Any gap, overlap or different array means the pieces must be copied instead.
                if (nextValue.Array != array || nextValue.Offset != nextOffset) return null;

                nextOffset = nextValue.NextOffset;
                if (next.Form == PdfStringForm.Literal) literalLength += nextValue.Count;
            }

            // The type of the last piece decides whether the result keeps the array-reference
            // kind.
            var lastValueRef = last as PdfStringByteArrayRefSegment;

            if (lastValueRef == null)
            {
                // Literal wins when literal bytes are at least half of length. With length 10 and
                // 6 literal bytes, 6 >= 4 gives Literal; with 4 literal bytes, 4 >= 6 fails and
                // gives Hexadecimal. Ties go to Literal.
                return new PdfStringByteArraySegment(((literalLength >= length - literalLength) ? PdfStringForm.Literal : PdfStringForm.Hexadecimal), new ByteArraySegment(firstValue.Offset, nextOffset, array));
            }
            else
            {
                // The result reuses the last piece's array reference; the offset checks above tie
                // all the pieces to that same array.
                return new PdfStringByteArrayRefSegment(((literalLength >= length - literalLength) ? PdfStringForm.Literal : PdfStringForm.Hexadecimal), new ByteArrayRefSegment(firstValue.Offset, nextOffset, lastValueRef.value.ArrayRef));
            }
        }

        private static PdfString JoinSlow(IList list, int index, int count, int length, ByteArrayRefBuilder bytesBuilder)
        {
            int canonicLength = 0;
            // Capacity for length bytes is reserved before each piece is appended with AddUnsafe.
            bytesBuilder.EnsureCapacity(length);

            for (int i = 0; i < count; i++)
            {
                var str = (PdfString)list[index + i];
                var strValue = str.Value;

                bytesBuilder.AddUnsafe(strValue.Array, strValue.Offset, strValue.Count);
                if (str.Form == PdfStringForm.Literal) canonicLength += strValue.Count;
            }

            // EndSegment closes the appended range as the result's storage, and the form uses the
            // same half-or-more rule as the fast path.
            return new PdfStringByteArrayRefSegment(((canonicLength >= length - canonicLength) ? PdfStringForm.Literal : PdfStringForm.Hexadecimal), bytesBuilder.EndSegment());
        }

        private static PdfString JoinSlow(IList list, int index, int count, int length)
        {
            int canonicLength = 0;
            int destinationIndex = 0;
            // The buffer is exactly length bytes, and pieces are copied into it end to end in list
            // order.
            var value = new byte[length];

            for (int i = 0; i < count; i++)
            {
                var str = (PdfString)list[index + i];
                var strValue = str.Value;
                int strCount = strValue.Count;

                Buffer.BlockCopy(strValue.Array, strValue.Offset, value, destinationIndex, strCount);

                destinationIndex += strCount;
                if (str.Form == PdfStringForm.Literal) canonicLength += strValue.Count;
            }

            // The form follows the same half-or-more literal rule as the other join paths.
            return new PdfStringByteArray(((canonicLength >= length - canonicLength) ? PdfStringForm.Literal : PdfStringForm.Hexadecimal), value);
        }

        public sealed override bool Equals(object obj)
        {
            // Any object that is not a PdfString, including null, compares unequal.
            var other = obj as PdfString;
            if (other == null) return false;

            return this.Equals(other);
        }

        private bool Equals(PdfString other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            // Byte content alone decides equality, so a literal and a hexadecimal string with the
            // same bytes are equal, which matches GetHashCode.
            return this.Value.Equals(other.Value);
        }

        public sealed override int GetHashCode()
        {
            return this.Value.GetHashCode();
        }

        public sealed override string ToString()
        {
            // Decodes with an encoding inferred from the bytes themselves.
            return this.ToString(this.DefaultEncoding);
        }

        public string ToString(IPdfEncoding encoding)
        {
            if (encoding == null) throw new ArgumentNullException(nameof(encoding));

            // Only the segment's range is decoded, not the whole underlying array.
            var value = this.Value;
            return encoding.GetString(value);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IPdfEncoding DefaultEncoding
        {
            get
            {
                // The first two bytes are compared with the UTF-16BE byte order mark; the count
                // check keeps strings shorter than the mark from being indexed past their end.
                var bom = UTF16BEEncoding.ByteOrderMark;

                var value = this.Value;

                if (value.Count >= bom.Length && value[0] == bom[0] && value[1] == bom[1])
                    return PdfEncoding.UTF16BE;

                // Otherwise PDFDoc is used if it can decode every byte, and the byte encoding is
                // the final fallback, so some encoding is always returned.
                if (PdfEncoding.CanPdfDocDecode(value.Array, value.Offset, value.Count))
                    return PdfEncoding.PDFDoc;

                return PdfEncoding.Byte;
            }
        }

        public Enumerator GetEnumerator()
        {
            // Returning the struct lets foreach over a PdfString avoid boxing, while the two
            // interface methods below box it.
            return new Enumerator(this.Value);
        }

        IEnumerator<byte> IEnumerable<byte>.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Walks array positions from the segment's Offset up to NextOffset minus one, reading the
        /// shared array directly.
        /// </summary>
        public struct Enumerator : IEnumerator<byte>
        {
            [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
            readonly ByteArraySegment segment;

            [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
            int offset;

            [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
            Byte current;

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            internal Enumerator(ByteArraySegment segment)
            {
                this.segment = segment;
                // Starting one before the first byte makes the first MoveNext land on it, and
                // Current reads 0 until then.
                this.offset = this.segment.Offset - 1;
                this.current = 0;
            }

            public Byte Current
            {
                [MethodImpl(MethodImplOptions.AggressiveInlining)]
                get { return this.current; }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            object IEnumerator.Current
            {
                [MethodImpl(MethodImplOptions.AggressiveInlining)]
                get { return this.Current; }
            }

            public bool MoveNext()
            {
                int offset = this.offset + 1;
                var segment = this.segment;

                // Once the end is reached, offset stays on the last byte and Current keeps
                // returning it.
                if (offset < segment.NextOffset)
                {
                    this.offset = offset;
                    this.current = segment.Array[offset];

                    return true;
                }

                return false;
            }

            void IEnumerator.Reset()
            {
                // Resets only this copy of the struct, restoring the start state set by the
                // constructor.
                this.offset = this.segment.Offset - 1;
                this.current = 0;
            }

            /// <summary>
            /// There is nothing to release, because the bytes belong to the string.
            /// </summary>
            public void Dispose()
            {
            }
        }

        /// <summary>
        /// Owns a whole array, so its Value spans from 0 to the array's length.
        /// </summary>
        sealed class PdfStringByteArray : PdfString
        {
            [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly byte[] value;

            public PdfStringByteArray(PdfStringForm form, byte[] value) : base(form)
            {
                this.value = value;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal override sealed ByteArraySegment Value
            {
                get { return new ByteArraySegment(0, this.value.Length, this.value); }
            }

            private protected override sealed PdfString SubstringCore(int startIndex, int length)
            {
                // Substrings become the segment kind over the same array, without copying.
                return new PdfStringByteArraySegment(this.Form, new ByteArraySegment(startIndex, startIndex + length, this.value));
            }
        }

        /// <summary>
        /// Views a range of an array that may be shared with other strings.
        /// </summary>
        sealed class PdfStringByteArraySegment : PdfString
        {
            [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly ByteArraySegment value;

            public PdfStringByteArraySegment(PdfStringForm form, ByteArraySegment value) : base(form)
            {
                this.value = value;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal override sealed ByteArraySegment Value
            {
                get { return this.value; }
            }

            private protected override sealed PdfString SubstringCore(int startIndex, int length)
            {
                // GetRange narrows the range relative to this segment's start.
                return new PdfStringByteArraySegment(this.Form, this.value.GetRange(startIndex, length));
            }
        }

        /// <summary>
        /// Reaches its bytes through an array reference and converts to a plain segment on every
        /// Value read. The field is internal so that JoinFast can reuse its ArrayRef.
        /// </summary>
        sealed class PdfStringByteArrayRefSegment : PdfString
        {
            [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly ByteArrayRefSegment value;

            public PdfStringByteArrayRefSegment(PdfStringForm form, ByteArrayRefSegment value) : base(form)
            {
                this.value = value;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal override sealed ByteArraySegment Value
            {
                get { return this.value.ToByteArraySegment(); }
            }

            private protected override sealed PdfString SubstringCore(int startIndex, int length)
            {
                // Substrings keep the array-reference kind and share the same reference.
                return new PdfStringByteArrayRefSegment(this.Form, this.value.GetRange(startIndex, length));
            }
        }
    }
}
