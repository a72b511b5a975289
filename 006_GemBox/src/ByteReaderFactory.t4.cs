/*
 * Defines an abstract text codec whose public virtual methods check their arguments and then call
 * the abstract hooks, while the explicit ByteReader3 members call the same hooks with no checks.
 * The static accessors return shared instances from EncodingTables, TextHelper and the encoding
 * singletons. CreateDefault, IsValidChars and IsValidBytes all work through the instance that
 * EncodingTables.GetSymbolEncoding returns.
 */
using System;

internal abstract class ByteReaderFactory : EncodingKind2, ByteReader3
{
	/// <summary>
	/// When this returns true, GetBytes also rejects output that would not fit if each char took
	/// one byte.
	/// </summary>
	private protected abstract bool IsBoundsChecked();

	/// <summary>
	/// Receives the count only after GetMaxCharCount has rejected negative values.
	/// </summary>
	private protected abstract int GetCharAt(int count);

	private protected abstract int GetCharCount(ReadOnlySpan<char> chars);

	private protected abstract int EncodeChars(ReadOnlySpan<char> chars, byte[] bytes, int byteIndex);

	private protected abstract string DecodeBytes(byte[] bytes, int index, int count);

	private protected ByteReaderFactory()
	{
	}

	public static ByteReaderFactory CreateDefault()
	{
		return EncodingTables.GetSymbolEncoding();
	}

	public static ByteReaderFactory GetEmpty()
	{
		return TextHelper.EmptyEncoding;
	}

	public static ByteReaderFactory GetUtf8()
	{
		return AsciiEncoding.Instance;
	}

	public static ByteReaderFactory GetUtf16()
	{
		return Latin1Encoding.Instance;
	}

	internal static ByteReaderFactory GetDefaultInstance()
	{
		return DefaultByteEncoding.Instance;
	}

	internal static bool IsValidChars(ReadOnlySpan<char> chars)
	{
		return EncodingTables.GetSymbolEncoding().CanEncode(chars);
	}

	internal static bool IsValidBytes(byte[] bytes, int index, int count)
	{
		return EncodingTables.GetSymbolEncoding().CanDecode(bytes, index, count);
	}

	/// <summary>
	/// Decodes with the default instance and reports false as soon as the text holds U+FFFD, so any
	/// byte that decodes to the replacement char fails the test.
	/// </summary>
	internal static bool HasNoReplacementChars(byte[] bytes, int index, int count)
	{
		return GetDefaultInstance().GetString(bytes, index, count).IndexOf('\uFFFD') < 0;
	}

	public virtual int GetMaxCharCount(int count)
	{
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864745403), count, ResourceStrings.GetString(-1864961970));
		}

		return GetCharAt(count);
	}

	public virtual int GetByteCount(ReadOnlySpan<char> chars)
	{
		return GetCharCount(chars);
	}

	public virtual int GetBytes(ReadOnlySpan<char> chars, byte[] bytes, int byteIndex)
	{
		ArgumentValidator.ThrowIfNull(bytes, ResourceStrings.GetString(-1864745398));

		// byteIndex must point inside the array, except that it may equal the array length when
		// chars is empty.
		if (byteIndex < 0 || byteIndex > bytes.Length || (byteIndex == bytes.Length && chars.Length != 0))
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864745282), byteIndex, StringFormatter.FormatRange(0, bytes.Length - 1));
		}

		// The fit test assumes one byte per char: with a 10-byte array, byteIndex 8 and 3 chars, 8
		// + 3 = 11 > 10, so it throws.
		if (IsBoundsChecked() && byteIndex + chars.Length > bytes.Length)
		{
			throw new ArgumentException(ResourceStrings.GetString(-1864745309), ResourceStrings.GetString(-1864745270));
		}

		return EncodeChars(chars, bytes, byteIndex);
	}

	public virtual string GetString(byte[] bytes, int index, int count)
	{
		ArgumentValidator.ThrowIfNull(bytes, ResourceStrings.GetString(-1864745398));

		if (index < 0)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864745665), index, ResourceStrings.GetString(-1864961970));
		}

		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864745692), count, ResourceStrings.GetString(-1864961970));
		}

		// For a 10-byte array, index 4 with count 6 ends exactly at 10 and passes, while count 7
		// reaches 11 and throws.
		if (index + count > bytes.Length)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864745687), index + count, StringFormatter.FormatRange(0, bytes.Length));
		}

		return DecodeBytes(bytes, index, count);
	}

	/// <summary>
	/// These explicit implementations skip all argument checks, so callers that reach the codec
	/// through ByteReader3 must pass valid ranges themselves.
	/// </summary>
	int ByteReader3.GetMaxCharCount(int count)
	{
		return GetCharAt(count);
	}

	int ByteReader3.GetByteCount(ReadOnlySpan<char> chars)
	{
		return GetCharCount(chars);
	}

	int ByteReader3.GetBytes(ReadOnlySpan<char> chars, byte[] bytes, int byteIndex)
	{
		return EncodeChars(chars, bytes, byteIndex);
	}

	string ByteReader3.GetString(byte[] bytes, int index, int count)
	{
		return DecodeBytes(bytes, index, count);
	}
}
