/*
 * Supplies byte-level and tree-level helpers for compound file handling, plus small list, string
 * and locking utilities. CompoundFile keeps a root StorageDirectory. TryOpenStream hands the
 * stream to a CompoundFileReader and, unless the source is kept, flushes the root so that every
 * stream entry is materialized. StorageDirectory walks its tree depth-first through VisitEntries,
 * passing each callback a VisitContext. The context's flags let the callback stop the walk, skip a
 * subtree or leave a directory early, and its shared slot list carries per-depth state such as
 * copy targets. Copies made by WriteTo hold lazy streams that read the source part only when
 * asked, and saving goes through a temporary CompoundFile and CompoundFileWriter.
 */
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Threading;

// Reads a stream while keeping the next byte available in advance.
internal sealed class LookaheadStreamReader : DisposableBase {
	/// <summary>
	/// When true, ReleaseResources drops the reference without disposing the stream, leaving its
	/// lifetime to the caller.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool leaveOpen;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Stream stream;

	public LookaheadStreamReader(Stream stream, bool leaveOpen) {
		Guard.ThrowIfNull(stream, StringPool.GetString(-1530314983));
		// Preloads one byte into the secondary code so that a byte is ready before the first
		// Advance; a negative value means end of stream.
		this.SetSecondaryCode(stream.ReadByte());
		// An empty stream is rejected here, so a constructed reader always starts with a real
		// byte; the stream field is not yet set when this throws.
		if(this.GetSecondaryCode() < 0) {
			throw new ArgumentException(StringPool.GetString(-1530346463), StringPool.GetString(-1530346425));
		}
		this.stream = stream;
		this.leaveOpen = leaveOpen;
	}

	/// <summary>
	/// Setting the field to null makes a second release do nothing and keeps the stream from being
	/// disposed twice.
	/// </summary>
	protected override void ReleaseResources() {
		if(this.stream != null) {
			if(!this.leaveOpen) {
				this.stream.Dispose();
			}
			this.stream = null;
		}
	}

	/// <summary>
	/// Moves one byte forward: the primary code counts bytes passed and the secondary code receives
	/// the next byte, or -1 at end. Example: on a 2-byte stream the first call returns true and the
	/// second returns false, each raising the count by one; later calls return false without
	/// changing the count.
	/// </summary>
	public override bool Advance() {
		if(this.GetSecondaryCode() >= 0) {
			int offset = this.GetPrimaryCode();

			this.SetPrimaryCode(offset + 1);
			this.SetSecondaryCode(this.stream.ReadByte());
			return this.GetSecondaryCode() >= 0;
		}
		return false;
	}
}
// Describes the current position of a walk over storage entries.
internal sealed class VisitContext {
	/// <summary>
	/// Entry handed to the callback; the parent is the directory whose VisitEntries loop produced
	/// it.
	/// </summary>
	private ContentPartBase entry;

	private ContentPartBase parent;

	/// <summary>
	/// Depth is 1 for children of the directory the walk started from and rises by one per nested
	/// level; it also indexes the slot list.
	/// </summary>
	private int depth;

	/// <summary>
	/// Cleared by a callback to leave the current directory after this entry; the walk then resumes
	/// in the parent.
	/// </summary>
	private bool continueSiblings;

	/// <summary>
	/// Cleared to skip the children of a directory entry; it has no effect on stream entries.
	/// </summary>
	private bool descend;

	/// <summary>
	/// Cleared to stop the whole walk; the false result climbs back through every nested
	/// VisitEntries call.
	/// </summary>
	private bool continueWalk;

	/// <summary>
	/// Fixed-size view of the walk's slot list: slot 0 holds the caller's state, and slot d holds a
	/// value set while visiting at depth d for its children to read. Callbacks may replace slots
	/// but cannot add or remove them.
	/// </summary>
	private ArrayList siblings;

	internal VisitContext(ContentPartBase entry, ContentPartBase parent, int depth, bool continueSiblings, bool descend, bool continueWalk, ArrayList siblings) {
		this.entry = entry;
		this.parent = parent;
		this.depth = depth;
		this.continueSiblings = continueSiblings;
		this.descend = descend;
		this.continueWalk = continueWalk;
		this.siblings = siblings;
	}

	internal ContentPartBase GetEntry() {
		return this.entry;
	}

	internal ContentPartBase GetParent() {
		return this.parent;
	}

	internal int GetDepth() {
		return this.depth;
	}

	internal bool GetContinueSiblings() {
		return this.continueSiblings;
	}

	internal void SetContinueSiblings(bool value) {
		this.continueSiblings = value;
	}

	public bool GetDescend() {
		return this.descend;
	}

	public void SetDescend(bool value) {
		this.descend = value;
	}

	public bool GetContinueWalk() {
		return this.continueWalk;
	}

	public void SetContinueWalk(bool value) {
		this.continueWalk = value;
	}

	public ArrayList GetSiblings() {
		return this.siblings;
	}
}

// Holds query parameters and formats them as a query string.
internal sealed class UrlQuery {
	private string key;

	private string value;

	private int limit;

	private int offset;

	private string filter;

	private string order;

	private string path;

	public UrlQuery() {
	}

	public string GetKey() {
		return this.key;
	}

	public void SetKey(string value) {
		this.key = value;
	}

	public string GetValue() {
		return this.value;
	}

	public void SetValue(string value) {
		this.value = value;
	}

	public int GetLimit() {
		return this.limit;
	}

	public void SetLimit(int value) {
		this.limit = value;
	}

	public int GetOffset() {
		return this.offset;
	}

	public void SetOffset(int value) {
		this.offset = value;
	}

	public string GetFilter() {
		return this.filter;
	}

	public void SetFilter(string value) {
		this.filter = value;
	}

	public string GetOrder() {
		return this.order;
	}

	public void SetOrder(string value) {
		this.order = value;
	}

	public string GetPath() {
		return this.path;
	}

	public void SetPath(string value) {
		this.path = value;
	}

	/// <summary>
	/// Appends each set parameter in a fixed order, with '?' before the first and '&amp;' before
	/// the rest. Strings count as set when non-empty and numbers when greater than zero. Example:
	/// path "p", key "k" and limit 3 give "?p&amp;user=k&amp;attempts=3", and nothing set gives an
	/// empty string.
	/// </summary>
	public override string ToString() {
		string result = string.Empty;
		char separator = '?';

		if(!string.IsNullOrEmpty(this.GetPath())) {
			// The path goes in bare, without a parameter name.
			result += FormattableString.Invariant($"{separator}{this.GetPath()}");
			separator = '&';
		}

		if(!string.IsNullOrEmpty(this.GetKey())) {
			result += FormattableString.Invariant($"{separator}user={this.GetKey()}");
			separator = '&';
		}

		if(this.GetLimit() > 0) {
			result += FormattableString.Invariant($"{separator}attempts={this.GetLimit()}");
			separator = '&';
		}

		if(this.GetOffset() > 0) {
			result += FormattableString.Invariant($"{separator}connections={this.GetOffset()}");
			separator = '&';
		}

		if(!string.IsNullOrEmpty(this.GetValue())) {
			result += FormattableString.Invariant($"{separator}pass={this.GetValue()}");
			separator = '&';
		}

		if(!string.IsNullOrEmpty(this.GetFilter())) {
			// Filter and order values are both followed by the same pooled suffix.
			result += FormattableString.Invariant($"{separator}certificate={this.GetFilter()}{StringPool.GetString(-1530322240)}");
			separator = '&';
		}

		if(!string.IsNullOrEmpty(this.GetOrder())) {
			result += FormattableString.Invariant($"{separator}certificate-password={this.GetOrder()}{StringPool.GetString(-1530322240)}");
		}

		return result;
	}
}

/// <summary>
/// Binary search and element conversion over any IList&lt;T&gt;; searches compare elements against
/// a probe value through their IComparable&lt;V&gt;.
/// </summary>
internal static class ListExtensions {
	// Searches the entire sorted list for an element using the default comparer and returns the zero-based index of the element.
	public static int BinarySearch<T, V>(this IList<T> source, V value)
		where T : IComparable<V>
	{
		return source.BinarySearch(0, source.Count, value);
	}

	/// <inheritdoc cref="BinarySearch{T, V}(IList{T}, V)" />
	public static int BinarySearch<T, V>(this IList<T> source, int index, int count, V value)
		where T : IComparable<V>
	{
		// Bounds are inclusive, so right starts at the last index of the range; the range must be
		// sorted ascending with respect to CompareTo.
		int left = index;
		int right = index + count - 1;

		while(left <= right) {
			// Halving the difference instead of summing the bounds keeps the midpoint from
			// overflowing on large indexes.
			int mid = left + ((right - left) >> 1);
			int result = source[mid].CompareTo(value);

			if(result == 0) {
				return mid;
			}
			else if(result < 0) {
				left = mid + 1;
			}
			else {
				right = mid - 1;
			}
		}

		// A miss returns the complement of the insertion index. Example: searching 4 in [1, 3, 5]
		// checks index 1 (3 < 4, left = 2), then index 2 (5 > 4, right = 1), stops and returns ~2
		// = -3; applying ~ to the result gives 2 back.
		return ~left;
	}

	// Determines whether the specified sorted list contains the specified value.
	internal static bool TryBinarySearch<T, TValue>(this IList<T> source, TValue value, out int index)
		where T : IComparable<TValue>
	{
		// Unlike the count-based overload, this passes an inclusive right bound; for an empty list
		// right is -1, the loop is skipped and index becomes 0.
		return source.TryBinarySearch(0, source.Count - 1, value, out index);
	}

	/// <inheritdoc cref="TryBinarySearch{T, TValue}(IList{T}, TValue, out int)" />
	internal static bool TryBinarySearch<T, TValue>(this IList<T> source, int left, int right, TValue value, out int index)
		where T : IComparable<TValue>
	{
		while(left <= right) {
			index = left + ((right - left) >> 1);
			// A null element compares equal to a null probe and below any other probe, so the
			// search moves right past it.
			int result = source[index] is { } ? source[index].CompareTo(value) : (value is null ? 0 : -1);

			if(result == 0) {
				return true;
			}

			if(result < 0) {
				left = index + 1;
			}
			else {
				right = index - 1;
			}
		}

		// On a miss, index is the plain insertion point rather than a complement, and the method
		// returns false.
		index = left;
		return false;
	}

	// Converts all elements of the list into an array.
	internal static TOutput[] ConvertToArray<TInput, TOutput>(this IList<TInput> source, Converter<TInput, TOutput> converter)
	{
		// An empty source yields the shared empty array, so callers must not count on a fresh
		// instance.
		if(source.Count == 0) {
			return Array.Empty<TOutput>();
		}

		var result = new TOutput[source.Count];

		for(int i = 0; i < result.Length; i++) {
			result[i] = converter(source[i]);
		}

		return result;
	}

	// Converts all elements of the list into a new list.
	internal static List<TOutput> ConvertToList<TInput, TOutput>(this IList<TInput> source, Converter<TInput, TOutput> converter)
	{
		// Preset capacity avoids regrowth; converter results, null included, are added as they
		// are.
		var result = new List<TOutput>(source.Count);

		for(int i = 0; i < source.Count; i++) {
			result.Add(converter(source[i]));
		}

		return result;
	}
}

// Pairs an identifier with a value.
internal sealed class IdValuePair {
	private string id;

	private string value;

	public IdValuePair() {
	}

	/// <summary>
	/// System.Text.Json reads and writes both properties under the lower-case names given in their
	/// attributes.
	/// </summary>
	[JsonPropertyName("id")]
	public string Id {
		get {
			return this.id;
		}
		set {
			this.id = value;
		}
	}

	[JsonPropertyName("value")]
	public string Value {
		get {
			return this.value;
		}
		set {
			this.value = value;
		}
	}
}

// Reads primitive data types as binary values in a specific encoding.
internal sealed class EncodedBinaryReader : BinaryReader {
	/// <summary>
	/// Fallback used by the string readers when their encoding argument is null; it is set to the
	/// constructor's encoding, UTF-8 by default.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Encoding textEncoding;

	public EncodedBinaryReader(Stream input)
		: base(input, Encoding.UTF8)
	{
		this.SetTextEncoding(Encoding.UTF8);
	}

	public EncodedBinaryReader(Stream input, Encoding encoding)
		: base(input, encoding)
	{
		this.SetTextEncoding(encoding);
	}

	// Gets the default encoding passed in a constructor.
	public Encoding GetTextEncoding() {
		return this.textEncoding;
	}

	// Sets the default encoding.
	public void SetTextEncoding(Encoding encoding) {
		this.textEncoding = encoding;
	}

	// Invokes delegate and resets stream position.
	public T ReadWithoutAdvancing<T>(Func<T> action) {
		// The base stream must support seeking; the position is restored only when the delegate
		// returns, so an exception leaves it wherever the delegate stopped.
		var position = this.BaseStream.Position;
		T result = action();

		this.BaseStream.Position = position;
		return result;
	}

	// Reads a globally unique identifier from the current stream.
	[SuppressMessage("Style", "IDE0042:Deconstruct variable declaration", Justification = "Performance.")]
	public Guid ReadGuid() {
		// The pooled array may be longer than 16 bytes; only the first 16 are filled and used.
		var shared = ArrayPool<byte>.Shared;
		var buffer = shared.Rent(16);

		try {
			// Reads the base stream directly and throws EndOfStreamException when fewer than 16
			// bytes remain.
			this.BaseStream.ReadExactly(buffer, 0, 16);

			// The first three fields are little-endian (bytes 0-3, 4-5 and 6-7) and the last eight
			// bytes are taken in order, the same layout as the Guid byte-array constructor.
			// Example: bytes 78 56 34 12 give a first field of 0x12345678.
			uint data1 = ((uint)buffer[3] << 24) | ((uint)buffer[2] << 16) | ((uint)buffer[1] << 8) | buffer[0];
			short data2 = (short)((buffer[5] << 8) | buffer[4]);
			short data3 = (short)((buffer[7] << 8) | buffer[6]);
			byte data41 = buffer[8];
			byte data42 = buffer[9];
			byte data43 = buffer[10];
			byte data44 = buffer[11];
			byte data45 = buffer[12];
			byte data46 = buffer[13];
			byte data47 = buffer[14];
			byte data48 = buffer[15];

			return new Guid((int)data1, data2, data3, data41, data42, data43, data44, data45, data46, data47, data48);
		}
		finally {
			shared.Return(buffer);
		}
	}

	// Reads string of fixed length from the current stream.
	public string ReadFixedString(uint characterCount, Encoding? encoding, int maxCharacterCount) {
		// A zero count returns an empty string without reading anything.
		if(characterCount == 0U) {
			return string.Empty;
		}

		var shared = ArrayPool<byte>.Shared;
		// The count is scaled by the widest character size the caller expects. Example: 5
		// characters at 2 bytes each read exactly 10 bytes.
		int byteCount = (int)characterCount * maxCharacterCount;
		var buffer = shared.Rent(byteCount);

		try {
			this.BaseStream.ReadExactly(buffer, 0, byteCount);

			string result = (encoding ?? this.GetTextEncoding()).GetString(buffer, 0, byteCount);

			// Padding NULs are trimmed only when the decoded text ends with one; NULs in the
			// middle stay.
			return result[result.Length - 1] == '\0' ? result.TrimEnd('\0') : result;
		}
		finally {
			shared.Return(buffer);
		}
	}

	// Reads string of undefined length from the current stream.
	public string ReadPrefixedString(Encoding? encoding, int maxCharacterCount) {
		// The prefix is a little-endian 32-bit character count, not a byte count.
		uint characterCount = this.ReadUInt32();

		return this.ReadFixedString(characterCount, encoding, maxCharacterCount);
	}

	// Reads a string from the current stream using encoding.
	public string ReadNullTerminatedString(Encoding? encoding) {
		var shared = ArrayPool<byte>.Shared;
		var buffer = shared.Rent(1024);
		int length = 0;

		try {
			// Reads byte by byte until a zero byte, which is consumed but not included; ReadByte
			// throws EndOfStreamException if the stream ends first.
			while(true) {
				byte value = this.ReadByte();

				if(value == 0) {
					break;
				}

				// When the buffer is full, a pooled buffer of twice the size takes over: the bytes
				// are copied and the old buffer goes back to the pool at once.
				if(length == buffer.Length) {
					var larger = shared.Rent(buffer.Length * 2);

					Buffer.BlockCopy(buffer, 0, larger, 0, length);
					shared.Return(buffer);
					buffer = larger;
				}

				buffer[length++] = value;
			}

			return (encoding ?? this.GetTextEncoding()).GetString(buffer, 0, length);
		}
		finally {
			// The buffer variable always refers to the latest rented array here, so each rented
			// array is returned once.
			shared.Return(buffer);
		}
	}

	private byte ReadByteCore() {
		return this.ReadByte();
	}

	private ushort ReadUInt16Core() {
		return this.ReadUInt16();
	}

	private uint ReadUInt32Core() {
		return this.ReadUInt32();
	}
}
// Represents a compound file with a root storage directory.
internal sealed class CompoundFile : IDisposable {
	/// <summary>
	/// Reader kept only when a stream is opened with preserveController set; Dispose clears it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CompoundFileReader reader;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal StorageDirectory root;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ushort minorVersion = 62;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ushort majorVersion = 3;

	/// <summary>
	/// Header byte fields stay null until set; their getters then hand out zeroed arrays of the
	/// fixed length.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[]? classId;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[]? reservedBytes;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[]? stateBits;

	public CompoundFile() {
	}

	// Releases resources occupied by this instance.
	public void Close() {
		this.Dispose();
	}

	/// <summary>
	/// Closes the source only when IsModified is set, which OpenFile does for a file stream it
	/// hands over; a caller's own stream stays open. A second call finds no reader and does
	/// nothing.
	/// </summary>
	public void Dispose() {
		var value = this.reader;

		if(value is not null) {
			if(value.IsModified) {
				value.SourceStream.Close();
			}
			this.reader = null;
		}
	}

	/// <summary>
	/// Loads compound file from the specified path.
	/// </summary>
	/// <param name="path">Path representing a file to load.</param>
	/// <param name="preserveController"><see langword="true"/> to keep the source open; otherwise, <see langword="false"/>.</param>
	public void OpenFile(string path, bool preserveController) {
		// ReadWrite sharing lets other handles keep writing the file while it is read.
		var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

		try {
			this.OpenStream(stream, preserveController);
		}
		finally {
			// With preserveController, ownership of the file stream passes to the kept reader by
			// flagging it, so Dispose closes it later. In every other case, a failed load
			// included, the stream is closed here.
			if(preserveController) {
				if(this.reader is { } value && value.SourceStream == stream) {
					value.IsModified = true;
				}
				else {
					stream.Close();
				}
			}
			else {
				stream.Close();
			}
		}
	}

	/// <summary>
	/// Tries to load compound file from the specified stream.
	/// </summary>
	/// <param name="dataStream">A stream with data to load.</param>
	/// <param name="preserveController"><see langword="true"/> to keep the source open; otherwise, <see langword="false"/>.</param>
	/// <returns><see langword="true"/> if compound file is loaded; otherwise, <see langword="false"/>.</returns>
	public bool TryOpenStream(Stream dataStream, bool preserveController) {
		// A null stream, or one shorter than 512 bytes, is rejected before any state changes;
		// reading Length needs a seekable stream.
		if(dataStream is null || dataStream.Length < 512L) {
			return false;
		}

		// Any earlier reader is released before parsing, so it is gone even when the new stream
		// turns out invalid.
		this.Dispose();

		var compoundFile = new CompoundFileReader(this, dataStream);

		if(compoundFile.IsValid) {
			if(preserveController) {
				this.reader = compoundFile;
			}
			else {
				// Without a kept reader, every stream entry under the root is materialized now,
				// before the caller is free to close the source.
				this.GetRoot().Flush();
			}
		}

		// When the stream is invalid, the new reader is not kept and false is returned.
		return compoundFile.IsValid;
	}

	/// <exception cref="CompoundFileException">The stream does not hold a compound file.</exception>
	public void OpenStream(Stream dataStream, bool preserveController) {
		if(!this.TryOpenStream(dataStream, preserveController)) {
			throw new CompoundFileException("There is no support for loading messages from OLE and Microsoft Office Outlook Message File (.msg) files.");
		}
	}

	/// <summary>
	/// Saves compound file to the specified path.
	/// </summary>
	/// <param name="path">Path representing a file in which to save.</param>
	/// <exception cref="ArgumentException"><paramref name="path"/> is a zero-length string.</exception>
	public void SaveToFile(string path) {
		var stream = new FileStream(path, FileMode.Create);

		try {
			this.SaveToStream(stream);
		}
		finally {
			((IDisposable)stream).Dispose();
		}
	}

	/// <summary>
	/// Saves compound file to the specified stream.
	/// </summary>
	/// <param name="dataStream">The stream where to save.</param>
	/// <exception cref="CompoundFileException"><paramref name="dataStream"/> is <see langword="null" />.</exception>
	public void SaveToStream(Stream dataStream)
	{
		if(dataStream is null) {
			throw new CompoundFileException("Since message is loaded from different format, it cannot be saved.");
		}

		new CompoundFileWriter(this, dataStream).Save();
	}

	/// <summary>
	/// Gets the root storage directory.
	/// </summary>
	public StorageDirectory GetRoot() {
		// The root is created lazily on first request, so it exists even when nothing was loaded.
		if(this.root == null) {
			this.root = new StorageDirectory(StringPool.GetString(-1530273233));
		}
		return this.root;
	}

	internal byte[] GetClassId() {
		return CompoundFile.EnsureBytes(this.classId, 16);
	}

	internal void SetClassId(byte[] value) {
		CompoundFile.AssignBytes(value, 16, ref this.classId);
	}

	internal byte[] GetReservedBytes() {
		return CompoundFile.EnsureBytes(this.reservedBytes, 10);
	}

	internal void SetReservedBytes(byte[] value) {
		CompoundFile.AssignBytes(value, 10, ref this.reservedBytes);
	}

	internal byte[] GetStateBits() {
		return CompoundFile.EnsureBytes(this.stateBits, 4);
	}

	internal void SetStateBits(byte[] value) {
		CompoundFile.AssignBytes(value, 4, ref this.stateBits);
	}

	/// <summary>
	/// Returns the stored array itself, or else a new zeroed array of the given length that is not
	/// stored, so writes to that new array are lost.
	/// </summary>
	internal static byte[] EnsureBytes(byte[]? defaultValue, int length) {
		return defaultValue ?? new byte[length];
	}

	/// <summary>
	/// Rejects an array of any other length; otherwise it stores the caller's array itself, so
	/// later changes to that array show through.
	/// </summary>
	internal static void AssignBytes(byte[] inputBuffer, int length, ref byte[]? fieldValue) {
		if(inputBuffer.Length != length) {
			throw new CompoundFileException("The source stream does not contain a valid MS Outlook message file.");
		}

		fieldValue = inputBuffer;
	}
}

internal static class StringUtilities {
	// Gets the list separator that does not clash with the decimal separator.
	public static char GetListSeparator(this IFormatProvider? formatProvider) {
		// A null provider falls back to the current culture's number format.
		var info = NumberFormatInfo.GetInstance(formatProvider);

		// Example: where the decimal separator is ',' the result is ';', otherwise it is ','.
		return info.NumberDecimalSeparator.Length > 0 && info.NumberDecimalSeparator[0] == ',' ? ';' : ',';
	}

	// Tests whether the values in array are same.
	public static bool AllEqual<T>(T[] source) {
		// Compares every element with the first, so an empty or one-element array counts as all
		// equal.
		for(int i = 1; i < source.Length; ++i) {
			if(!EqualityComparer<T>.Default.Equals(source[0], source[i])) {
				return false;
			}
		}

		return true;
	}

	// Swap references.
	public static void Swap<T>(ref T leftRef, ref T rightRef) {
		var temp = leftRef;

		leftRef = rightRef;
		rightRef = temp;
	}

	// Replaces the text between two substrings with the specified segment.
	public static string ReplaceBetween(string value, string startingAt, string betweenPrefix, string appendedSegment) {
		int startIndex = value.IndexOf(startingAt, StringComparison.Ordinal);

		if(startIndex < 0) {
			return value;
		}

		// The end marker is searched for only after the start marker, and only the first pair is
		// used.
		int endIndex = value.IndexOf(betweenPrefix, startIndex + startingAt.Length, StringComparison.Ordinal);

		// Example: value "a[x]b" with "[", "]" and "y" gives "a[y]b"; if either marker is missing,
		// the input comes back unchanged.
		return endIndex < 0 ? value : value.Substring(0, startIndex + startingAt.Length) + appendedSegment + value.Substring(endIndex);
	}

	// Determines whether the assembly qualified name of the specified type or its base type starts with one of the specified strings.
	public static bool InheritsFromAny(Type type, string[] startStrings) {
		foreach(string startString in startStrings) {
			if(type.AssemblyQualifiedName.StartsWith(startString, StringComparison.Ordinal)) {
				return true;
			}
		}

		// Climbs the BaseType chain, testing each ancestor with ordinal prefix matches, and
		// returns false after the type that has no base.
		return (type = type.BaseType) is { } ? InheritsFromAny(type, startStrings) : false;
	}

	// Indicates whether a string contains only whitespace or is empty.
	public static bool IsBlank(string value) {
		// An empty string counts as blank.
		foreach(char ch in value) {
			if(!char.IsWhiteSpace(ch)) {
				return false;
			}
		}

		return true;
	}

	// Concatenates the members of a constructed array.
	public static string Concatenate(string[] value) {
		var sb = new StringBuilder();

		foreach(string s in value) {
			sb.Append(s);
		}

		return sb.ToString();
	}

	// Ensures that reference is not null.
	public static T EnsureInstance<T>(ref T value) where T : new() {
		// Assigns a new instance back through the reference only when it is null; for a
		// non-nullable value type the check never passes.
		if(value == null) {
			value = new T();
		}

		return value;
	}

	// Escapes control characters in the specified string.
	public static string EscapeControlChars(string? value) {
		// Null and empty input both map to an empty string.
		if(string.IsNullOrEmpty(value)) {
			return string.Empty;
		}

		// The pattern matches a backslash optionally followed by one of the listed escape letters,
		// a zero or a quote. Each match is replaced by the string the switch picks from the
		// match's first character; the default case formats that character's code with a pooled
		// pattern in the invariant culture.
		return Regex.Replace(value!, @"\\[\\abfnrtv0""]?", match => {
			char ch = match.Value[0];

			switch(ch) {
				case '\0':
					return StringPool.GetString(-1530347106);
				case '\a':
					return StringPool.GetString(-1530347113);
				case '\b':
					return StringPool.GetString(-1530347096);
				case '\f':
					return StringPool.GetString(-1530347103);
				case '\n':
					return StringPool.GetString(-1530308987);
				case '\r':
					return StringPool.GetString(-1530347078);
				case '\t':
					return StringPool.GetString(-1530347085);
				case '\v':
					return StringPool.GetString(-1530347068);
				case ' ':
					return StringPool.GetString(-1530272190);
				default:
					return string.Format(CultureInfo.InvariantCulture, StringPool.GetString(-1530347043), Convert.ToInt32(ch));
			}
		});
	}

	// Removes all invalid XML unicode characters from the specified string.
	public static string StripInvalidChars(string? text) {
		// Null or empty input is returned as it came, null included.
		if(string.IsNullOrEmpty(text)) {
			return text!;
		}

		StringBuilder? result = null;

		// The builder is created only at the first invalid character and seeded with the valid
		// prefix, so text with nothing to strip returns the same instance. Example: for "a",
		// U+0001, "b" the builder starts at index 1 with "a", skips U+0001 and appends "b", giving
		// "ab".
		for(int i = 0; i < text.Length; i++) {
			char ch = text[i];

			if(IsValidXmlCharacter(ch)) {
				result?.Append(ch);
			}
			else if(result is null) {
				result = new StringBuilder();
				result.Append(text, 0, i);
			}
		}

		return result is null ? text : result.ToString();
	}

	// Indicates whether a character is valid in XML.
	private static bool IsValidXmlCharacter(char character) =>
		character == '\t' ||
		character == '\n' ||
		character == '\r' ||
		(character >= ' ' && character is not > '\uFFFD');

	// Converts a string into raw byte array, where each character is stored in a separate byte.
	public static byte[] ToBytes(string data) {
		return ToBytes(data, 0, data.Length);
	}

	// Converts a part of a string into raw byte array, where each character is stored in a separate byte.
	public static byte[] ToBytes(string data, int offset, int count) {
		// Each character keeps only its low 8 bits. Example: U+00E9 becomes 0xE9 and U+20AC
		// becomes 0xAC; offset plus count must lie inside the string.
		var result = new byte[count];

		for(int i = 0; i < count; i++) {
			result[i] = (byte)data[offset + i];
		}

		return result;
	}
}

// Provides a lock based on the monitor of this instance.
[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal sealed class SyncLock {
	public SyncLock() {
	}

	/// <summary>
	/// The monitor object is this instance, so the lock is re-entrant for its owning thread; this
	/// returns true only for the thread that holds it.
	/// </summary>
	public bool IsHeld() {
		return Monitor.IsEntered(this);
	}

	public void Acquire() {
		Monitor.Enter(this);
	}

	public bool TryAcquire() {
		return Monitor.TryEnter(this);
	}

	public bool TryAcquire(TimeSpan timeout) {
		return Monitor.TryEnter(this, timeout);
	}

	public bool TryAcquire(int millisecondsTimeout) {
		// A value of -1 becomes a -1 ms timeout, which the monitor treats as waiting without
		// limit.
		return this.TryAcquire(TimeSpan.FromMilliseconds(millisecondsTimeout));
	}

	/// <summary>
	/// Must run on the thread that acquired the lock, once per acquire, or the monitor throws
	/// SynchronizationLockException.
	/// </summary>
	public void Release() {
		Monitor.Exit(this);
	}

	/// <summary>
	/// Enters first, then returns a scope whose Exit releases the lock. As a ref struct the scope
	/// lives only on the stack, and the caller must call Exit, usually in a finally block.
	/// </summary>
	public LockScope AcquireScope() {
		this.Acquire();
		return new LockScope(this);
	}

	// Releases the owning lock when exited.
	public readonly ref struct LockScope {
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly SyncLock owner;

		public LockScope(SyncLock owner) {
			this.owner = owner;
		}

		public void Exit() {
			this.owner.Release();
		}
	}
}
// Represents a storage directory that holds streams and nested directories.
internal sealed class StorageDirectory : ContentPartBase, IEnumerable {
	/// <summary>
	/// Children kept in insertion order; names are not checked for duplicates when appending.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ArrayList children = new ArrayList();

	internal StorageDirectory(string name)
		: base(name)
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public ContentPartBase this[string name] {
		// Linear, ordinal, case-sensitive lookup that returns the first child with the name, or
		// null when none matches.
		get {
			foreach(ContentPartBase child in this.children) {
				if(child.GetName() == name) {
					return child;
				}
			}
			return null;
		}
		// Replaces the first child with that name in place, keeping its position, or appends when
		// none matches.
		set {
			for(int i = 0; i < this.children.Count; i++) {
				if(((ContentPartBase)this.children[i]).GetName() == name) {
					this.children[i] = value;
					return;
				}
			}
			this.children.Add(value);
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public ContentPartBase this[int index] {
		get {
			return (ContentPartBase)this.children[index];
		}
	}

	public void RemoveNamed(string name) {
		// Only the first child with the name is removed; a missing name throws here instead of
		// returning false.
		if(!this.TryRemoveChild(name)) {
			throw new CompoundFileException(StringPool.GetString(-1530273080));
		}
	}

	public bool TryRemoveChild(string name) {
		for(int i = 0; i < this.children.Count; i++) {
			if(((ContentPartBase)this.children[i]).GetName() == name) {
				this.RemoveChildAt(i);
				return true;
			}
		}
		return false;
	}

	public void RemoveChildAt(int index) {
		this.children.RemoveAt(index);
	}

	public int GetChildCount() {
		return this.children.Count;
	}

	/// <summary>
	/// Enumerates the live list, so changing the children while a walk is running throws
	/// InvalidOperationException.
	/// </summary>
	public IEnumerator GetEnumerator() {
		return this.children.GetEnumerator();
	}

	/// <summary>
	/// Appends without checking the name, so a duplicate can be added; the name indexer then finds
	/// only the first.
	/// </summary>
	public StorageDirectory AddDirectory(string name) {
		var directory = new StorageDirectory(name);
		this.children.Add(directory);
		return directory;
	}

	public StorageDirectory AddOrReplaceDirectory(string name) {
		var directory = new StorageDirectory(name);
		this[name] = directory;
		return directory;
	}

	public MimePartBase AddStream(string name, byte[] data) {
		var stream = new MimePartBase(name, data);
		this.children.Add(stream);
		return stream;
	}

	public MimePartBase AddOrReplaceStream(string name, byte[] data) {
		var stream = new MimePartBase(name, data);
		this[name] = stream;
		return stream;
	}

	/// <summary>
	/// The stream is created with a known length and a delegate that supplies its bytes later.
	/// </summary>
	public MimePartBase AddLazyStream(string name, int length, ContentDelegate content) {
		var stream = new MimePartBase(name, length, content);
		this.children.Add(stream);
		return stream;
	}

	public void Visit(VisitCallback callback) {
		this.VisitWithState(callback, null);
	}

	public void VisitWithState(VisitCallback callback, object state) {
		var stack = new ArrayList();
		// Slot 0 carries the caller's state and slot 1 starts empty for depth-1 entries to fill;
		// each descent adds one slot and removes it afterwards.
		stack.Add(state);
		stack.Add(null);
		this.VisitEntries(1, callback, stack);
	}

	public void WriteTo(StorageDirectory source, bool keepContent) {
		if(source == null) {
			throw new CompoundFileException(StringPool.GetString(-1530273056));
		}
		// Copies the source tree's shape into this directory, passed as state; stream entries
		// become lazy streams that read the source part.
		source.VisitWithState(new VisitCallback(CopyEntry), this);
		// Without keepContent, the copied streams are materialized now rather than on demand.
		if(!keepContent) {
			this.Flush();
		}
	}

	public void Flush() {
		this.Visit(new VisitCallback(MaterializeEntry));
	}

	internal void AddEntry(ContentPartBase entry) {
		this.children.Add(entry);
	}

	internal bool VisitEntries(int depth, VisitCallback callback, ArrayList stack) {
		foreach(ContentPartBase entry in this) {
			// Each entry gets a fresh context with all three flags set, so a callback's choices
			// apply only to that entry.
			var context = new VisitContext(entry, this, depth, true, true, true, ArrayList.FixedSize(stack));
			callback(context);
			if(!context.GetContinueWalk()) {
				return false;
			}
			if(context.GetDescend()) {
				var directory = entry as StorageDirectory;
				if(directory != null) {
					stack.Add(null);
					bool result = directory.VisitEntries(depth + 1, callback, stack);
					// Removing the slot after the child walk restores the list to this level's
					// size.
					stack.RemoveAt(stack.Count - 1);
					// A false result from below means a callback stopped the walk, so it
					// propagates up.
					if(!result) {
						return false;
					}
				}
			}
			// Leaving early still returns true, so the parent goes on with its own next entry.
			if(!context.GetContinueSiblings()) {
				break;
			}
		}
		return true;
	}

	private static void MaterializeEntry(VisitContext context) {
		var stream = context.GetEntry() as MimePartBase;
		if(stream != null) {
			stream.Materialize();
		}
	}

	private static void CopyEntry(VisitContext context) {
		// Slot depth-1 holds the target for this level: the caller's root at depth 1, or the copy
		// of the parent directory set one level up. Example: for root/A/s, A at depth 1 reads slot
		// 0 and writes its copy to slot 1, and s at depth 2 reads slot 1 and lands in the copy of
		// A.
		var target = (StorageDirectory)context.GetSiblings()[context.GetDepth() - 1];
		var stream = context.GetEntry() as MimePartBase;
		if(stream != null) {
			var source = new StreamContentSource(stream);
			target.AddLazyStream(stream.GetName(), stream.GetLength(), new ContentDelegate(source.GetContent));
			return;
		}
		var directory = context.GetEntry() as StorageDirectory;
		// The new directory goes into this depth's slot, where its children look for their target.
		context.GetSiblings()[context.GetDepth()] = target.AddDirectory(directory.GetName());
	}

	public void SaveToFile(string path) {
		// FileMode.Create overwrites any existing file at the path.
		var stream = new FileStream(path, FileMode.Create);
		try {
			this.SaveToStream(stream);
		}
		finally {
			((IDisposable)stream).Dispose();
		}
	}

	public void SaveToStream(Stream stream) {
		// Writes through a temporary compound file whose root takes a lazy copy of this tree;
		// keepContent skips materializing, and the file is disposed even when saving fails.
		var file = new CompoundFile();
		try {
			file.GetRoot().WriteTo(this, true);
			file.SaveToStream(stream);
		}
		finally {
			file.Dispose();
		}
	}

	// Supplies the data of a stream on demand.
	private sealed class StreamContentSource {
		/// <summary>
		/// Source part whose data the copied stream reads.
		/// </summary>
		private MimePartBase part;

		public StreamContentSource(MimePartBase part) {
			this.part = part;
		}

		/// <summary>
		/// The owner argument is ignored; data is fetched from the source part at each call.
		/// </summary>
		public byte[] GetContent(MimePartBase owner) {
			return this.part.GetData();
		}
	}
}

// Holds the default profile map.
internal static class DefaultProfile {
	public static readonly OidMap Profile;

	/// <summary>
	/// Runs once before first use. The first three pairs go straight into the map; the fourth is
	/// added through AddEntry, whose result is built into the stored profile.
	/// </summary>
	static DefaultProfile() {
		var map = new OidMap();
		map.Add(StringPool.GetString(-1530273755), StringPool.GetString(-1530273720));
		map.Add(StringPool.GetString(-1530273726), StringPool.GetString(-1530273686));
		map.Add(StringPool.GetString(-1530273668), StringPool.GetString(-1530273660));
		Profile = map.AddEntry(StringPool.GetString(-1530273640), StringPool.GetString(-1530273668)).Build();
	}
}
