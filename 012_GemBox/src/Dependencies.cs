/*
 * Gathers several helpers. Stream extension methods read and write integers in big- or
 * little-endian byte order, byte-per-char strings, UTF-8 text and spans. CodePointEnumerator walks
 * UTF-16 text by code point and attaches a supplementary variation selector to the surrogate-pair
 * code point before it. LineTrackingWriter writes single bytes while counting position, line and
 * column. ItemCollection is a list of FontMap items tied to a CustomFontFamily owner; it caches
 * index ranges per ColorSpec key and drops that cache whenever its items change.
 */
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;

internal static class StreamExtensions2
{
	/// <summary>
	/// Each thread gets its own pool. Because a [ThreadStatic] field starts out null on every
	/// thread, GetPool creates the pool lazily instead of using a field initializer.
	/// </summary>
	[ThreadStatic]
	private static BufferPool<byte> Pool;
	/// <summary>
	/// Shared by the UTF-8 helpers below. It is constructed with false for the byte order mark, so
	/// GetPreamble is empty.
	/// </summary>
	private static readonly Encoding StrictUTF8 = new System.Text.UTF8Encoding(false);

	private static BufferPool<byte> GetPool()
	{
		if (Pool == null)
		{
			Pool = new BufferPool<byte>(1);
		}

		return Pool;
	}

	/// <summary>
	/// Reads one byte through ReadFully into a buffer taken from the thread's pool with gfa. It
	/// returns the byte as 0 to 255, or -1 when nothing could be read, and passes the buffer back
	/// to gfb before returning.
	/// </summary>
	public static int ReadByteChecked(this Stream stream)
	{
		var arrayPool = GetPool();
		var bytes = arrayPool.gfa(1);
		int result;

		if (ReadFully(stream, bytes) <= 0)
		{
			result = -1;
		}
		else
		{
			result = bytes[0];
		}

		arrayPool.gfb(bytes);

		return result;
	}

	public static void WriteRawByte(this Stream stream, byte value)
	{
		var arrayPool = GetPool();
		var bytes = arrayPool.gfa(1);
		bytes[0] = value;

		WriteBytes(stream, bytes);

		arrayPool.gfb(bytes);
	}

	internal static int ReadRawByte(this Stream s) { return s.ReadByte(); }

	/// <summary>
	/// The first byte read is the high byte: 0x12 then 0x34 gives 0x1234. The reads happen in this
	/// order because C# evaluates operands left to right.
	/// </summary>
	public static ushort ReadUInt16BigEndian(this Stream stream)
	{
		return (ushort)((stream.ReadByte() << 8) | (stream.ReadByte()));
	}

	public static void WriteUInt16BigEndian(this Stream stream, ushort value)
	{
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
	}

	/// <summary>
	/// The first byte read is the low byte: 0x34 then 0x12 gives 0x1234.
	/// </summary>
	public static ushort ReadUInt16LittleEndian(this Stream stream)
	{
		return (ushort)(stream.ReadByte() | (stream.ReadByte() << 8));
	}

	public static void WriteUInt16LittleEndian(this Stream stream, ushort value)
	{
		stream.WriteByte((byte)value);
		stream.WriteByte((byte)(value >> 8));
	}

	/// <summary>
	/// The bytes 00 00 01 00 give 256. A first byte of 0x80 or more produces a negative result.
	/// </summary>
	public static int ReadInt32BigEndian(this Stream stream)
	{
		return (stream.ReadByte() << 24) | (stream.ReadByte() << 16) | (stream.ReadByte() << 8) | (stream.ReadByte());
	}

	/// <summary>
	/// Each shift moves the wanted byte down, and the byte cast keeps only the low 8 bits. For
	/// example, 0x01020304 is written as 01 02 03 04.
	/// </summary>
	public static void WriteInt32BigEndian(this Stream stream, int value)
	{
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
	}

	public static int ReadInt32LittleEndian(this Stream stream)
	{
		return (stream.ReadByte()) | (stream.ReadByte() << 8) | (stream.ReadByte() << 16) | (stream.ReadByte() << 24);
	}

	public static void WriteInt32LittleEndian(this Stream stream, int value)
	{
		stream.WriteByte((byte)value);
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 24));
	}

	public static uint ReadUInt32BigEndian(this Stream stream)
	{
		return (uint)((stream.ReadByte() << 24) | (stream.ReadByte() << 16) | (stream.ReadByte() << 8) | (stream.ReadByte()));
	}

	public static void WriteUInt32BigEndian(this Stream stream, uint value)
	{
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
	}

	public static uint ReadUInt32LittleEndian(this Stream stream)
	{
		return (uint)((stream.ReadByte()) | (stream.ReadByte() << 8) | (stream.ReadByte() << 16) | (stream.ReadByte() << 24));
	}

	public static void WriteUInt32LittleEndian(this Stream stream, uint value)
	{
		stream.WriteByte((byte)value);
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 24));
	}

	public static long ReadInt64BigEndian(this Stream stream)
	{
		// The value is built from two 32-bit halves. The low half is cast to uint so it is
		// zero-extended. Without that cast, a low half of 0xFFFFFFFF would read as int -1 and set
		// all 32 upper bits.
		return (long)((stream.ReadByte() << 24) | (stream.ReadByte() << 16) | (stream.ReadByte() << 8) | (stream.ReadByte())) << 32
			| (uint)((stream.ReadByte() << 24) | (stream.ReadByte() << 16) | (stream.ReadByte() << 8) | (stream.ReadByte()));
	}

	public static void WriteInt64BigEndian(this Stream stream, long value)
	{
		stream.WriteByte((byte)(value >> 56));
		stream.WriteByte((byte)(value >> 48));
		stream.WriteByte((byte)(value >> 40));
		stream.WriteByte((byte)(value >> 32));
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
	}

	public static long ReadInt64LittleEndian(this Stream stream)
	{
		// Same scheme as the big-endian read, but the first four bytes form the zero-extended low
		// half.
		return (uint)((stream.ReadByte()) | (stream.ReadByte() << 8) | (stream.ReadByte() << 16) | (stream.ReadByte() << 24))
			| ((long)((stream.ReadByte()) | (stream.ReadByte() << 8) | (stream.ReadByte() << 16) | (stream.ReadByte() << 24)) << 32);
	}

	public static void WriteInt64LittleEndian(this Stream stream, long value)
	{
		stream.WriteByte((byte)value);
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 32));
		stream.WriteByte((byte)(value >> 40));
		stream.WriteByte((byte)(value >> 48));
		stream.WriteByte((byte)(value >> 56));
	}

	public static ulong ReadUInt64BigEndian(this Stream stream)
	{
		return (ulong)((stream.ReadByte() << 24) | (stream.ReadByte() << 16) | (stream.ReadByte() << 8) | (stream.ReadByte())) << 32
			| (uint)((stream.ReadByte() << 24) | (stream.ReadByte() << 16) | (stream.ReadByte() << 8) | (stream.ReadByte()));
	}

	public static void WriteUInt64BigEndian(this Stream stream, ulong value)
	{
		stream.WriteByte((byte)(value >> 56));
		stream.WriteByte((byte)(value >> 48));
		stream.WriteByte((byte)(value >> 40));
		stream.WriteByte((byte)(value >> 32));
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
	}

	public static ulong ReadUInt64LittleEndian(this Stream stream)
	{
		return (uint)((stream.ReadByte()) | (stream.ReadByte() << 8) | (stream.ReadByte() << 16) | (stream.ReadByte() << 24))
			| ((ulong)((stream.ReadByte()) | (stream.ReadByte() << 8) | (stream.ReadByte() << 16) | (stream.ReadByte() << 24)) << 32);
	}

	public static void WriteUInt64LittleEndian(this Stream stream, ulong value)
	{
		stream.WriteByte((byte)value);
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 32));
		stream.WriteByte((byte)(value >> 40));
		stream.WriteByte((byte)(value >> 48));
		stream.WriteByte((byte)(value >> 56));
	}

	/// <summary>
	/// On success the stream is left just past the string, and past the zero byte too when
	/// assertEnd is set. On failure a seekable stream is moved back to where it started, but a
	/// non-seekable stream keeps the bytes already consumed.
	/// </summary>
	public static bool MatchesString(this Stream stream, string str, bool assertEnd)
	{
		// Zero is only a placeholder, because the position is restored only when the stream can
		// seek.
		var oldPosition = stream.CanSeek ? stream.Position : 0;
		var equalCount = 0;
		int b;

		// Each byte is compared as a char, so only strings made of chars below 256 can match. If
		// the stream ends early, this is a mismatch too.
		while (equalCount < str.Length && (b = stream.ReadByte()) >= 0)
		{
			if (b != str[equalCount])
			{
				if (stream.CanSeek)
				{
					stream.Position = oldPosition;
				}

				return false;
			}

			equalCount++;
		}

		// For str "AB" with assertEnd, the input "AB\0" matches. The input "A" fails with
		// equalCount 1, and "ABC" fails because 'C' is not 0.
		if (equalCount < str.Length || (assertEnd && stream.ReadByte() != 0))
		{
			if (stream.CanSeek)
			{
				stream.Position = oldPosition;
			}

			return false;
		}

		return true;
	}

	/// <summary>
	/// Stops at a zero byte or at the end of the stream. The terminator is consumed but not
	/// appended, and each byte becomes the char with the same value.
	/// </summary>
	public static string ReadNullTerminatedString(this Stream stream)
	{
		var builder = StringBuilderHelper.jhg(16);

		int x;
		while ((x = stream.ReadByte()) > 0)
		{
			builder.Append((char)x);
		}

		return StringBuilderHelper.jhi(builder);
	}

	/// <summary>
	/// Always makes exactly length ReadByte calls. A byte missing past the end becomes (char)-1,
	/// which is U+FFFF.
	/// </summary>
	public static string ReadFixedString(this Stream stream, int length)
	{
		var chars = new char[length];

		for (var i = 0; i < length; i++)
		{
			chars[i] = (char)stream.ReadByte();
		}

		return new string(chars);
	}

	/// <summary>
	/// Unlike ReadNullTerminatedString, this keeps zero bytes and stops only at the end of the
	/// stream.
	/// </summary>
	public static string ReadStringToEnd(this Stream stream)
	{
		var builder = StringBuilderHelper.jhg(16);

		int x;
		while ((x = stream.ReadByte()) >= 0)
		{
			builder.Append((char)x);
		}

		return StringBuilderHelper.jhi(builder);
	}

	public static void WriteLatin1String(this Stream stream, string value)
	{
		// Convert.ToByte throws OverflowException for any char above 255. All chars are converted
		// before the write, so in that case nothing is written.
		WriteBytes(stream, Array.ConvertAll(value.ToCharArray(), (c) => Convert.ToByte(c)));
	}

	/// <summary>
	/// If the stream ends early, the unfilled tail of the array stays zero and decodes as U+0000
	/// chars.
	/// </summary>
	public static string ReadUtf8String(this Stream stream, int length)
	{
		var bytes = new byte[length];
		ReadFully(stream, bytes);

		return StrictUTF8.GetString(bytes);
	}

	/// <summary>
	/// Decodes from the current position to the end and leaves the stream at its end.
	/// </summary>
	public static string ReadUtf8ToEnd(this Stream stream)
	{
		var memoryStream = stream as MemoryStream;
		if (memoryStream != null)
		{
			// ToArray copies the whole content whatever the position, so decoding starts at the
			// position instead of at 0.
			byte[] all = memoryStream.ToArray();
			// Math.Min handles a position set beyond the length. In that case start equals the
			// length and the result is an empty string.
			int start = (int)Math.Min(memoryStream.Position, all.Length);
			// When start equals Position, this moves Position to the end. When Position was
			// already beyond the length, it adds 0.
			memoryStream.Position += all.Length - start;
			return StrictUTF8.GetString(all, start, all.Length - start);
		}
		else
		{
			// Capacity is preset to the full stream length when it is known, to limit regrowth
			// during CopyTo.
			using (var memoryStreamNew = new MemoryStream(stream.CanSeek ? (int)stream.Length : 0))
			{
				stream.CopyTo(memoryStreamNew);

				var arraySegment = dv.gac(memoryStreamNew);
				return StrictUTF8.GetString(arraySegment.Array, 0, arraySegment.Count);
			}
		}
	}

	public static void WriteUtf8String(this Stream stream, string value)
	{
		WriteBytes(stream, StrictUTF8.GetBytes(value));
	}

	/// <summary>
	/// Fills the whole array unless the stream ends first.
	/// </summary>
	public static int ReadFully(this Stream stream, byte[] buffer)
	{
		return ReadFully(stream, buffer, 0, buffer.Length);
	}

	public static void WriteBytes(this Stream stream, byte[] buffer)
	{
		stream.Write(buffer, 0, buffer.Length);
	}

	/// <summary>
	/// Loops because Stream.Read may return fewer bytes than asked for, and stops when the buffer
	/// is full or Read returns 0. For example, with length 10, reads of 6 and then 4 return 10,
	/// while reads of 6 and then 0 return 6.
	/// </summary>
	public static int ReadFully(this Stream stream, byte[] buffer, int offset, int length)
	{
		var initialLength = length;
		int readLength;

		do
		{
			readLength = stream.Read(buffer, offset, length);
			offset += readLength;
			length -= readLength;
		}
		while (readLength > 0 && length > 0);

		return initialLength - length;
	}

	/// <summary>
	/// Spans of up to 1024 bytes are filled byte by byte and come up short only at the end of the
	/// stream. Larger spans take a single Read into a rented array, so they can return fewer bytes
	/// before the end.
	/// </summary>
	public static int ReadIntoSpan(this Stream stream, Span<byte> buffer)
	{
		if (buffer.Length <= 1024)
		{
			for (int i = 0; i < buffer.Length; ++i)
			{
				int value = stream.ReadByte();

				if (value == -1)
				{
					return i;
				}

				buffer[i] = (byte)value;
			}

			return buffer.Length;
		}
		else
		{
			// The rented array may be longer than asked for, so only buffer.Length bytes are
			// requested and copied.
			var temporaryBuffer = ArrayPool<byte>.Shared.Rent(buffer.Length);

			try
			{
				int readLength = stream.Read(temporaryBuffer, 0, buffer.Length);
				new ReadOnlySpan<byte>(temporaryBuffer, 0, readLength).CopyTo(buffer);

				return readLength;
			}
			finally
			{
				ArrayPool<byte>.Shared.Return(temporaryBuffer, clearArray: false);
			}
		}
	}

	public static unsafe void WriteSpan(this Stream stream, ReadOnlySpan<byte> buffer)
	{
		if (buffer.Length <= 1024)
		{
			for (int i = 0; i < buffer.Length; ++i)
			{
				stream.WriteByte(buffer[i]);
			}
		}
		else
		{
			// An UnmanagedMemoryStream is used to avoid allocating a temporary managed array.
			// Allocating one would be very inefficient when the length of the buffer is big.
			fixed (byte* pointer = &buffer.GetPinnableReference())
			{
				// The stream wraps the pinned pointer, so it is used and disposed inside the fixed
				// block while the memory stays pinned.
				var memoryStream = new UnmanagedMemoryStream(pointer, buffer.Length);

				try
				{
					memoryStream.CopyTo(stream);
				}
				finally
				{
					memoryStream.Dispose();
				}
			}
		}
	}
}

/// <summary>
/// Helpers for classifying code points. It also holds the enumerator that CodePointEnumerator users
/// walk UTF-16 text with.
/// </summary>
internal abstract class CodePointClassifier : Utf16Helpers
{
	protected CodePointClassifier()
	{
	}

	/// <summary>
	/// Matches one char that is U+2028, U+2029, a double quote, a backslash, or a control char from
	/// U+0000 to U+001F.
	/// </summary>
	public static readonly System.Text.RegularExpressions.Regex ClassRegex = RegexFactory.CreateRegex(
"[\\u2028\\u2029\"\\\\\\u0000-\\u001f]",
System.Text.RegularExpressions.RegexOptions.None
);

	/// <summary>
	/// Returns false for every input, as does IsDisallowedPart.
	/// </summary>
	public static bool IsDisallowedStart(int codePoint)
	{
		return false;
	}

	public static bool IsDisallowedPart(int codePoint)
	{
		return false;
	}

	/// <summary>
	/// Covers U+FE00 to U+FE0F through the mask and U+E0100 to U+E01EF through the range. For
	/// example, 0xFE0F &amp; 0xFFF0 gives 0xFE00.
	/// </summary>
	public static bool IsVariationSelector(int codePoint)
	{
		return (codePoint & 0xfff0) == 0xfe00 || (codePoint >= 0xe0100 && codePoint <= 0xe01ef);
	}

	/// <summary>
	/// Only BMP code points can return true here, because char.IsWhiteSpace needs a single char.
	/// IsSpaceCodePoint has the same body.
	/// </summary>
	public static bool IsWhitespaceCodePoint(int codePoint)
	{
		return Utf16Helpers.IsBmp(codePoint) && char.IsWhiteSpace((char)codePoint);
	}

	public static bool IsSpaceCodePoint(int codePoint)
	{
		return Utf16Helpers.IsBmp(codePoint) && char.IsWhiteSpace((char)codePoint);
	}

	/// <summary>
	/// Enumerates code points in source from startIndex up to endIndex. A code point that
	/// ReadCodePoint flags as a pair may carry a following paired variation selector as lookahead,
	/// which the next MoveNext skips. Any other code point that was read ahead is kept in the saved
	/// fields and reused, so it is never decoded twice.
	/// </summary>
	public struct CodePointEnumerator : IEnumerator<int>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly string source;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int startIndex;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int endIndex;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int currentCodePoint;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int position;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int width;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isPair;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int lookaheadCodePoint;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int lookaheadWidth;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int savedCodePoint;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int savedWidth;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool savedIsPair;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool hasSaved;

		public CodePointEnumerator(string text)
			: this(text, 0, text.Length)
		{
		}

		public CodePointEnumerator(string text, int index, int length)
		{
			source = text;
			startIndex = index;
			endIndex = index + length;
			currentCodePoint = 0;
			position = index;
			width = 0;
			isPair = false;
			lookaheadCodePoint = 0;
			lookaheadWidth = 0;
			savedCodePoint = 0;
			savedWidth = 0;
			savedIsPair = false;
			hasSaved = false;
		}

		/// <summary>
		/// Is 0 before the first MoveNext and after the enumeration ends.
		/// </summary>
		public int Current
			=> currentCodePoint;

		public bool GetCurrentIsPair()
		{
			return isPair;
		}

		public int GetPosition()
		{
			return position;
		}

		public int GetCurrentWidth()
		{
			return width;
		}

		public bool HasLookahead()
		{
			return lookaheadWidth > 0;
		}

		public int GetLookaheadCodePoint()
		{
			return lookaheadCodePoint;
		}

		public int GetNextPosition()
		{
			return position + width;
		}

		public int GetLookaheadWidth()
		{
			return lookaheadWidth;
		}

		public bool MoveNext()
		{
			// Skips the current code point and any attached selector. For example, position 0,
			// width 2 and lookahead width 2 give next = 4. On the first call width is 0, so next
			// is startIndex.
			var next = position + width + lookaheadWidth;
			lookaheadCodePoint = 0;
			lookaheadWidth = 0;

			// At the end all state is reset, so Current reads 0 and the position is endIndex.
			if (next >= endIndex)
			{
				currentCodePoint = 0;
				position = endIndex;
				width = 0;
				isPair = false;
				hasSaved = false;

				return false;
			}

			position = next;

			if (hasSaved)
			{
				currentCodePoint = savedCodePoint;
				width = savedWidth;
				isPair = savedIsPair;
				hasSaved = false;
			}
			else
			{
				currentCodePoint = Utf16Helpers.ReadCodePoint(source, next, out width, out isPair);
			}

			next += width;

			// Reads ahead only after a pair that is not itself a selector and when text remains in
			// the range.
			if (isPair && next < endIndex && !CodePointClassifier.IsVariationSelector(currentCodePoint))
			{
				int unicodeStandardizedVariationSelectorType;
				int length;
				bool isSurrogatePair;

				unicodeStandardizedVariationSelectorType = Utf16Helpers.ReadCodePoint(source, next, out length, out isSurrogatePair);

				// The selector is attached only if it is a surrogate pair that lies fully inside
				// the range.
				if (isSurrogatePair
						&& CodePointClassifier.IsVariationSelector(unicodeStandardizedVariationSelectorType)
						&& next + length <= endIndex)
				{
					lookaheadCodePoint = unicodeStandardizedVariationSelectorType;
					lookaheadWidth = length;
				}
				else
				{
					// Keeps the code point that was read ahead, so the next MoveNext uses it
					// instead of calling ReadCodePoint again.
					savedCodePoint = unicodeStandardizedVariationSelectorType;
					savedWidth = length;
					savedIsPair = isSurrogatePair;

					hasSaved = true;
				}
			}

			return true;
		}

		object System.Collections.IEnumerator.Current
			=> currentCodePoint;

		void System.Collections.IEnumerator.Reset()
		{
			// Rebuilds the struct from its stored range, which puts it back before the first code
			// point.
			this = new CodePointClassifier.CodePointEnumerator(source, startIndex, endIndex - startIndex);
		}

		void IDisposable.Dispose()
		{
		}
	}
}

internal static class ContextExtensions
{
	public static Element3 Bind(this Element3 element)
	{
		// Uses a new default agi when the caller passes no options.
		return Bind(element, new agi());
	}

	public static Element3 Bind(this Element3 element, agi options)
	{
		return element.__n008d837d91db9d0538987f45((IEffect)ResamplerBase.Create(options));
	}
}

/// <summary>
/// Singleton reached only through GetInstance, since the constructor is private. CreateItem returns
/// a new dmi on every call.
/// </summary>
internal sealed class SharedProvider : ProviderBase<dmi>, FormatKey
{
	private SharedProvider()
	{
	}

	private static readonly SharedProvider instance = new SharedProvider();

	public static SharedProvider GetInstance()
	{
		return instance;
	}

	public string GetDisplayName()
	{
		return "dimension";
	}

	public string GetDescription()
	{
		return "value";
	}

	public IEnumerable<string> __n3d91a53d0addd12da47aff72()
	{
		return sx.jrj;
	}

	public IEnumerable<string> __n479fd661cf9cf076bebe9881()
	{
		return sx.jrk;
	}

	public dmi CreateItem()
	{
		return new dmi();
	}
}

/// <summary>
/// Holds a name, an owner and an items array. GetItems returns the same array that was passed in,
/// so changes made through it are seen by the bundle.
/// </summary>
internal sealed class Bundle
{
	private string name;
	private sl owner;
	private readonly FillSource[] items;

	public Bundle(string name, sl owner, FillSource[] items)
	{
		SetName(name);
		SetOwner(owner);

		this.items = items;
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	public sl GetOwner()
	{
		return owner;
	}

	public void SetOwner(sl value)
	{
		owner = value;
	}

	public FillSource[] GetItems()
	{
		return items;
	}
}

internal static class ThrowHelper2
{
	/// <summary>
	/// NoInlining keeps the throwing code out of callers that get inlined. The generic return type
	/// lets a call stand where a value of type T is expected, although it never returns.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static T ThrowAs<T>(CodePointSource detail)
	{
		throw new AppException(detail);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowFailure()
	{
		throw new ConfigException("This value can't be always determined statically.");
	}
}

/// <summary>
/// Writes one byte at a time through WriteTracked and counts the bytes written plus the current
/// line and column. Line and column both start at -1 until the first write.
/// </summary>
internal sealed class LineTrackingWriter : ehg, IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool leaveOpen;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Stream stream;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private long position;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte lastByte = 10;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int lineNumber = -1;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int columnNumber = -1;

	public LineTrackingWriter(Stream baseStream, bool leaveOpen)
	{
		stream = baseStream;
		this.leaveOpen = leaveOpen;
	}

	public Stream GetBaseStream()
	{
		return stream;
	}

	public long __ne6ca87c2e39bb69f012ebfe0()
	{
		return position;
	}

	public void SetPosition(long value)
	{
		// The position only advances through writes and can't be set.
		throw new NotSupportedException();
	}

	public int GetLineNumber()
	{
		return lineNumber;
	}

	public int GetColumnNumber()
	{
		return columnNumber;
	}

	public byte GetLastByte()
	{
		return lastByte;
	}

	public void WriteTracked(byte value)
	{
		if (lastByte == 10 || lastByte == 13 && value != 10)
		{
			// New line.
			lineNumber++;
			columnNumber = 0;
		}

		lastByte = value;

		stream.WriteByte(value);
		position++;
		columnNumber++;
	}

	public void Dispose()
	{
		// Leaves the stream alone when leaveOpen is set. Setting the field to null makes a second
		// Dispose do nothing.
		if (!leaveOpen && stream != null)
		{
			stream.Dispose();
			stream = null;
		}
	}
}

/// <summary>
/// Contains, IndexOf and ValidateItem read fcw() on an item, and every insertion or removal calls
/// fdh with this collection or with null. Those calls must therefore stay paired with every change
/// to items.
/// </summary>
[DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView<FontMap>))]
internal sealed class ItemCollection : IList<FontMap>, IList
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly CustomFontFamily owner;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly List<FontMap> items;
	/// <summary>
	/// Built lazily by GetRangesFor and dropped by ResetRangeCache whenever items are changed.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Dictionary<ColorSpec, ushort[]> rangesByKey;
	/// <summary>
	/// Ranges for the null key. This is the fallback when no key in the request has ranges.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ushort[] defaultRanges;

	internal ItemCollection(CustomFontFamily owner, List<FontMap> bookmarks)
	{
		this.owner = owner;
		items = bookmarks;

		for (int i = 0; i < items.Count; ++i)
		{
			items[i].fdh(this);
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly ItemCollection Empty = new ItemCollection(null, new List<FontMap>());

	public bool IsReadOnly
		=> owner == null ? true : owner.pcp().acgj();

	public int Count
		=> items.Count;

	public FontMap this[int index]
	{
		get
		{
			return items[index];
		}
		set
		{
			EnsureEditable();
			ValidateItem(value);

			var oldItem = items[index];
			oldItem.fdh(null);

			items[index] = value;
			value.fdh(this);

			// The ranges depend on each position's fcx(), so the cache survives a replacement
			// whose fcx() is the same reference.
			if (!ReferenceEquals(value.fcx(), oldItem.fcx()))
			{
				ResetRangeCache();
			}
		}
	}

	public bool Contains(FontMap item)
	{
		// Answers by asking the item whether fcw() is this collection, without scanning the list.
		return item == null ? false : item.fcw() == this;
	}

	public int IndexOf(FontMap item)
	{
		if (!Contains(item))
		{
			return -1;
		}

		return items.IndexOf(item);
	}

	public void Insert(int index, FontMap item)
	{
		EnsureEditable();
		ValidateItem(item);

		// Ranges store indices and exclusive ends as ushort. At Count 65533 an insert is still
		// allowed, while at Count 65534 it throws, so Count stays at most 65534.
		if (items.Count + 1 >= 65535)
		{
			throw new InvalidOperationException("Maximum number of bookmarks reached.");
		}

		items.Insert(index, item);
		item.fdh(this);

		ResetRangeCache();
	}

	public void Add(FontMap item)
	{
		Insert(Count, item);
	}

	public void RemoveAt(int index)
	{
		EnsureEditable();

		items[index].fdh(null);
		items.RemoveAt(index);

		ResetRangeCache();
	}

	public bool Remove(FontMap item)
	{
		// IndexOf returns -1 for an item that is not in this collection, so nothing changes and
		// false is returned.
		int index = IndexOf(item);
		if (index >= 0)
		{
			RemoveAt(index);
			return true;
		}

		return false;
	}

	public void Clear()
	{
		EnsureEditable();

		// Every item is released with fdh(null) before the list is emptied.
		for (int i = 0; i < items.Count; ++i)
		{
			items[i].fdh(null);
		}

		items.Clear();

		ResetRangeCache();
	}

	public void CopyTo(FontMap[] array, int index)
	{
		items.CopyTo(array, index);
	}

	public IEnumerator<FontMap> GetEnumerator()
	{
		return ((IEnumerable<FontMap>)items).GetEnumerator();
	}

	internal void ResetRangeCache()
	{
		rangesByKey = null;
		defaultRanges = null;
	}

	/// <summary>
	/// Candidates come from languageRegions.tcu().tdq(), and the first one with ranges built for it
	/// wins. An entry whose tct() has Length 0 ends the search early. When nothing matches, or
	/// languageRegions is null, the null-key ranges are used.
	/// </summary>
	internal ushort[] GetRangesFor(ColorSpec languageRegions)
	{
		if (languageRegions != null)
		{
			if (rangesByKey == null)
			{
				rangesByKey = BuildRanges(items);
			}

			var enumerator = languageRegions.tcu().tdq();
			try
			{
				while (enumerator.MoveNext())
				{
					var languageRegion = enumerator.Current;
					if (languageRegion.tct().Length == 0)
					{
						break;
					}

					if (rangesByKey.TryGetValue(languageRegion, out var indexRanges))
					{
						return indexRanges;
					}
				}
			}
			finally
			{
				enumerator.Dispose();
			}
		}

		if (defaultRanges == null)
		{
			defaultRanges = BuildRanges(items, null);
		}

		return defaultRanges;
	}

	/// <summary>
	/// indexRanges holds flat start/end pairs with exclusive ends. For example, {0,2,5,6} scans
	/// items 0, 1 and 5, returns the first one for which fdg(id) is true, or null if none is.
	/// </summary>
	internal FontMap FindItemAt(ushort[] indexRanges, int id)
	{
		for (int i = 0; i < indexRanges.Length; i += 2)
		{
			int startIndex = indexRanges[i];
			int endIndex = indexRanges[i + 1];

			for (int j = startIndex; j < endIndex; ++j)
			{
				var bookmark = items[j];
				if (bookmark.fdg(id))
				{
					return bookmark;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Collects each maximal run of consecutive items for which fdk holds as a start/end pair. For
	/// example, matches at 0, 1 and 4 give {0,2,4,5}.
	/// </summary>
	private static ushort[] BuildRanges(List<FontMap> bookmarks, ColorSpec languageRegion)
	{
		var indexRanges = new List<ushort>(6);

		for (int i = 0; i < bookmarks.Count; ++i)
		{
			if (FontMap.fdk(bookmarks[i].fcx(), languageRegion))
			{
				indexRanges.Add((ushort)i);

				// After the inner loop, i points at an item that failed fdk, or at Count. The
				// outer ++i skips that item, which is harmless because it is already known not to
				// match.
				++i;
				for (; i < bookmarks.Count; ++i)
				{
					if (!FontMap.fdk(bookmarks[i].fcx(), languageRegion))
					{
						break;
					}
				}

				indexRanges.Add((ushort)i);
			}
		}

		return indexRanges.ToArray();
	}

	/// <summary>
	/// Builds one entry per distinct non-null fcx() key, using the dictionary's equality for
	/// ColorSpec.
	/// </summary>
	private static Dictionary<ColorSpec, ushort[]> BuildRanges(List<FontMap> bookmarks)
	{
		var indexRanges = new Dictionary<ColorSpec, ushort[]>();

		for (int i = 0; i < bookmarks.Count; ++i)
		{
			var languageRegion = bookmarks[i].fcx();
			if (languageRegion != null && !indexRanges.ContainsKey(languageRegion))
			{
				indexRanges.Add(languageRegion, BuildRanges(bookmarks, languageRegion));
			}
		}

		return indexRanges;
	}

	internal void EnsureEditable()
	{
		if (owner == null)
		{
			throw new NotSupportedException("This list is read-only when not associated with owner.");
		}

		owner.pcq();
	}

	/// <summary>
	/// Besides the null and empty-name checks, an item whose fcw() is not null is rejected, so the
	/// same item can't be held twice.
	/// </summary>
	internal static void ValidateItem(FontMap item)
	{
		ArgumentGuards.RequireNotNull(item, "item");

		if (String.IsNullOrEmpty(item.fdb()))
		{
			throw new ArgumentException("Bookmark name can't be null or empty.");
		}

		if (item.fcw() != null)
		{
			throw new ArgumentException();
		}
	}

	bool ICollection.IsSynchronized
		=> false;

	/// <summary>
	/// Mirrors IsReadOnly, so an owner-less collection is also reported as fixed size.
	/// </summary>
	bool IList.IsFixedSize
		=> (this as IList<FontMap>).IsReadOnly;

	object ICollection.SyncRoot
		=> null;

	/// <summary>
	/// The setter's cast throws InvalidCastException for a value that is not a FontMap.
	/// </summary>
	object IList.this[int index]
	{
		get
		{
			return (this as IList<FontMap>)[index];
		}
		set
		{
			(this as IList<FontMap>)[index] = (FontMap)value;
		}
	}

	bool IList.Contains(object item)
	{
		var bookmark = item as FontMap;
		if (bookmark == null)
		{
			return false;
		}

		return (this as IList<FontMap>).Contains(bookmark);
	}

	int IList.IndexOf(object item)
	{
		var bookmark = item as FontMap;
		if (bookmark == null)
		{
			return -1;
		}

		return (this as IList<FontMap>).IndexOf(bookmark);
	}

	void IList.Insert(int index, object item)
	{
		(this as IList<FontMap>).Insert(index, (FontMap)item);
	}

	/// <summary>
	/// Add always appends, so Count - 1 is the index of the new item.
	/// </summary>
	int IList.Add(object value)
	{
		(this as IList<FontMap>).Add((FontMap)value);
		return (this as IList<FontMap>).Count - 1;
	}

	void IList.Remove(object value)
	{
		(this as IList<FontMap>).Remove((FontMap)value);
	}

	void ICollection.CopyTo(Array array, int index)
	{
		(items as ICollection).CopyTo(array, index);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return (this as ICollection<FontMap>).GetEnumerator();
	}
}
