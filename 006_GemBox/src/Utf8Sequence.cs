/*
 * Represents a PDF name object (Kind returns Name) as UTF-8 bytes that hold no zero byte. Four
 * private subclasses store the bytes differently: a whole byte array, a ByteSlice, a
 * ContentSegment, and an interned ContentSegment with a cached hash. Each exposes its bytes
 * through GetSegment, and equality, hashing, slicing and ToString all work from that. Intern keeps
 * one shared instance per string in a static dictionary guarded by a lock. Every subclass
 * constructor rejects zero bytes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Binary;

internal abstract class Utf8Sequence : NumberBase, IEquatable<Utf8Sequence>
{
	#region Constructors

    internal Utf8Sequence() { }
    #endregion
	#region StaticFields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Dictionary<String, InternedSequence> internedSequences = new Dictionary<String, InternedSequence>();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ByteWriter internWriter = new ByteWriter();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Utf8Sequence empty = Intern(String.Empty);
    #endregion
	#region PublicMethods

    public static Utf8Sequence GetEmpty() { return empty; }
    #endregion
	#region InternalAbstractMethods

    internal abstract ByteSlice GetSegment();
    #endregion
	#region PublicOverrideMethods

    [global::System.Runtime.CompilerServices.SpecialName]
    public sealed override PdfObjectType Kind() { return PdfObjectType.Name; }
    #endregion
	#region PublicMethods

	public static Utf8Sequence FromString(String value)
    {
        // A null value fails validation. Otherwise the whole string is encoded into a new array,
        // which is not interned.
        ArgumentValidator.NotNull(value, ResourceStrings.GetString(-1865273197));
        return Utf8Sequence.FromBytes(EncodingExtensions.GetBytes(ByteReaderFactory.GetUtf8(), value.AsSpan()));
    }

    internal static Utf8Sequence FromBytes(Byte[] bytes) { return new ByteArraySequence(bytes); }

    internal static Utf8Sequence FromSegment(ByteSlice segment) { return new SegmentSequence(segment); }

	internal static Utf8Sequence FromMemory(ContentSegment memory) { return new MemorySequence(memory); }

	internal static Utf8Sequence Intern(String value)
    {
        lock (Utf8Sequence.internedSequences)
        {
            // The lookup and the add run under the same lock, so concurrent calls for the same
            // string get the same instance.
            if (!Utf8Sequence.internedSequences.TryGetValue(value, out var sequence))
                Utf8Sequence.internedSequences.Add(value, sequence = new InternedSequence(EncodingExtensions.GetBytes(ByteReaderFactory.GetUtf8(), Utf8Sequence.internWriter, value.AsSpan())));

            return sequence;
        }
    }

    /// <summary>
    /// Only InternedSequence returns true.
    /// </summary>
    internal virtual Boolean IsInterned() { return false; }
    #endregion
	#region Properties
    #region InternalOverrideProperties

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal sealed override String DebuggerDisplayValue => ResourceStrings.GetString(-1865223420) + DebuggerByte.EscapeString(this + "");
    #endregion
	#endregion
	#region PublicMethods

	/// <summary>
	/// A slice covering all bytes returns this instance; any other slice is a new object from
	/// SliceCore. Start and length count bytes, not characters.
	/// </summary>
	internal Utf8Sequence Slice(Int32 start, Int32 length) { return start == 0 && length == this.GetSegment().GetLength() ? this : this.SliceCore(start, length); }

    /// <summary>
    /// For a 10-byte sequence, Tail(3) is Slice(3, 7).
    /// </summary>
    internal Utf8Sequence Tail(Int32 start) { return this.Slice(start, this.GetSegment().GetLength() - start); }

    /// <summary>
    /// Scans from start up to, but not including, end, and throws ArgumentException at the first
    /// zero byte.
    /// </summary>
    internal static void ValidateNoZeroBytes(ByteSlice segment)
    {
	    for (var index = segment.start; index < segment.end; index++)
		    if (segment.data[index] == 0) throw new ArgumentException(ResourceStrings.GetString(-1864733638), ResourceStrings.GetString(-1864733695));
    }
    #endregion
	#region ProtectedMethods

	private protected abstract Utf8Sequence SliceCore(Int32 start, Int32 length);
	#endregion
	#region PublicOverrideMethods

	public sealed override Boolean Equals(Object other) { return other is Utf8Sequence && this.Equals((Utf8Sequence)other); }

    public Boolean Equals(Utf8Sequence other)
    {
	    if (other == null)
		    return false;
	    if ((Object)this == (Object)other)
		    return true;

	    // Whatever the storage subclass, equality is decided by the ByteSlice each one returns
	    // from GetSegment.
	    return this.GetSegment().Equals(other.GetSegment());
    }

    /// <summary>
    /// Hashes the same ByteSlice that Equals compares.
    /// </summary>
    public override Int32 GetHashCode() { return this.GetSegment().GetHashCode(); }

    public sealed override String ToString()
    {
	    var segment = this.GetSegment();
	    var text = EncodingExtensions.GetString(ByteReaderFactory.GetUtf8(), segment);
	    // If decoding as UTF-8 produced no U+FFFD replacement character, the text is returned as
	    // is. Otherwise the bytes are decoded again with the legacy encoding when they pass its
	    // check. If they do not, the text with replacement characters is returned.
	    if (text.IndexOf('�') < 0)
		    return text;
	    if (ByteReaderFactory.IsLegacyEncoded(segment.data, segment.start, segment.GetLength()))
		    return EncodingExtensions.GetString(ByteReaderFactory.GetLegacy(), segment);

	    return text;
    }
	#endregion
	#region Nested Classes

    private class MemorySequence : Utf8Sequence
    {
		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ContentSegment memory;
		#endregion
		#region Constructors

        public MemorySequence(ContentSegment memory) : base()
        {
            // Validated before storing, so no instance can hold a zero byte.
            ValidateNoZeroBytes(memory.ToSlice());
            this.memory = memory;
        }
		#endregion
		#region InternalOverrideMethods

        [global::System.Runtime.CompilerServices.SpecialName]
        internal sealed override ByteSlice GetSegment() { return this.memory.ToSlice(); }

        /// <summary>
        /// Sealed, so slices of an InternedSequence become plain MemorySequence objects and are not
        /// interned.
        /// </summary>
        private protected sealed override Utf8Sequence SliceCore(Int32 start, Int32 length) { return new MemorySequence(this.memory.Slice(start, length)); }
		#endregion
    }

	private sealed class ByteArraySequence : Utf8Sequence
	{
		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Byte[] bytes;
		#endregion
		#region Constructors

		public ByteArraySequence(Byte[] bytes)
		{
			// Keeps a reference to the caller's array, so later changes to that array show through
			// this sequence.
			ValidateNoZeroBytes(new ByteSlice(0, bytes.Length, bytes));
			this.bytes = bytes;
		}
		#endregion
		#region InternalOverrideMethods

		[global::System.Runtime.CompilerServices.SpecialName]
		internal override ByteSlice GetSegment() { return new ByteSlice(0, this.bytes.Length, this.bytes); }

		/// <summary>
		/// The slice is a SegmentSequence over the same array, from start to start + length.
		/// </summary>
		private protected override Utf8Sequence SliceCore(Int32 start, Int32 length) { return new SegmentSequence(new ByteSlice(start, start + length, this.bytes)); }
		#endregion
	}

	private sealed class SegmentSequence : Utf8Sequence
	{
		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ByteSlice segment;
		#endregion
		#region Constructors

		public SegmentSequence(ByteSlice segment)
		{
			ValidateNoZeroBytes(segment);
			this.segment = segment;
		}
		#endregion
		#region InternalOverrideMethods

		[global::System.Runtime.CompilerServices.SpecialName]
		internal override ByteSlice GetSegment() { return this.segment; }

		/// <summary>
		/// Slices the stored segment, so nested slices still refer to the original bytes.
		/// </summary>
		private protected override Utf8Sequence SliceCore(Int32 start, Int32 length) { return new SegmentSequence(this.segment.Slice(start, length)); }
		#endregion
	}

    private sealed class InternedSequence : Utf8Sequence.MemorySequence
    {
        #region Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Int32 hashCode;
		#endregion
		#region Constructors

		public InternedSequence(ContentSegment memory) : base(memory)
		{
			// The hash is computed once, from the same slice GetSegment returns, and returned by
			// every later GetHashCode call.
			this.hashCode = memory.ToSlice().GetHashCode();
		}
		#endregion
		#region PublicOverrideMethods

		[global::System.Runtime.CompilerServices.SpecialName]
		internal override Boolean IsInterned() { return true; }

		public override Int32 GetHashCode() { return this.hashCode; }
		#endregion
    }
    #endregion
}
