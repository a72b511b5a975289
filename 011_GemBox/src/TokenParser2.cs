/*
 * Parses one value from a stream: a number, a name or a brace-enclosed array, with nested braces
 * handled by recursion. Names listed in the static keyword table come back as the shared table
 * entry rather than a new sequence. Parse wraps the result in a PostScriptNode and turns a chp
 * failure into an eix syntaxerror.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

internal sealed class TokenParser2 : ObjectParserBase
{
	internal TokenParser2(Stream stream, fyk options) : base(new DecodeStream(stream, false), options)
	{
		// Name bytes accumulate in this ByteBuffer taken from the options.
		this.buffer = options.bcrx;
	}

	public PostScriptNode Parse()
	{
		PostScriptNode result;
		try
		{
			PdfValue value = this.ParseValue();
			// The options' bcsi() runs only after a value parsed without error.
			this.GetOptions().bcsi();
			result = new PostScriptNode(value);
		}
		catch (chp innerException)
		{
			throw new eix(PostScriptErrorKind.syntaxerror, "Invalid boolean pattern.", 715, innerException);
		}
		return result;
	}

	private PdfValue ParseValue()
	{
		this.SkipWhitespaceAndComments();
		for (;;)
		{
			int next = this.PeekByte();
			if (ByteClassifier.avzs(next))
			{
				return this.ReadNumber(out _, out _);
			}
			if (ByteClassifier.avzq(next))
			{
				return this.ParseName();
			}
			// 123 is '{', which opens an array.
			if (next == 123)
			{
				return this.ParseArray();
			}
			this.RaiseError("Invalid", this.PeekByte(), TokenParser2.expectedChars, 106);
		}
	}

	private BinarySequence ParseName()
	{
		// The first byte is taken without checking its class, since callers enter only after
		// seeing a name byte.
		this.buffer.tyt((byte)this.ReadByte());
		while (ByteClassifier.avzq(this.PeekByte()))
		{
			this.buffer.tyt((byte)this.ReadByte());
		}
		TextSlice text = this.buffer.tyv();
		BinarySequence result;
		// On a keyword hit the buffer's tyr is set to tyq and the table's sequence is returned;
		// otherwise a new sequence is built from the slice.
		if (TokenParser2.keywords.TryGetValue(text.ToSegment(), out result))
		{
			this.buffer.tyr = this.buffer.tyq;
			return result;
		}
		return BinarySequence.FromStream(text);
	}

	private PdfArray ParseArray()
	{
		// Consumes the opening '{' that the caller peeked.
		this.ReadByte();
		PdfArray array = PdfArray.bbxq();
		for (;;)
		{
			this.SkipWhitespaceAndComments();
			int next = this.PeekByte();
			// -1 from PeekByte marks the end of input before the closing brace.
			if (next == -1)
			{
				this.RaiseError("Missing Close Array Symbol", this.PeekByte(), "AccessMode, BCodeOp, ObjixOp, OpFlags, Integer, Number, Literal Name, Literal String, Executable Array", 106);
				continue;
			}
			// 125 is '}'; the array is finished through FinishContainer and returned.
			if (next == 125)
			{
				this.ReadByte();
				this.FinishContainer(array);
				return array;
			}
			if (ByteClassifier.avzs(next))
			{
				array.Add(this.ReadNumber(out _, out _));
			}
			else if (ByteClassifier.avzq(next))
			{
				array.Add(this.ParseName());
			}
			else if (next == 123)
			{
				array.Add(this.ParseArray());
			}
			else
			{
				this.RaiseError("Invalid", this.PeekByte(), "AccessMode, BCodeOp, ObjixOp, OpFlags, Integer, Number, Literal Name, Literal String, Executable Array" + TokenParser2.expectedChars, 106);
			}
		}
	}

	/// <summary>
	/// Keys every fdm value above 2 by the segment of its code; Dictionary.Add throws if two values
	/// share a segment, which would fail static initialization.
	/// </summary>
	private static Dictionary<ByteSegment, BinarySequence> CreateKeywordTable()
	{
		fdm[] kinds = (fdm[])Enum.GetValues(typeof(fdm));
		Dictionary<ByteSegment, BinarySequence> table = new Dictionary<ByteSegment, BinarySequence>(kinds.Length);
		for (int i = 0; i < kinds.Length; i++)
		{
			fdm kind = kinds[i];
			if ((int)kind > 2)
			{
				BinarySequence code = EnumMapper.ToInvCode<fdm>(kind);
				table.Add(code.GetSegment(), code);
			}
		}
		return table;
	}

	/// <summary>
	/// Indirect references are not part of this syntax, so the call always throws.
	/// </summary>
	protected override IndirectObject CreateReference(ColumnIndex index)
	{
		throw new NotSupportedException();
	}

	protected override PdfStream CreateSegment(PdfDictionary dictionary)
	{
		throw new NotSupportedException();
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ByteBuffer buffer;

	/// <summary>
	/// Error text listing "Header: []{} ", then every character code 0 to 254 except the four
	/// bracket characters, then a space.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly string expectedChars = string.Concat("Header: []{} ", new string(Enumerable.Range(0, 255).Select((int code) => (char)code).Where(new Func<char, bool>(TokenParser2.CharFilterHolder.Instance.IsAllowedChar)).ToArray<char>()), " ");

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<ByteSegment, BinarySequence> keywords = TokenParser2.CreateKeywordTable();

	[Serializable]
	private sealed class CharFilterHolder
	{
		public CharFilterHolder()
		{
		}

		internal bool IsAllowedChar(char value)
		{
			// False only for '[', ']', '{' and '}'.
			return !"[]{}".Contains(value);
		}

		public static readonly TokenParser2.CharFilterHolder Instance = new TokenParser2.CharFilterHolder();
	}
}
