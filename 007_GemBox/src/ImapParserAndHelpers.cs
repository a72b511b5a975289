using System;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// Exposes a block of unmanaged memory as a seekable Stream. Reads and writes go straight to the
/// address plus the current position through Marshal, with no buffering, so Flush has nothing to
/// do.
/// </summary>
internal sealed class PointerStream : Stream
{
    /// <summary>
    /// Base address kept as a 64-bit integer; each access builds a fresh IntPtr from address +
    /// position.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly long address;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly long length;
    /// <summary>
    /// Read/Write flags from the constructor; only CanRead and CanWrite look at them, Read and
    /// Write don't.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly FileAccess access;
    /// <summary>
    /// Offset from the base address; it may be set past length, in which case Read returns 0 and
    /// ReadByte returns -1.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private long position;

	/// <summary>
	/// The caller owns the memory and must keep it valid while the stream is used; length is the
	/// number of readable bytes from the pointer.
	/// </summary>
	public PointerStream(IntPtr pointer, long length, FileAccess access)
	{
		address = pointer.ToInt64();
		this.length = length;
		this.access = access;
	}

	public override bool CanRead
	{
		get
		{
			// Bit test on the flags enum, so FileAccess.ReadWrite satisfies both CanRead and
			// CanWrite.
			return (access & FileAccess.Read) == FileAccess.Read;
		}
	}
	public override bool CanWrite
	{
		get
		{
			return (access & FileAccess.Write) == FileAccess.Write;
		}
	}
	public override bool CanSeek
	{
		get
		{
			return true;
		}
	}

	public override long Position
	{
		get
		{
			return position;
		}
		set
		{
			SetPosition(value);
		}
	}
	/// <summary>
	/// No range check: negative values or values beyond length are stored as given.
	/// </summary>
	private void SetPosition(long value)
	{
		position = value;
	}
	public override long Length
	{
		get
		{
			return length;
		}
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		// Bytes left before the end; zero or negative means position is at or past length.
		long remaining = length - position;
		if (remaining <= 0L)
		{
			return 0;
		}
		// Clamps the request, e.g. length 100, position 95, count 10 gives remaining 5, so 5 bytes
		// are copied and 5 returned.
		if (count > remaining)
		{
			count = (int)remaining;
		}
		Marshal.Copy(new IntPtr(address + position), buffer, offset, count);
		position += count;
		return count;
	}
	public override void Write(byte[] buffer, int offset, int count)
	{
		// Unlike Read, the count isn't clamped to length, so callers keep position + count within
		// the block.
		Marshal.Copy(buffer, offset, new IntPtr(address + position), count);
		position += count;
	}
	public override long Seek(long offset, SeekOrigin origin)
	{
		// Every origin funnels through SetPosition; e.g. length 100 and Seek(-10, End) sets
		// position to 90 and returns it.
		switch (origin)
		{
			case SeekOrigin.Current:
				SetPosition(position + offset);
				break;
			case SeekOrigin.End:
				SetPosition(length + offset);
				break;
			// SeekOrigin.Begin lands here and uses offset as the absolute position.
			default:
				SetPosition(offset);
				break;
		}
		return position;
	}
	public override void SetLength(long value)
	{
		// The size is fixed by the constructor, so the stream can't grow or shrink.
		throw new NotSupportedException();
	}
	
	public override void Flush()
	{
	}
    public override int ReadByte()
    {
        // Same end test as Read; -1 signals end of stream, per the Stream contract.
        if (position < length)
        {
            byte value = Marshal.ReadByte(new IntPtr(address + position));
            position++;
            return value;
        }
        return -1;
    }
    public override void WriteByte(byte value)
    {
        // Like Write, the position isn't checked against length.
        Marshal.WriteByte(new IntPtr(address + position), value);
        position++;
    }
}
/// <summary>
/// Maps calendar component names to begin/end tokens and normalizes text into upper-case lookup
/// keys.
/// </summary>
internal static class CalendarComponentParser
{
	/// <summary>
	/// Exact, case-sensitive comparisons against pooled names, tried in order; any name that
	/// matches none of them, null included, is treated as an ordinary property line.
	/// </summary>
	public static CalendarToken ParseComponentKind(string name)
	{
		if (name == StringPool.GetString(-1530293790))
		{
			return CalendarToken.CalendarStart;
		}
		if (name == StringPool.GetString(-1530290680))
		{
			return CalendarToken.CalendarEnd;
		}
		if (name == StringPool.GetString(-1530293916))
		{
			return CalendarToken.EventStart;
		}
		if (name == StringPool.GetString(-1530293897))
		{
			return CalendarToken.EventEnd;
		}
		if (name == StringPool.GetString(-1530293888))
		{
			return CalendarToken.TodoStart;
		}
		if (name == StringPool.GetString(-1530293870))
		{
			return CalendarToken.TodoEnd;
		}
		if (name == StringPool.GetString(-1530293854))
		{
			return CalendarToken.AlarmStart;
		}
		if (name == StringPool.GetString(-1530293807))
		{
			return CalendarToken.AlarmEnd;
		}
		if (name == StringPool.GetString(-1530308631))
		{
			return CalendarToken.FreeBusyStart;
		}
		if (name == StringPool.GetString(-1530309603))
		{
			return CalendarToken.FreeBusyEnd;
		}
		if (name == StringPool.GetString(-1530309568))
		{
			return CalendarToken.JournalStart;
		}
		if (name == StringPool.GetString(-1530309579))
		{
			return CalendarToken.JournalEnd;
		}
		if (name == StringPool.GetString(-1530308617))
		{
			return CalendarToken.TimezoneStart;
		}
		if (name == StringPool.GetString(-1530309591))
		{
			return CalendarToken.TimezoneEnd;
		}
		return CalendarToken.Property;
	}
	public static string Normalize(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return value;
		}
		// Regex replacement with the pooled pattern, then trimming and invariant upper-casing, so
		// keys compare the same under any culture; null and empty input are returned unchanged
		// above.
		return System.Text.RegularExpressions.Regex.Replace(value, StringPool.GetString(-1530309523), StringPool.GetString(-1530309498), System.Text.RegularExpressions.RegexOptions.Compiled).Trim().ToUpperInvariant();
	}
	/// <summary>
	/// Runs the value's ToString text through Normalize; for a flags enum a combination arrives as
	/// its comma-separated names.
	/// </summary>
	public static string EnumToKey<TEnum>(TEnum value)
	{
		return CalendarComponentParser.Normalize(value.ToString());
	}
}
/// <summary>
/// A WebRequest authentication module that answers a challenge only when the stored credential is
/// an EncodedCredential.
/// </summary>
internal sealed class CredentialAuthenticationModule : System.Net.IAuthenticationModule
{
	public CredentialAuthenticationModule()
	{
	}
	public bool CanPreAuthenticate
	{
		get
		{
			return false;
		}
	}
	public string AuthenticationType
	{
		get
		{
			return StringPool.GetString(-1530307681);
		}
	}
	/// <summary>
	/// Looks up the credential for the request URI under this module's type; any other credential
	/// type yields null, so this module declines and the request's other modules can try.
	/// </summary>
	public System.Net.Authorization Authenticate(string challenge, System.Net.WebRequest request, System.Net.ICredentials credentials)
	{
		EncodedCredential credential = credentials.GetCredential(request.RequestUri, this.AuthenticationType) as EncodedCredential;
		if (credential == null)
		{
			return null;
		}
		if (!CredentialAuthenticationModule.IsChallengeSupported(challenge))
		{
			return null;
		}
		// Whatever Password() produces becomes the Authorization message.
		return new System.Net.Authorization(credential.Password());
	}
	/// <summary>
	/// Matches CanPreAuthenticate returning false: nothing is sent before a challenge arrives.
	/// </summary>
	public System.Net.Authorization PreAuthenticate(System.Net.WebRequest request, System.Net.ICredentials credentials)
	{
		return null;
	}
	/// <summary>
	/// Accepts every challenge, so the challenge text never affects the result.
	/// </summary>
	private static bool IsChallengeSupported(string challenge)
	{
		return true;
	}
}
/// <summary>
/// Arbitrary-precision helpers for modular arithmetic and for converting BigInteger to and from
/// big-endian bytes, hex and base64url.
/// </summary>
internal static class BigIntegerMath
{
	public static System.Numerics.BigInteger Mod(System.Numerics.BigInteger value, System.Numerics.BigInteger modulus)
	{
		// C# % keeps the dividend's sign, so negatives are folded into [0, modulus): Mod(-7, 5)
		// computes 7 % 5 = 2, then (5 - 2) % 5 = 3; the outer % turns Mod(-5, 5) from 5 into 0.
		if (value < 0L)
		{
			return (modulus - -value % modulus) % modulus;
		}
		return value % modulus;
	}
	public static System.Numerics.BigInteger ModInverse(System.Numerics.BigInteger value, System.Numerics.BigInteger modulus)
	{
		// Reduces value first, then takes the left coefficient from ExtendedGcd; e.g. value 3,
		// modulus 7 gives coefficient -2, which Mod maps to 5, and 3 * 5 = 15 ≡ 1. The result is
		// an inverse only when the gcd is 1.
		return BigIntegerMath.Mod(BigIntegerMath.ExtendedGcd(BigIntegerMath.Mod(value, modulus), modulus).FirstLeft, modulus);
	}
	public static bool ModEquals(System.Numerics.BigInteger left, System.Numerics.BigInteger right, System.Numerics.BigInteger modulus)
	{
		// Compares the two remainders directly; for non-negative inputs this is congruence modulo
		// modulus.
		return left % modulus == right % modulus;
	}
	public static System.Numerics.BigInteger ModMultiply(System.Numerics.BigInteger left, System.Numerics.BigInteger right, System.Numerics.BigInteger modulus)
	{
		return left * right % modulus;
	}
	public static System.Numerics.BigInteger ModDivide(System.Numerics.BigInteger left, System.Numerics.BigInteger right, System.Numerics.BigInteger modulus)
	{
		// Plain truncating division followed by reduction; ModSqrt relies on this to get (modulus
		// + 1) / 4 as a whole number.
		return left / right % modulus;
	}
	public static long BitLength(System.Numerics.BigInteger value)
	{
		// ToByteArray is little-endian two's complement, so the scan starts at the last, most
		// significant byte and drops one bit per leading zero until a set bit is found.
		byte[] bytes = value.ToByteArray();
		int bits = bytes.Length * 8;
		for (int byteIndex = bytes.Length - 1; byteIndex >= 0; byteIndex--)
		{
			byte current = bytes[byteIndex];
			for (int bitIndex = 7; bitIndex >= 0; bitIndex--)
			{
				if ((current & 1 << bitIndex) != 0)
				{
					// E.g. 5 is [0x05]: bits start at 8, bits 7 to 3 are clear, leaving 3 when bit
					// 2 is seen; 128 is [0x80, 0x00] and gives 8. Zero returns 0, and a negative
					// value's sign bits make it return the full byte width.
					return (long)bits;
				}
				bits--;
			}
		}
		return (long)bits;
	}
	public static System.Numerics.BigInteger FromBigEndianBytes(byte[] bytes)
	{
		int length = bytes.Length;
		// One extra byte stays zero as the most significant byte after reversal, so the value is
		// never negative: [0x80] becomes 128, not -128.
		byte[] reversed = new byte[length + 1];
		for (int i = 0; i < length; i++)
		{
			reversed[i] = bytes[length - i - 1];
		}
		return new System.Numerics.BigInteger(reversed);
	}
	public static byte[] ToBigEndianBytes(System.Numerics.BigInteger value)
	{
		// The sign byte from ToByteArray is kept, so 128 comes out as [0x00, 0x80].
		byte[] bytes = value.ToByteArray();
		int length = bytes.Length;
		byte[] reversed = new byte[length];
		for (int i = 0; i < length; i++)
		{
			reversed[i] = bytes[length - i - 1];
		}
		return reversed;
	}
	public static System.Numerics.BigInteger ModSqrt(System.Numerics.BigInteger value, System.Numerics.BigInteger modulus)
	{
		// (modulus + 1) / 4 is the exponent for square roots modulo a prime congruent to 3 mod 4;
		// the result is a root only when value is a quadratic residue there.
		System.Numerics.BigInteger exponent = BigIntegerMath.ModDivide(modulus + 1, 4, modulus);
		return System.Numerics.BigInteger.ModPow(value, exponent, modulus);
	}
	public static System.Numerics.BigInteger RandomBelow(System.Numerics.BigInteger limit)
	{
		System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create();
		// Draws as many random bytes as limit's own two's-complement form uses; the raw number may
		// be negative or exceed limit, and Mod brings it into [0, limit).
		byte[] bytes = new byte[limit.ToByteArray().Length];
		random.GetBytes(bytes);
		return BigIntegerMath.Mod(new System.Numerics.BigInteger(bytes), limit);
	}
	public static string ToPaddedHex(System.Numerics.BigInteger value, long length)
	{
		// Capacity and maximum capacity are both exactly 2 * length characters, so appending
		// beyond that throws ArgumentOutOfRangeException.
		System.Text.StringBuilder builder = new System.Text.StringBuilder((int)length * 2, (int)length * 2);
		byte[] bytes = value.ToByteArray();
		byte current;
		int count = bytes.Length;
		// Walks the little-endian array from index length - 1 down to 0, so the most significant
		// byte is written first; indexes past the array get the pooled pad string, and bytes at or
		// above length are not written. E.g. 0x1234 with length 2 is [0x34, 0x12], written as 0x12
		// then 0x34.
		for (long index = length - 1L; index >= 0L; index -= 1L)
		{
			if (index < (long)count)
			{
				current = bytes[index];
				// High nibble then low nibble, each used as an index into the pooled digit string.
				builder.Append(StringPool.GetString(-1530324625)[(int)(current >> 4)]);
				builder.Append(StringPool.GetString(-1530324625)[(int)(current & 15)]);
			}
			else
			{
				builder.Append(StringPool.GetString(-1530324618));
			}
		}
		return builder.ToString();
	}
	/// <summary>
	/// Keeps only the last length big-endian bytes. This drops a leading sign byte; if bytes.Length
	/// &lt; length the bytes are left-padded with zeros to length.
	/// </summary>
	public static string ToBase64Url(System.Numerics.BigInteger value, long length)
	{
		byte[] bytes = BigIntegerMath.ToBigEndianBytes(value);
		if ((long)bytes.Length < length)
		{
			byte[] padded = new byte[length];
			System.Array.Copy(bytes, 0, padded, (int)(length - bytes.Length), bytes.Length);
			bytes = padded;
		}
		// Offset bytes.Length - length skips leading bytes: 128 with length 1 is [0x00, 0x80], and
		// offset 1 encodes only [0x80]. After padding, the offset is 0.
		return Base64UrlCodec.EncodeBase64Url(bytes, (long)bytes.Length - length, length);
	}
	public static System.Numerics.BigInteger FromBase64Url(string text)
	{
		// Accepts unpadded base64url; the decoded bytes are read as an unsigned big-endian number.
		return BigIntegerMath.FromBigEndianBytes(Base64UrlCodec.DecodeBase64Url(text));
	}
	public static System.Numerics.BigInteger ParseHex(string text)
	{
		// A pooled two-character prefix is cut and replaced by another pooled string; any other
		// text gets a pooled string prepended. HexNumber parsing takes the top bit of the first
		// digit as the sign.
		if (text.StartsWith(StringPool.GetString(-1530327679), System.StringComparison.Ordinal))
		{
			text = StringPool.GetString(-1530326830) + text.Substring(2);
		}
		else
		{
			text = StringPool.GetString(-1530324618) + text;
		}
		return System.Numerics.BigInteger.Parse(text, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
	}
	/// <summary>
	/// Iterative extended Euclid: when the loop ends, dividend holds gcd(left, right), and left *
	/// FirstLeft + right * FirstRight equals it. For (3, 7) the remainders run 3, 1, 0 and the
	/// coefficients end as -2 and 1, since 3 * -2 + 7 * 1 = 1.
	/// </summary>
	public static BigDotPair ExtendedGcd(System.Numerics.BigInteger left, System.Numerics.BigInteger right)
	{
		System.Numerics.BigInteger leftCoefficient = System.Numerics.BigInteger.One;
		System.Numerics.BigInteger rightCoefficient = System.Numerics.BigInteger.Zero;
		System.Numerics.BigInteger nextLeftCoefficient = System.Numerics.BigInteger.Zero;
		System.Numerics.BigInteger nextRightCoefficient = System.Numerics.BigInteger.One;
		System.Numerics.BigInteger dividend = left;
		System.Numerics.BigInteger divisor = right;
		while (divisor != 0)
		{
			System.Numerics.BigInteger remainder;
			System.Numerics.BigInteger quotient = System.Numerics.BigInteger.DivRem(dividend, divisor, out remainder);
			// Each step applies the same quotient to both coefficient pairs, keeping every
			// remainder equal to left times its left coefficient plus right times its right
			// coefficient.
			System.Numerics.BigInteger newLeftCoefficient = leftCoefficient - quotient * nextLeftCoefficient;
			System.Numerics.BigInteger newRightCoefficient = rightCoefficient - quotient * nextRightCoefficient;
			leftCoefficient = nextLeftCoefficient;
			nextLeftCoefficient = newLeftCoefficient;
			rightCoefficient = nextRightCoefficient;
			nextRightCoefficient = newRightCoefficient;
			dividend = divisor;
			divisor = remainder;
		}
		// The gcd itself isn't returned; SecondLeft and SecondRight carry the original inputs.
		return new BigDotPair
		{
			SecondLeft = left,
			SecondRight = right,
			FirstLeft = leftCoefficient,
			FirstRight = rightCoefficient
		};
	}
}
internal sealed class EmptyMarker
{
	public EmptyMarker()
	{
	}
}
/// <summary>
/// Converts between bytes and base64url text: '-' and '_' stand for '+' and '/', and '=' padding is
/// dropped on output and restored on input.
/// </summary>
internal static class Base64UrlCodec
{
	public static byte[] DecodeBase64Url(string value)
	{
		string text = value;
		text = text.Replace('-', '+');
		text = text.Replace('_', '/');
		// Unpadded base64 length mod 4 is 0, 2 or 3; for 2 and 3 the pooled padding is appended,
		// and 1 can't come from whole bytes, so it throws.
		switch (text.Length % 4)
		{
			case 0:
				break;
			case 2:
				text += StringPool.GetString(-1530324682);
				break;
			case 3:
				text += StringPool.GetString(-1530269366);
				break;
			default:
				throw new System.Exception(StringPool.GetString(-1530324657));
		}
		return System.Convert.FromBase64String(text);
	}
	public static string EncodeBase64Url(byte[] bytes)
	{
		return Base64UrlCodec.EncodeBase64Url(bytes, 0L, (long)bytes.Length);
	}
	public static string EncodeBase64Url(byte[] bytes, long offset, long length)
	{
		// Splitting on '=' keeps only the text before the padding; offset and length are cast to
		// int.
		return System.Convert.ToBase64String(bytes, (int)offset, (int)length).Split(new char[]
		{
			'='
		})[0].Replace('+', '-').Replace('/', '_');
	}
}
/// <summary>
/// Mutable name/value holder with no validation; either part may be null.
/// </summary>
internal sealed class NameValuePair
{
	private string name;

	private string value;

	public NameValuePair(string name, string value)
	{
		this.SetName(name);
		this.SetValue(value);
	}
	public string GetName()
	{
		return this.name;
	}
	public void SetName(string name)
	{
		this.name = name;
	}
	public string GetValue()
	{
		return this.value;
	}
	public void SetValue(string value)
	{
		this.value = value;
	}
}
/// <summary>
/// Parsing and formatting helpers for IMAP responses, reading from a DisposableBase whose
/// GetSecondaryCode gives the current character code and whose Advance moves to the next.
/// </summary>
internal static class ImapParser
{
	/// <summary>
	/// Upper-cases first, so matching is case-insensitive, and some flags accept several spellings.
	/// On false, flag holds NoInferiors only as a filler, so callers must check the return value.
	/// </summary>
	private static bool TryParseFolderFlag(string value, out GemBox.Email.Imap.ImapFolderFlag flag)
	{
		string text = value.ToUpperInvariant();
		if (text == StringPool.GetString(-1530317019))
		{
			flag = GemBox.Email.Imap.ImapFolderFlag.NoInferiors;
			return true;
		}
		if (text == StringPool.GetString(-1530316973))
		{
			flag = GemBox.Email.Imap.ImapFolderFlag.NoSelect;
			return true;
		}
		if (text == StringPool.GetString(-1530316943))
		{
			flag = GemBox.Email.Imap.ImapFolderFlag.Marked;
			return true;
		}
		if (text == StringPool.GetString(-1530316958))
		{
			flag = GemBox.Email.Imap.ImapFolderFlag.Unmarked;
			return true;
		}
		if (text == StringPool.GetString(-1530317001))
		{
			flag = GemBox.Email.Imap.ImapFolderFlag.NonExistent;
			return true;
		}
		if (text == StringPool.GetString(-1530316888))
		{
			flag = GemBox.Email.Imap.ImapFolderFlag.Subscribed;
			return true;
		}
		if (text == StringPool.GetString(-1530316922))
		{
			flag = GemBox.Email.Imap.ImapFolderFlag.Remote;
			return true;
		}
		if (text == StringPool.GetString(-1530316991))
		{
			flag = GemBox.Email.Imap.ImapFolderFlag.HasChildren;
			return true;
		}
		if (text == StringPool.GetString(-1530316871))
		{
			flag = GemBox.Email.Imap.ImapFolderFlag.HasNoChildren;
			return true;
		}
		if (text == StringPool.GetString(-1530320806))
		{
			flag = GemBox.Email.Imap.ImapFolderFlag.Inbox;
			return true;
		}
		if (text == StringPool.GetString(-1530316839) || text == StringPool.GetString(-1530316845))
		{
			flag = GemBox.Email.Imap.ImapFolderFlag.All;
			return true;
		}
		if (text == StringPool.GetString(-1530316831))
		{
			flag = GemBox.Email.Imap.ImapFolderFlag.Archive;
			return true;
		}
		if (text == StringPool.GetString(-1530316901))
		{
			flag = GemBox.Email.Imap.ImapFolderFlag.Drafts;
			return true;
		}
		if (text == StringPool.GetString(-1530317797) || text == StringPool.GetString(-1530316809) || text == StringPool.GetString(-1530317819))
		{
			flag = GemBox.Email.Imap.ImapFolderFlag.Flagged;
			return true;
		}
		if (text == StringPool.GetString(-1530317781) || text == StringPool.GetString(-1530317762))
		{
			flag = GemBox.Email.Imap.ImapFolderFlag.Junk;
			return true;
		}
		if (text == StringPool.GetString(-1530317775))
		{
			flag = GemBox.Email.Imap.ImapFolderFlag.Sent;
			return true;
		}
		if (text == StringPool.GetString(-1530316859))
		{
			flag = GemBox.Email.Imap.ImapFolderFlag.Trash;
			return true;
		}
		flag = GemBox.Email.Imap.ImapFolderFlag.NoInferiors;
		return false;
	}
	private static void ValidateAtom(string atom)
	{
		// One leading backslash is allowed, and every remaining character must be an IMAP atom
		// character; an empty string or a lone backslash passes.
		string text = CharUtilities.StartsWith(atom, '\\') ? atom.Substring(1) : atom;
		for (int i = 0; i < text.Length; i++)
		{
			if (!MimeTokens.IsImapAtom(text[i]))
			{
				throw new System.FormatException(StringPool.GetString(-1530317756) + atom + StringPool.GetString(-1530272545));
			}
		}
	}
	/// <summary>
	/// Expects the reader on the opening character of a parenthesized list; the first Advance steps
	/// past it, and the last one consumes ')' (41).
	/// </summary>
	public static void ReadFolderFlags(DisposableBase reader, System.Collections.Generic.List<GemBox.Email.Imap.ImapFolderFlag> flags)
	{
		if (!reader.Advance())
		{
			MimeTokens.ThrowEndOfStream();
		}
		while (reader.GetSecondaryCode() != 41)
		{
			// A leading backslash (92) is skipped, so the token is the bare name.
			if (reader.GetSecondaryCode() == 92)
			{
				reader.Advance();
			}
			System.Text.StringBuilder token = new System.Text.StringBuilder();
			MimeTokens.ReadToken(reader, token, TokenKind.ImapAtom, true, true, false);
			MimeTokens.SkipWhitespace(reader, true);
			GemBox.Email.Imap.ImapFolderFlag imapFolderFlag;
			// Names that TryParseFolderFlag doesn't recognize are dropped rather than reported.
			if (ImapParser.TryParseFolderFlag(token.ToString(), out imapFolderFlag))
			{
				flags.Add(imapFolderFlag);
			}
		}
		reader.Advance();
	}
	/// <summary>
	/// Same list shape as ReadFolderFlags, but every entry is kept as text: the backslash stays in
	/// the token, and '*' (42) forms a one-character token on its own.
	/// </summary>
	public static void ReadMailboxPatterns(DisposableBase reader, System.Collections.Generic.List<string> patterns)
	{
		if (!reader.Advance())
		{
			MimeTokens.ThrowEndOfStream();
		}
		while (reader.GetSecondaryCode() != 41)
		{
			System.Text.StringBuilder token = new System.Text.StringBuilder();
			if (reader.GetSecondaryCode() == 92)
			{
				token.Append('\\');
				reader.Advance();
			}
			if (reader.GetSecondaryCode() == 42)
			{
				token.Append('*');
				reader.Advance();
			}
			else
			{
				MimeTokens.ReadToken(reader, token, TokenKind.ImapAtom, true, true, false);
			}
			MimeTokens.SkipWhitespace(reader, true);
			patterns.Add(token.ToString());
		}
		reader.Advance();
	}
	public static ImapStatus ParseStatus(string value)
	{
		// Case-insensitive by upper-casing; any word not matched maps to Unknown.
		string text = value.ToString().ToUpperInvariant();
		if (text == StringPool.GetString(-1530317727))
		{
			return ImapStatus.Ok;
		}
		if (text == StringPool.GetString(-1530317702))
		{
			return ImapStatus.No;
		}
		if (text == StringPool.GetString(-1530317709))
		{
			return ImapStatus.Bad;
		}
		if (text == StringPool.GetString(-1530317665))
		{
			return ImapStatus.Preauth;
		}
		if (text == StringPool.GetString(-1530317691))
		{
			return ImapStatus.Bye;
		}
		if (text == StringPool.GetString(-1530317661))
		{
			return ImapStatus.Capability;
		}
		if (text == StringPool.GetString(-1530317620))
		{
			return ImapStatus.List;
		}
		if (text == StringPool.GetString(-1530317625))
		{
			return ImapStatus.Lsub;
		}
		if (text == StringPool.GetString(-1530317606))
		{
			return ImapStatus.Status;
		}
		if (text == StringPool.GetString(-1530320340))
		{
			return ImapStatus.Search;
		}
		if (text == StringPool.GetString(-1530317309))
		{
			return ImapStatus.Flags;
		}
		if (text == StringPool.GetString(-1530317585))
		{
			return ImapStatus.Exists;
		}
		if (text == StringPool.GetString(-1530320583))
		{
			return ImapStatus.Recent;
		}
		if (text == StringPool.GetString(-1530317651))
		{
			return ImapStatus.Expunge;
		}
		if (text == StringPool.GetString(-1530317572))
		{
			return ImapStatus.Fetch;
		}
		return ImapStatus.Unknown;
	}
	/// <summary>
	/// Called on the opening character of a bracketed response code: reads the code atom and maps
	/// it case-insensitively. It returns the rest up to ']' (93) in text, or null when ']' follows
	/// the code directly. An unknown code gives Unknown, but its text is still read.
	/// </summary>
	public static ImapResponseCode ReadResponseCode(DisposableBase reader, out string text)
	{
		ImapResponseCode result = ImapResponseCode.Unknown;
		if (!reader.Advance())
		{
			MimeTokens.ThrowEndOfStream();
		}
		System.Text.StringBuilder token = new System.Text.StringBuilder();
		MimeTokens.ReadToken(reader, token, TokenKind.ImapAtom, true, true, false);
		MimeTokens.SkipWhitespace(reader, true);
		string code = token.ToString().ToUpperInvariant();
		if (code == StringPool.GetString(-1530317584))
		{
			result = ImapResponseCode.Alert;
		}
		else if (code == StringPool.GetString(-1530317544))
		{
			result = ImapResponseCode.BadCharset;
		}
		else if (code == StringPool.GetString(-1530317661))
		{
			result = ImapResponseCode.Capability;
		}
		else if (code == StringPool.GetString(-1530317564))
		{
			result = ImapResponseCode.Parse;
		}
		else if (code == StringPool.GetString(-1530317510))
		{
			result = ImapResponseCode.PermanentFlags;
		}
		else if (code == StringPool.GetString(-1530317497))
		{
			result = ImapResponseCode.ReadOnly;
		}
		else if (code == StringPool.GetString(-1530317527))
		{
			result = ImapResponseCode.ReadWrite;
		}
		else if (code == StringPool.GetString(-1530317481))
		{
			result = ImapResponseCode.TryCreate;
		}
		else if (code == StringPool.GetString(-1530320573))
		{
			result = ImapResponseCode.UidNext;
		}
		else if (code == StringPool.GetString(-1530320559))
		{
			result = ImapResponseCode.UidValidity;
		}
		else if (code == StringPool.GetString(-1530320562))
		{
			result = ImapResponseCode.Unseen;
		}
		if (reader.GetSecondaryCode() == 93)
		{
			text = null;
		}
		else
		{
			token = new System.Text.StringBuilder();
			// Copies characters verbatim, spaces included; a negative code means the stream ended
			// before ']' and throws.
			while (reader.GetSecondaryCode() != 93)
			{
				if (reader.GetSecondaryCode() < 0)
				{
					MimeTokens.ThrowEndOfStream();
				}
				token.Append((char)reader.GetSecondaryCode());
				reader.Advance();
			}
			text = token.ToString();
		}
		reader.Advance();
		return result;
	}
	/// <summary>
	/// A quoted string (34) is read in quoted form and anything else as an atom; decode is passed
	/// to both readers.
	/// </summary>
	public static string ReadNString(DisposableBase reader, bool decode)
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		if (reader.GetSecondaryCode() == 34)
		{
			MimeTokens.ReadQuotedString(reader, builder, decode, false);
			// An empty quoted string returns null, the same as the null marker below, so callers
			// can't tell the two apart.
			if (builder.Length > 0)
			{
				return builder.ToString();
			}
			return null;
		}
		else
		{
			MimeTokens.ReadToken(reader, builder, TokenKind.ImapAtom, decode, true, false);
			// The atom is compared exactly to a three-character pooled marker, without
			// upper-casing.
			if (builder.Length == 3 && builder.ToString() == StringPool.GetString(-1530317096))
			{
				return null;
			}
			return builder.ToString();
		}
	}
	/// <summary>
	/// Builds a parenthesized, space-separated list for a command; null input gives a pooled
	/// placeholder instead of a list.
	/// </summary>
	public static string FormatStringList(System.Collections.Generic.IEnumerable<string> values)
	{
		if (values == null)
		{
			return StringPool.GetString(-1530317465);
		}
		System.Text.StringBuilder builder = new System.Text.StringBuilder(StringPool.GetString(-1530320241));
		foreach (string text in values)
		{
			// Validation runs before each append, so an invalid atom throws and no partial list is
			// returned.
			ImapParser.ValidateAtom(text);
			builder.Append(text);
			builder.Append(' ');
		}
		// A length above 1 is taken to mean at least one value and its trailing space were
		// written; that space is cut before ')' closes the list.
		if (builder.Length > 1)
		{
			builder.Length--;
		}
		return builder.Append(')').ToString();
	}
    private delegate bool TryParseHandler<T>(string value, out T result);
}
