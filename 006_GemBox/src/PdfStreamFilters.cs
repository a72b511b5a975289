/*
 * Holds several unrelated internal PDF, formula and font types. A JBIG2 filter only decodes,
 * passing an optional globals stream to a segment reader before the main data. A recursive-descent
 * formula parser builds expression trees with precedence from comparison down to postfix
 * percentage, and also parses cell references. Smaller types cover a CMYK color source, a CID
 * TrueType font, a text-object operator, an encryption transform that routes each block through a
 * hash state, and a reader that picks a table format by a 16-bit number. A font resolver caches
 * file, face and payload lookups and walks regular faces and fallbacks to build a dependency chain
 * per font.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;

internal sealed partial class Jbig2Filter : FilterBase
{
	/// <summary>
	/// Optional stream-typed key under which SetGlobals stores the globals stream as an inheritable
	/// value.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor globalsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864713154), PdfObjectType2.Stream, 40, PdfVersion.PDF_1_0, PdfRequirement.Optional);

	internal Jbig2Filter(DocumentContext context, int limit) : base(context, limit)
	{
	}

	public override FilterName FilterType
	{
		get { return FilterName.JBIG2Decode; }
	}

	public void SetGlobals(DecodeContext2 globals)
	{
		azgm().SetInheritableValue(globalsKey, globals);
	}

	/// <summary>
	/// Only Read yields a decoding stream; Write throws the exception built by azgn, and any other
	/// mode returns null, which matches CanDecode reporting only Read.
	/// </summary>
	internal override System.IO.Stream OpenDecodedStream(FileAccessMode mode, System.IO.Stream stream, DecodeContext2 context)
	{
		switch (mode)
		{
			case FileAccessMode.Read:
				return new FilterBase.DecodeStream(stream, new Jbig2GlobalsDecoder(ahvx()));

			case FileAccessMode.Write:
				throw azgn(mode);

			default:
				return null;
		}
	}

	internal override bool CanDecode(FileAccessMode mode)
	{
		return mode == FileAccessMode.Read;
	}

	/// <summary>
	/// Carries the globals passed in from ahvx(); the value may be null, and Decode then decodes
	/// the source without fallback data.
	/// </summary>
	sealed class Jbig2GlobalsDecoder : FilterBase.DecodeParameters
	{
		readonly DecodeContext2 globals;

		public Jbig2GlobalsDecoder(DecodeContext2 globals)
		{
			this.globals = globals;
		}

		/// <summary>
		/// Both inputs are read fully into memory and the result is written in one call.
		/// SetFallbackData must run before Decode so the reader has the globals bytes when the page
		/// data refers to them.
		/// </summary>
		public void Decode(Stream srcStream, Stream dstStream)
		{
			var data = new SegmentReader2();
			if (this.globals != null)
			{
				// The globals stream is disposed as soon as its decoded bytes have been copied.
				using (var stream = this.globals.cwct(FileAccessMode.Read, DataKind.Decoded, StreamOptions.Default))
					data.SetFallbackData(StreamExtensions3.ToByteArray(stream));
			}

			var result = data.Decode(StreamExtensions3.ToByteArray(srcStream));
			dstStream.Write(result, 0, result.Length);
		}
	}
}

/// <summary>
/// Formula parser whose constructor fills the inherited entries table with three function sets;
/// ParseIdentifier looks function names up in that table.
/// </summary>
internal sealed class FormulaParser : LocalizedKeyRegistry
{
	/// <summary>
	/// Set only while an '=' formula is being parsed and cleared in the finally block, so every
	/// parse method below assumes it is non-null.
	/// </summary>
	jpl lexer;

	public FormulaParser() : base(LocalizedKeyRegistry.DefaultCulture)
	{
		LogicalFunctions.RegisterFunctions(this);
		MathFunctionRegistry.RegisterFunctions(this);
		FunctionRegistrar.RegisterFunctions(this);
	}

	/// <summary>
	/// Null, empty or all-'=' input returns null, so "==" gives null. A leading apostrophe is
	/// skipped and the rest is still tried as a number, so "'12" becomes the double 12. A leading
	/// '=' starts the lexer at index 1 and parses an expression. Any other text becomes a double or
	/// string literal.
	/// </summary>
	public override DataValue __n5956785732e9fafab5e96d84(string _encoded, EvaluationContext2 _culture)
	{
		if (string.IsNullOrEmpty(_encoded?.TrimStart(new[] { '=' })))
			return null;

		var beginIndex = 0;
		switch (_encoded[beginIndex])
		{
			case '\'':
				beginIndex++;
				break;

			case '=':
				try
				{
					this.lexer = new jpl(_encoded, 1, this);
					return ParseExpression((DocumentHandle2)(object)_culture, true);
				}
				catch (Exception exception)
				{
					// Any failure inside expression parsing surfaces as one ApplicationException
					// with the original as inner exception.
					throw new ApplicationException(ResourceStrings.GetString(-1865329984), exception);
				}
				finally
				{
					this.lexer = null;
				}
		}

		var trimmed = _encoded.Substring(beginIndex);

		// Parsed with NumberStyles.Float under the provider from bqit; if that fails, the trimmed
		// text is kept as a string literal.
		double parsedDouble;
		return double.TryParse(trimmed, NumberStyles.Float,
			_culture.bqit(), out parsedDouble)
			? new LiteralExpression((object)parsedDouble)
			: new LiteralExpression(trimmed) as DataValue;
	}

	/// <summary>
	/// The top-level and group calls pass true, so cfbu runs before the expression; ParseArguments
	/// has already called cfbu itself and passes false.
	/// </summary>
	DataValue ParseExpression(DocumentHandle2 _culture, bool _allowPercentage)
	{
		if (_allowPercentage)
			lexer.cfbu();
		return ParseComparison(_culture);
	}

	/// <summary>
	/// Lowest precedence level. Each level loops on its own operator class, so operators are
	/// left-associative: "1-2-3" builds ((1-2)-3).
	/// </summary>
	DataValue ParseComparison(DocumentHandle2 _culture)
	{
		var left = ParseAdditive(_culture);
		
		while (lexer.cfbq().afoi() == ObjectReference2.OperatorCompare)
		{
			var @operator = (BinaryOperator) lexer.cfbq().afoj();
			lexer.cfbu();

			var right = ParseAdditive(_culture);

			left = new BinaryExpression(@operator, left, right);
		}

		return left;
	}

	DataValue ParseAdditive(DocumentHandle2 _culture)
	{
		var left = ParseMultiplicative(_culture);

		while (lexer.cfbq().afoi() == ObjectReference2.OperatorAddSub)
		{
			var @operator = (BinaryOperator) lexer.cfbq().afoj();
			lexer.cfbu();

			var right = ParseMultiplicative(_culture);

			left = new BinaryExpression(@operator, left, right);
		}

		return left;
	}

	DataValue ParseMultiplicative(DocumentHandle2 _culture)
	{
		var left = ParsePower(_culture);

		while (lexer.cfbq().afoi() == ObjectReference2.OperatorMulDiv)
		{
			var @operator = (BinaryOperator) lexer.cfbq().afoj();
			lexer.cfbu();

			var right = ParsePower(_culture);

			left = new BinaryExpression(@operator, left, right);
		}

		return left;
	}

	/// <summary>
	/// ParseUnary has already consumed every Modulo token as a postfix percentage, so this loop
	/// only sees the other PowMod operators. "2^3^2" builds ((2^3)^2).
	/// </summary>
	DataValue ParsePower(DocumentHandle2 _culture)
	{
		var left = ParseUnary(_culture);

		while (lexer.cfbq().afoi() == ObjectReference2.OperatorPowMod)
		{
			var @operator = (BinaryOperator) lexer.cfbq().afoj();
			lexer.cfbu();

			var right = ParseUnary(_culture);

			left = new BinaryExpression(@operator, left, right);
		}

		return left;
	}

	/// <summary>
	/// Signs bind tighter than power because ParsePower calls this method: "-2^2" parses as (-2)^2.
	/// The recursion nests repeated signs, so "--1" gives two Negative nodes.
	/// </summary>
	DataValue ParseUnary(DocumentHandle2 _culture)
	{
		DataValue result;
		if (lexer.cfbq().afoi() == ObjectReference2.OperatorAddSub)
		{
			SignKind op;
			switch ((BinaryOperator) lexer.cfbq().afoj())
			{
				case BinaryOperator.Add:
					op = SignKind.Positive;
					break;

				case BinaryOperator.Subtract:
					op = SignKind.Negative;
					break;

				// An AddSub token that is neither Add nor Subtract cannot become a sign and is
				// reported with its value and afok value.
				default:
					throw new ApplicationException(ResourceStrings.GetString(-1865330423) + lexer.cfbq().afoj().ToString()
						+ ResourceStrings.GetString(-1865330326)
						+ lexer.cfbq().afok().ToString(CultureInfo.InvariantCulture)
						+ ResourceStrings.GetString(-1865223385));
			}

			lexer.cfbu();
			var operand = ParseUnary(_culture);

			result = new SignedExpression(op, operand);
		}
		else
			result = ParsePrimary(_culture);

		// Postfix '%' wraps the result once per token, and it binds inside the sign: "-5%" becomes
		// Negative(Percentage(5)), because the inner call wraps 5 first.
		while (lexer.cfbq().afoi() == ObjectReference2.OperatorPowMod && (BinaryOperator)lexer.cfbq().afoj() == BinaryOperator.Modulo)
		{
			result = new SignedExpression(SignKind.Percentage, result);
			lexer.cfbu();
		}

		return result;
	}

	/// <summary>
	/// Only Literal, Identifier and GroupOpen produce an operand; GroupClose and any other token
	/// kind leave it null and throw. ParseIdentifier may already have read past its token and
	/// clears readNext so nothing is skipped.
	/// </summary>
	DataValue ParsePrimary(DocumentHandle2 _culture)
	{
		DataValue operand = null;
		var readNext = true;

		switch (lexer.cfbq().afoi())
		{
			case ObjectReference2.Literal:
				operand = new LiteralExpression(lexer.cfbq().afoj());
				break;

			case ObjectReference2.Identifier:
				operand = ParseIdentifier(_culture, out readNext);
				break;

			case ObjectReference2.GroupOpen:
				operand = ParseGroup(_culture);
				break;

			case ObjectReference2.GroupClose:
				throw new ApplicationException(ResourceStrings.GetString(-1865330363)
					+ lexer.cfbq().afok().ToString(CultureInfo.InvariantCulture)
					+ ResourceStrings.GetString(-1865330267));
		}

		if (operand == null)
			throw new ApplicationException(ResourceStrings.GetString(-1865330363)
				+ lexer.cfbq().afok().ToString(CultureInfo.InvariantCulture)
				+ ResourceStrings.GetString(-1865330298));

		// Read next lexeme.
		if (readNext)
			lexer.cfbu();

		return operand;
	}

	/// <summary>
	/// Returns with the lexer still on GroupClose; ParsePrimary's cfbu call then steps past it.
	/// </summary>
	GroupExpression ParseGroup(DocumentHandle2 _culture)
	{
		var inner = ParseExpression(_culture, true);
		if (lexer.cfbq().afoi() != ObjectReference2.GroupClose)
			throw new ApplicationException(ResourceStrings.GetString(-1865330204)
				+ lexer.cfbq().afok().ToString(CultureInfo.InvariantCulture)
				+ ResourceStrings.GetString(-1865330240));

		return new GroupExpression(inner);
	}

	/// <summary>
	/// Tried in order: a call with arguments (registered name gives FunctionNode, otherwise
	/// _culture.bqtd decides); a registered greedy function with no arguments; the identifier
	/// itself as a cell range; the name followed by a range identifier. Only the final BookmarkSum
	/// case clears _readNext, because cfbu was already called for the lookahead.
	/// </summary>
	DataValue ParseIdentifier(DocumentHandle2 _culture, out bool _readNext)
	{
		_readNext = true;

		var fName = (string) lexer.cfbq().afoj();
		var args = ParseArguments(_culture);
		CaptureSpec spec;
		if (args != null)
		{
			if (!entries.TryGetValue(fName, out spec))
				return _culture.bqtd(fName, args);

			return new FunctionNode(spec, args);
		}

		if (entries.TryGetValue(fName, out spec) && spec.GetIsGreedy())
			return new FunctionNode(spec, (IList<DataValue>)null);

		var value = ParseCellRange();
		if (value != null)
			return new TableBookmarkField(value);

		lexer.cfbu();
		if (lexer.cfbq().afoi() == ObjectReference2.Identifier)
		{
			value = ParseCellRange();
			if (value != null)
				return new TableBookmarkField(fName, value);
		}

		_readNext = false;
		return new BookmarkSum(fName);
	}

	/// <summary>
	/// Returns null when no GroupOpen follows, handing the cfbv state back to cfbw first; returns
	/// an empty list for "()". Otherwise one argument is added per ParameterSeparator, and the
	/// lexer is left on GroupClose for the caller.
	/// </summary>
	List<DataValue> ParseArguments(DocumentHandle2 _culture)
	{
		var state = lexer.cfbv();

		lexer.cfbu();
		if (lexer.cfbq().afoi() != ObjectReference2.GroupOpen)
		{
			lexer.cfbw(state);
			return null;
		}

		var args = new List<DataValue>();

		lexer.cfbu();
		if (lexer.cfbq().afoi() == ObjectReference2.GroupClose)
			return args;

		args.Add(ParseExpression(_culture, false));

		//Read next lexeme.
		while (lexer.cfbq().afoi() == ObjectReference2.ParameterSeparator)
		{
			lexer.cfbu();
			args.Add(ParseExpression(_culture, false));
		}

		if (lexer.cfbq().afoi() != ObjectReference2.GroupClose)
			throw new ApplicationException(ResourceStrings.GetString(-1865330204)
				+ lexer.cfbq().afok().ToString(CultureInfo.InvariantCulture)
				+ ResourceStrings.GetString(-1865330240));

		return args;
	}

	/// <summary>
	/// Four fixed resource strings, compared ignoring case, give the relative ranges from
	/// CreateAbove, CreateBelow, CreateLeft and CreateRight. Otherwise the text is split on ':'
	/// into a two-part range or read as one or more single references.
	/// </summary>
	CellRange ParseCellRange()
	{
		var value = ((string) lexer.cfbq().afoj())?.ToUpperInvariant();
		if (string.IsNullOrEmpty(value))
			return null;

		if (string.Equals(value, ResourceStrings.GetString(-1865330647), StringComparison.OrdinalIgnoreCase))
			return CellRange.CreateAbove();

		if (string.Equals(value, ResourceStrings.GetString(-1865330659), StringComparison.OrdinalIgnoreCase))
			return CellRange.CreateBelow();

		if (string.Equals(value, ResourceStrings.GetString(-1865330687), StringComparison.OrdinalIgnoreCase))
			return CellRange.CreateLeft();

		if (string.Equals(value, ResourceStrings.GetString(-1865330570), StringComparison.OrdinalIgnoreCase))
			return CellRange.CreateRight();

		var parts = value.Split(new[] { ':' });
		int i1;
		int j1;
		if (!TryParseReference(parts[0], out i1, out j1))
			return null;

		if (parts.Length == 2)
		{
			int i2;
			int j2;
			if (!TryParseReference(parts[1], out i2, out j2))
				return null;

			// Both ends must agree on having a row and on having a column; "A:B3" throws because
			// only one side has a row. "A:C" gives columns, "1:3" gives rows, and "A1:C3" a
			// rectangle.
			if (i1 < 0 && i2 >= 0 || i1 >= 0 && i2 < 0)
				throw new ApplicationException(ResourceStrings.GetString(-1865330566));

			if (j1 < 0 && j2 >= 0 || j1 >= 0 && j2 < 0)
				throw new ApplicationException(ResourceStrings.GetString(-1865330528));

			if (i1 < 0 && i2 < 0)
				return CellRange.CreateColumns(j1, j2);

			if (j1 < 0 && j2 < 0)
				return CellRange.CreateRows(i1, i2);

			return CellRange.CreateRectangle(i1, j1, i2, j2);
		}
		else
		{
			// Reads a list of references joined by separator tokens whose text equals jpl.cfbk.
			// The indices hold flat row/column pairs, so two references give [i1,j1,i2,j2].
			var indices = new List<int>();
			object state;

			do
			{
				indices.Add(i1);
				indices.Add(j1);

				//Read next lexeme.
				state = lexer.cfbv();
				lexer.cfbu();
				if (lexer.cfbq().afoi() == ObjectReference2.ParameterSeparator
					&& string.Equals((string) lexer.cfbq().afoj(),
						jpl.cfbk, StringComparison.OrdinalIgnoreCase))
				{
					lexer.cfbu();
					value = ((string) lexer.cfbq().afoj())?.ToUpperInvariant();
				}
				else
					break;
			} while (TryParseReference(value, out i1, out j1));

			// The state is taken before each lookahead, so restoring it undoes only the last
			// failed step and leaves the lexer on the final reference.
			lexer.cfbw(state);

			// Exactly one pair makes a single cell; two or more pairs make a cell set.
			return indices.Count == 2
				? CellRange.CreateCell(indices[0], indices[1])
				: CellRange.CreateCells(indices);
		}
	}
	
	/// <summary>
	/// Accepts uppercase letters followed by digits; a letter after a digit or any other character
	/// fails, so callers upper-case first. A missing part stays -1: "B12" sets both, "12" leaves j
	/// at -1, "B" leaves i at -1. An empty string returns true with both -1.
	/// </summary>
	internal static bool TryParseReference(string value, out int i, out int j)
	{
		i = j = -1;

		int k;
		var hasError = false;
		var isCapital = false;
		int digitStart = -1;
		var isDigit = false;

		for (k = 0; k < value.Length; k++)
		{
			if (digitStart < 0)
			{
				if (value[k] >= 'A' && value[k] <= 'Z')
				{
					isCapital = true;
				}
				else if (value[k] >= '0' && value[k] <= '9')
				{
					digitStart = k;
					isDigit = true;
				}
				else
				{
					hasError = true;
					break;
				}
			}
			else if (value[k] < '0' || value[k] > '9')
			{
				hasError = true;
				break;
			}
		}

		if (!hasError && isDigit)
		{
			if (!CellRange.TryParseRowNumber(isCapital ? value.Substring(digitStart) : value, out i))
			{
				hasError = true;
			}
		}

		if (!hasError && isCapital)
		{
			if (!CellRange.TryParseColumnName(isDigit ? value.Substring(0, digitStart) : value, out j))
			{
				hasError = true;
			}
		}

		return !hasError;
	}
}

/// <summary>
/// CMYK color source; the parameterless constructor supplies a new IPixelStorage, and both pass
/// Color2.cymk to the base.
/// </summary>
internal sealed class CmykColorSource : hcp
{
	public CmykColorSource() : this(new IPixelStorage()) { }

	public CmykColorSource(IPixelStorage storage) :
		base(Color2.cymk, storage)
	{
	}
}

internal sealed class TrueTypeCidFont : PdfFontBase
{
	/// <summary>
	/// Registers a factory with DataSource2.bnmd so fonts read from a PdfDictionary are built as
	/// this type.
	/// </summary>
	static TrueTypeCidFont()
	{
		DataSource2.bnmd(TypeFactory.axri<TrueTypeCidFont>(input => new TrueTypeCidFont(input)));
	}

	TrueTypeCidFont(PdfDictionary input) : base(input)
	{
	}

	internal TrueTypeCidFont(CidSystemInfo systemInfo, FontDescriptor5 descriptor, EncodingInfo encoding) :
		base(systemInfo, descriptor, encoding)
	{
	}

	/// <summary>
	/// Falls back to WordList.caob when there is no ToUnicodeMap; the mask is built from the cmap
	/// and the embedded flag.
	/// </summary>
	internal override LookupBase2 CreateFilter(CmapTable cmap, bool allowCaching)
	{
		return new GlyphFilter(ToUnicodeMap ?? WordList.caob, TextPatternMatcher.ValidityMask.Create(cmap, this.IsEmbedded(), allowCaching));
	}

	/// <summary>
	/// Starts from an empty dictionary; the override below writes the CIDFontType2 subtype after
	/// base initialization.
	/// </summary>
	internal static TrueTypeCidFont Create()
	{
		var font = new TrueTypeCidFont(PdfDictionary.Create());
		font.__n261a26a857acbe9fc60148c4();
		return font;
	}

	internal override void __n261a26a857acbe9fc60148c4()
	{
		base.__n261a26a857acbe9fc60148c4();
		this.WriteSubtypeCore(AccessFlags.CIDFontType2);
	}

	internal override AccessFlags ReadSubtypeCore()
	{
		return AnnotationExtensions.GetRadioValue((CidSystemInfoBase)this, true, false, AccessFlags.CIDFontType2);
	}

	internal override void WriteSubtypeCore(AccessFlags value)
	{
		AnnotationExtensions.SetRadioValue((CidSystemInfoBase)this, value, true, false, AccessFlags.CIDFontType2);
	}

	/// <summary>
	/// FontFile2 is used whenever present. FontFile3 is used only when its subtype is OpenType and
	/// the built source's bdhs() is non-null; otherwise there is no font program.
	/// </summary>
	protected override StreamSourceBase CreateFontProgram()
	{
		var textFont = this.bufo().FontFile2;
		if (textFont != null)
			return new TargetSet(textFont.bgjy());

		textFont = this.bufo().FontFile3;
		if (textFont != null && textFont.__nc34d74b8b3b88ff1e6f9c691() == AccessFlags.OpenType)
		{
			var ttfFontDecoder = new TargetSet(textFont.bgjy());
			if (ttfFontDecoder.bdhs() != null)
				return ttfFontDecoder;
		}

		return null;
	}

	internal sealed class GlyphFilter : LookupBase2
	{
		readonly WordList map;
		readonly TextPatternMatcher.ValidityMask mask;

		public GlyphFilter(WordList map, TextPatternMatcher.ValidityMask mask)
		{
			this.map = map;
			this.mask = mask;
		}

		/// <summary>
		/// A glyph id passes only if the map translates it and the mask accepts the translated id.
		/// </summary>
		public override bool __n60d9297cf51cf56c9abbef9f(int sourceId, out int outputId)
		{
			return this.map.__n60d9297cf51cf56c9abbef9f(sourceId, out outputId) && this.mask.IsValid(outputId);
		}
	}
}

/// <summary>
/// Fixed descriptor for a text-object operator: BT template, TextObjects clipping kind, value 256,
/// and writing delegated to the writer.
/// </summary>
internal sealed class TextAnnotationSource : IElementStore
{
	public ColorSpace2 GetTemplate() { return ColorSpace2.BT; }
	public ClippingKind GetRegistry() { return ClippingKind.TextObjects; }
	public int GetVersion() { return 256; }
	public void __nff746b11ce04fafd0e72961b(OperandList data, ContentWriter2 writer) { writer.__n90c4040cd4631108ffc47bb5(); }
	public Operand2 Lookup(OperandList data) { return OperandFactory.chnx(this, data); }
}

/// <summary>
/// Every method first hands hashState.artr a value, from ProcessBlock(encType) or, when a crypt
/// filter is given, from ayok, and then passes the bytes to artt. Non-final variants return the
/// caller's buffer with offset and count unchanged; final variants grow ayop to count, write into
/// it, and return it with offset 0.
/// </summary>
internal sealed class EncryptionTransform : CryptoStreamBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly HashState hashState;

	public EncryptionTransform(EncryptionHandler param, byte[] key, MD5 hasher, HashState hashState)
		: base(param, key, hasher)
	{
		this.hashState = hashState;
	}

	protected internal override byte[] __nc1d7528549fb98fd02becc1e(ContentToken encType, byte[] dst, int offset, int count, out int newOffset, out int newCount)
	{
		hashState.artr(ProcessBlock(encType));
		hashState.artt(dst, offset, count);
		newOffset = offset;
		newCount = count;
		return dst;
	}

	protected internal override byte[] EncryptFinalBlock(ContentToken encType, byte[] dst, int offset, int count, out int newOffset, out int newCount)
	{
		hashState.artr(ProcessBlock(encType));
		EnsureBlockSize(count);
		hashState.artt(dst, offset, ayop, 0, count);
		newOffset = 0;
		newCount = count;
		return ayop;
	}

	protected internal override byte[] EncryptBlock2(ContentToken encType, CryptFilter filter, byte[] dst, int offset, int count, out int newOffset, out int newCount)
	{
		hashState.artr((filter == null) ? ProcessBlock(encType) : ayok);
		hashState.artt(dst, offset, count);
		newOffset = offset;
		newCount = count;
		return dst;
	}

	protected internal override byte[] EncryptFinalBlock(ContentToken encType, CryptFilter filter, byte[] dst, int offset, int count, out int newOffset, out int newCount)
	{
		hashState.artr((filter == null) ? ProcessBlock(encType) : ayok);
		EnsureBlockSize(count);
		hashState.artt(dst, offset, ayop, 0, count);
		newOffset = 0;
		newCount = count;
		return ayop;
	}
}

internal static class ImageFactory
{
	/// <summary>
	/// Seeks to the absolute offset and reads a 16-bit format number. 1 and 2 pick their readers,
	/// and both still receive the start offset; any other value yields an EmptyObject rather than
	/// an error.
	/// </summary>
	public static LayoutStage ReadImage(BigEndianReader source, long offset, EffectContext tag)
	{
		source.SeekTo(offset, SeekOrigin.Begin);
		var type = source.ReadEnumUInt16();
		LayoutStage actualFont;
		switch (type)
		{
			case 1:
				actualFont = itk.bysa(source, offset, tag);
				break;
			case 2:
				actualFont = CoverageSubstitution.Read(source, offset, tag);
				break;
			default:
				actualFont = new EmptyObject();
				break;
		}

		return actualFont;
	}
}

/// <summary>
/// Caches each lookup per instance. File-keyed caches ignore case and keep null for files that
/// failed, so a failed file is not read again.
/// </summary>
internal sealed class FontResolver
{
	 readonly Dictionary<erl, Certificate> regularFaces
	= new Dictionary<erl, Certificate>();
	 readonly Dictionary<string, Certificate[]> facesByFile
	 = new Dictionary<string, Certificate[]>(StringComparer.OrdinalIgnoreCase);
	 readonly Dictionary<string, BinaryPayload> payloadsByFile
	 = new Dictionary<string, BinaryPayload>(StringComparer.OrdinalIgnoreCase);
	 readonly Dictionary<Certificate, ResolutionEntry> resolutionEntries
	 = new Dictionary<Certificate, ResolutionEntry>();
	 readonly Dictionary<Certificate, CertificateChain> chains
	 = new Dictionary<Certificate, CertificateChain>();

	 readonly IResourceLoader3 resourceLoader = guv.blxv;
	 readonly gow sourceFactory = fai.azjh;
	 readonly ige payloadReader = iyg.bzuu;
	 
	public FontResolver()
	{
	}

	/// <summary>
	/// When dtd.asoi rejects the file, null is cached. InvalidDigestException is rethrown before
	/// the Add, so it is not cached and a later call tries again; any other failure caches null.
	/// </summary>
	Certificate[] GetFaces(string fileName)
	{
		Certificate[] systemFonts;

		if (!facesByFile.TryGetValue(fileName, out systemFonts))
		{
			try
			{
				if (dtd.asoi(fileName))
				{
					var faces = DigestChain.Instance.__n47af45dacbadab2eba7ae969(this.resourceLoader.ReadResource(fileName));
					systemFonts = new Certificate[faces.Length];
					for (int i = 0; i < systemFonts.Length; i++)
						systemFonts[i] = new Certificate(faces[i]);
				}
			}
			catch (InvalidDigestException)
			{
				throw;
			}
			catch
			{
				systemFonts = null;
			}

			// NOTE: If exception occurred, cache null.
			facesByFile.Add(fileName, systemFonts);
		}

		return systemFonts;
	}

	/// <summary>
	/// Reading a file registers every face it holds in regularFaces by its btpf value through cvgv,
	/// not only the one sought. Files are tried in GetPolicyOids order until one yields a face
	/// whose btpf equals the requested btpg.
	/// </summary>
	Certificate GetRegular(Certificate fontRef)
	{
		var lookedFamilyName = fontRef.GetNativeHandle().btpg();

		Certificate result;
		if (!regularFaces.TryGetValue(lookedFamilyName, out result))
		{
			var regularFileNames = fontRef.GetPolicyOids();
			for (int fileIndex = 0; fileIndex < regularFileNames.Length; fileIndex++)
			{
				var faces = GetFaces(regularFileNames[fileIndex]);
				if (faces != null)
				{
					for (int faceIndex = 0; faceIndex < faces.Length; faceIndex++)
					{
						var selected = faces[faceIndex];
						var familyName = selected.GetNativeHandle().btpf();

						StringExtensions.cvgv<erl, Certificate>
							(this.regularFaces, familyName, selected);

						if (familyName.Equals(lookedFamilyName))
							result = selected;
					}
				}

				if (result != null)
					break;
			}
		}

		return result;
	}

	BinaryPayload GetPayload(string fileName)
	{
		BinaryPayload result;
		if (!payloadsByFile.TryGetValue(fileName, out result))
		{
			try
			{
				if (dtd.asoi(fileName))
					result = new BinaryPayload(payloadReader.__n6d57d66ed218cbb680dbfab9(fileName));
			}
			catch (InvalidDigestException)
			{
				throw;
			}
			catch
			{
				result = null;
			}

			// NOTE: If exception occurred, cache null.
			payloadsByFile.Add(fileName, result);
		}

		return result;
	}

	/// <summary>
	/// Returns the first file from GetEnhancedKeyUsages that yields a payload, in that order.
	/// </summary>
	BinaryPayload GetPayload(Certificate fontRef)
	{
		foreach (var fileName in fontRef.GetEnhancedKeyUsages())
		{
			var files = GetPayload(fileName);
			if (files != null)
				return files;
		}

		return null;
	}

	/// <summary>
	/// Needs a regular face. It tries each GetCriteriaOids file and keeps the first whose parsed
	/// data passes its check; ordinary exceptions move on to the next file.
	/// </summary>
	FontDataSource GetFontSource(Certificate fontRef)
	{
		var regular = GetRegular(fontRef);
		if (regular == null)
			return null;

		foreach (var fileName in fontRef.GetCriteriaOids())
		{
			try
			{
				if (dtd.asoi(fileName))
				{
					var retVal = new FontDataSource(DigestChain.Instance.__n698661faefbc132b8e4ccb97(this.sourceFactory, fileName, fontRef, regular, ResourceStrings.GetString(-1865305974)));
					if (retVal.GetParsedData().__na4eda235db0a78344ba4aa41())
						return retVal;
				}
			}
			catch (InvalidDigestException)
			{
				throw;
			}
			catch
			{
			}
		}

		return null;
	}

	/// <summary>
	/// Cached per font and never keyed by the flag, so the first call's ignoresFallback decides the
	/// entry for all later calls. Equal btpf and btpg give an empty entry; with the flag set a
	/// payload is preferred over a font source, otherwise the reverse.
	/// </summary>
	ResolutionEntry GetEntry(Certificate fontRef, bool ignoresFallback)
	{
		ResolutionEntry result;
		if (!resolutionEntries.TryGetValue(fontRef, out result))
		{
			if (fontRef.GetNativeHandle().btpf().Equals(fontRef.GetNativeHandle().btpg()))
			{
				result = new ResolutionEntry
					(fontProgram: null, cmapData: null);
				resolutionEntries.Add(fontRef, result);
			}
			else if (ignoresFallback)
			{
				BinaryPayload systemFace;

				systemFace = GetPayload(fontRef);
				if (systemFace != null)
				{
					result = new ResolutionEntry
						(fontProgram: null, cmapData: systemFace);
					resolutionEntries.Add(fontRef, result);
				}
				else
				{
					result = new ResolutionEntry
						(fontProgram: GetFontSource(fontRef), cmapData: null);
					resolutionEntries.Add(fontRef, result);
				}
			}
			else
			{
				FontDataSource collection;

				collection = GetFontSource(fontRef);
				if (collection != null)
				{
					result = new ResolutionEntry
						(collection, cmapData: null);
					resolutionEntries.Add(fontRef, result);
				}
				else
				{
					result = new ResolutionEntry
						(fontProgram: null, cmapData: GetPayload(fontRef));
					resolutionEntries.Add(fontRef, result);
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Equal names give a chain holding only the font itself; otherwise Collect starts with the
	/// flag false. In both cases the font is then registered in regularFaces under its btpf.
	/// </summary>
	public CertificateChain ResolveDependencies(Certificate fontRef)
	{
		CertificateChain result;
		if (!chains.TryGetValue(fontRef, out result))
		{
			var lookedName = fontRef.GetNativeHandle().btpf();
			if (lookedName.Equals(fontRef.GetNativeHandle().btpg()))
				chains.Add(fontRef, result = new CertificateChain(new Certificate[] { fontRef }, null, null));
			else
			{
				var familyNames = new HashSet<Certificate>();
				var systemFaces = new HashSet<BinaryPayload>();
				var collectionInfos = new List<FontDataSource>();

				Collect(fontRef, familyNames, systemFaces,
					collectionInfos, false);

				chains.Add(fontRef, result = new CertificateChain(familyNames, systemFaces, collectionInfos));
			}

			StringExtensions.cvgv<erl, Certificate>(this.regularFaces, lookedName, fontRef);
		}

		return result;
	}

	/// <summary>
	/// familyNames also acts as the visited set: a font already added stops the recursion, so
	/// fallback cycles end. The regular face is collected first; fallbacks with HasPrivateKey are
	/// skipped, and the rest are collected with the flag true, preferring payloads.
	/// </summary>
	void Collect(Certificate currentFontRef,
		HashSet<Certificate> familyNames,
		HashSet<BinaryPayload> systemFaces,
		List<FontDataSource> collectionInfos,
		bool ignoresFallback)
	{
		if (currentFontRef == null)
			return;

		if (currentFontRef.GetNativeHandle().btpf().Equals(currentFontRef.GetNativeHandle().btpg()))
			familyNames.Add(currentFontRef);
		else if (familyNames.Add(currentFontRef))
		{
			Collect(GetRegular(currentFontRef), familyNames, systemFaces, collectionInfos, false);

			var collections = GetEntry(currentFontRef, ignoresFallback);
			if (collections.FontProgram() != null)
			{
				collectionInfos.Add(collections.FontProgram());
				foreach (var fallback in collections.FontProgram().GetSubtables())
				{
					if (fallback.HasPrivateKey())
						continue;

					Collect(fallback, familyNames, systemFaces, collectionInfos, true);
				}
			}
			else if (collections.CMapData() != null)
				systemFaces.Add(collections.CMapData());
		}
	}

	/// <summary>
	/// At most one of the two values is set, and both may be null when neither source was found.
	/// </summary>
	readonly struct ResolutionEntry
	{
		#region Fields
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly FontDataSource fontProgram;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly BinaryPayload cmapData;
		#endregion

		internal ResolutionEntry(FontDataSource fontProgram, BinaryPayload cmapData)
		{
			this.fontProgram = fontProgram;
			this.cmapData = cmapData;
		}

		public FontDataSource FontProgram()
		{
			return this.fontProgram;
		}

		public BinaryPayload CMapData()
		{
			return this.cmapData;
		}
	}
}
