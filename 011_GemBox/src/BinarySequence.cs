/*
 * Represents a byte-string value whose bytes may live in a whole array, an array segment or a text
 * slice, with equality and hashing based on the bytes rather than on the storage. Parse and Intern
 * encode a .NET string through the encoding from EncodingBase.GetSingleByte, and Intern keeps one
 * shared instance per string in a locked dictionary. Each concrete subclass constructor rejects
 * zero bytes, and slicing builds a new instance of the same storage kind, so slices are validated
 * too. ToString decodes the bytes back, retrying as UTF-8 when the first decoding produced
 * replacement characters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Text;

internal abstract class BinarySequence : ValueBase, IEquatable<BinarySequence>
{
    internal abstract ByteSegment GetSegment();

    private protected abstract BinarySequence SliceCore(int startIndex, int length);

    internal BinarySequence() { }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Dictionary<string, HashedStreamSequence> stringCache = new Dictionary<string, HashedStreamSequence>();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ByteBuffer internBuffer = new ByteBuffer();

    /// <summary>
    /// Declared after stringCache and internBuffer because static field initializers run in textual
    /// order, and Intern needs both to exist already.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly BinarySequence defaultStringRepresentation = Intern(string.Empty);

    public static BinarySequence GetEmpty() => defaultStringRepresentation;

    [SpecialName]
    public sealed override ValueKind Kind() => ValueKind.Name;

    public static BinarySequence Parse(string value)
    {
        Guard2.NotNull(value, StringTable.Get(-1060739002));
        return FromBytes(EncodingExtensions.ToBytes((CodecKind)EncodingBase.GetSingleByte(), value.AsSpan()));
    }

    internal static BinarySequence FromBytes(byte[] data) => new ArrayBackedSequence(data);

    internal static BinarySequence FromSegment(ByteSegment value) => new SegmentBackedSequence(value);

    internal static BinarySequence FromStream(TextSlice slice) => new StreamBackedSequence(slice);

    /// <summary>
    /// The lock guards both the dictionary and the shared internBuffer that WriteEncoded writes
    /// into, so concurrent callers cannot interleave encodings; repeated calls with equal strings
    /// return the same instance.
    /// </summary>
    internal static BinarySequence Intern(string value)
    {
        lock (stringCache)
        {
            if (!stringCache.TryGetValue(value, out HashedStreamSequence sequence))
                stringCache.Add(value, sequence = new HashedStreamSequence(EncodingExtensions.WriteEncoded((EncoderBase)EncodingBase.GetSingleByte(), internBuffer, value.AsSpan())));

            return sequence;
        }
    }

    internal virtual bool IsInterned() => false;

    /// <summary>
    /// Gets the encoded display string.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal sealed override string DebuggerDisplayValue => "(UTF8) " + GemBox.Binary.DebuggerByte.EscapeString(ToString());

    /// <summary>
    /// Retrieves a sub sequence by using the specified indices.
    /// </summary>
    /// <param name="startIndex">The start index.</param>
    /// <param name="length">The length.</param>
    internal BinarySequence Slice(int startIndex, int length)
    {
        // Requesting the full range returns this instance without allocating; any range checking
        // on other requests is left to SliceCore.
        if (startIndex == 0 && length == this.GetSegment().GetLength())
            return this;

        return SliceCore(startIndex, length);
    }

    /// <summary>
    /// Retrieves a sub sequence starting at the specified index.
    /// </summary>
    /// <param name="startIndex">The start index.</param>
    internal BinarySequence Tail(int startIndex) => Slice(startIndex, this.GetSegment().GetLength() - startIndex);

    /// <summary>
    /// Throws when any byte in [Start, End) is zero; all three storage constructors call it, so a
    /// zero byte cannot enter an instance.
    /// </summary>
    internal static void ValidateSegment(ByteSegment value)
    {
        for (int i = value.Start; i < value.End; i++)
            if (value.Array[i] == 0)
                throw new ArgumentException("Sub id contains a zero, which is not allowed.", "value");
    }

    public sealed override bool Equals(object obj) => obj is BinarySequence other && Equals(other);

    public bool Equals(BinarySequence other)
    {
        if (other is null)
            return false;
        // Identical references short-circuit; otherwise two instances are equal when their
        // segments are equal, whichever storage class holds them.
        if (ReferenceEquals(this, other))
            return true;

        return this.GetSegment().Equals(other.GetSegment());
    }

    public override int GetHashCode() => this.GetSegment().GetHashCode();

    /// <summary>
    /// Returns a <see cref="string" /> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="string" /> that represents this instance.</returns>
    public sealed override string ToString()
    {
        var value = this.GetSegment();
        var str = EncodingExtensions.GetStringFromSegment((CodecKind)EncodingBase.GetSingleByte(), value);

        // U+FFFD in the first result marks bytes that did not decode; only then are the bytes
        // checked for valid UTF-8 and decoded again, and if they are not UTF-8 the first result is
        // returned as is.
        if (str.IndexOf('\uFFFD') < 0)
            return str;

        if (EncodingBase.IsUtf8(value.Array, value.Start, value.GetLength()))
            return EncodingExtensions.GetStringFromSegment((CodecKind)EncodingBase.GetUtf8(), value);

        return str;
    }

    private sealed class ArrayBackedSequence : BinarySequence
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly byte[] data;

        public ArrayBackedSequence(byte[] data)
        {
            ValidateSegment(new ByteSegment(0, data.Length, data));
            this.data = data;
        }

        [SpecialName]
        internal override ByteSegment GetSegment() => new ByteSegment(0, this.data.Length, this.data);

        /// <summary>
        /// ByteSegment takes a start and an end, so the end is computed as startIndex + length over
        /// the same array.
        /// </summary>
        private protected override BinarySequence SliceCore(int startIndex, int length) => new SegmentBackedSequence(new ByteSegment(startIndex, startIndex + length, this.data));
    }

    private sealed class SegmentBackedSequence : BinarySequence
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ByteSegment value;

        public SegmentBackedSequence(ByteSegment value)
        {
            ValidateSegment(value);
            this.value = value;
        }

        [SpecialName]
        internal override ByteSegment GetSegment() => this.value;

        private protected override BinarySequence SliceCore(int startIndex, int length) => new SegmentBackedSequence(this.value.Slice(startIndex, length));
    }

    private class StreamBackedSequence : BinarySequence
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TextSlice slice;

        public StreamBackedSequence(TextSlice slice)
        {
            ValidateSegment(slice.ToSegment());
            this.slice = slice;
        }

        [SpecialName]
        internal sealed override ByteSegment GetSegment() => this.slice.ToSegment();

        private protected sealed override BinarySequence SliceCore(int startIndex, int length) => new StreamBackedSequence(this.slice.Subslice(startIndex, length));
    }

    private sealed class HashedStreamSequence : StreamBackedSequence
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int hashCode;

        /// <summary>
        /// The hash is computed once from the segment at construction and returned by GetHashCode
        /// afterwards; it matches what the base GetHashCode would compute only while the slice's
        /// bytes stay the same.
        /// </summary>
        public HashedStreamSequence(TextSlice slice) : base(slice) => this.hashCode = slice.ToSegment().GetHashCode();

        [SpecialName]
        internal override bool IsInterned() => true;

        public override int GetHashCode() => this.hashCode;
    }
}
