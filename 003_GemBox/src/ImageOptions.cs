/*
 * Gathers several small internal types: an options holder that lazily clones its source format, a
 * function that picks its operation from its first argument, readers that parse offset-linked
 * tables from a byte stream, matching rules chosen by a format number, a struct that picks
 * bilinear or bicubic sampling on first use, a password check and a 16-bit value wrapper. The
 * table readers share one pattern: read 16-bit offsets relative to a base, jump to base plus
 * offset to parse, then restore the stream position so sequential reading continues. Rules are
 * built once by LookupReader.ReadSubtable and later queried through FillPixels, which tests the
 * item at position n and hands the rest to RuleMatcher.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;

#nullable enable

/// <summary>
/// Plain option state for a host object, plus two lazily created members: a resolved copy of the
/// base format and a defaults object.
/// </summary>
internal sealed class ImageOptions : StyleBase2
{
	/// <summary>
	/// The context object is given a reference back to this instance before the host is stored, so
	/// it exists for the object's whole life and is never replaced.
	/// </summary>
	public ImageOptions(MeasureBase host)
	{
		_context = new khm(this);
		_host = host;
	}

	public khm GetContext() => _context;
	public MeasureBase GetHost() => _host;
	public TextStyle3 GetPrimaryHandler() => _primaryHandler;
	public void SetPrimaryHandler(TextStyle3 value) => _primaryHandler = value;
	public TextStyle3 GetSecondaryHandler() => _secondaryHandler;
	public void SetSecondaryHandler(TextStyle3 value) => _secondaryHandler = value;
	public CellFormat GetBaseSource() => _baseSource;

	/// <summary>
	/// Clearing the cached copy here makes the next GetResolvedSource clone the new base instead of
	/// returning a copy of the old one.
	/// </summary>
	public void SetBaseSource(CellFormat value)
	{
		_baseSource = value;
		_resolvedSource = null;
	}

	/// <summary>
	/// Clones the base format on first call and caches it; later calls return the same copy until
	/// SetBaseSource runs again.
	/// </summary>
	public CellFormat GetResolvedSource() => _resolvedSource ?? (_resolvedSource = ChartHelpers.CloneOptions(_baseSource));
	public bjs GetDefaults() => _defaults ?? (_defaults = new bjs());
	/// <summary>
	/// Returns 0 when no scale was set, so callers that must tell "unset" from an explicit 0 check
	/// HasOptionalScale first.
	/// </summary>
	public double GetOptionalScale() => _optionalScale.GetValueOrDefault();
	public void SetOptionalScale(double value) => _optionalScale = value;
	public bool HasOptionalScale() => _optionalScale.HasValue;
	public string GetTitle() => _title;
	public void SetTitle(string value) => _title = value;
	public bool GetEnabled() => _enabled;
	public void SetEnabled(bool value) => _enabled = value;
	public bool GetReadOnly() => _readOnly;
	public void SetReadOnly(bool value) => _readOnly = value;
	public int GetLevel() => _level;
	public void SetLevel(int value) => _level = value;
	public bool GetLocked() => _locked;
	public void SetLocked(bool value) => _locked = value;
	public bool GetHidden() => _hidden;
	public void SetHidden(bool value) => _hidden = value;
	public bool GetDirty() => _dirty;
	public void SetDirty(bool value) => _dirty = value;
	/// <summary>
	/// True for level 15 and above, e.g. level 14 gives false and level 15 gives true.
	/// </summary>
	public bool IsAdvanced() => GetLevel() >= 15;

	private protected override ItemCollectionBase2? CreateFallback() => null;

	private CellFormat? _baseSource;
	private CellFormat? _resolvedSource;
	private bjs? _defaults;
	private double? _optionalScale;
	private readonly khm _context;
	private readonly MeasureBase _host;
	private TextStyle3? _primaryHandler;
	private TextStyle3? _secondaryHandler;
	private string? _title;
	private bool _enabled;
	private bool _readOnly;
	private int _level;
	private bool _locked;
	private bool _hidden;
	private bool _dirty;
}

/// <summary>
/// Runs one of several aggregate functions chosen by a numeric code passed as the first argument,
/// forwarding the remaining arguments to it.
/// </summary>
internal sealed class ExpressionFunction : CalcFunctionBase
{
	public ExpressionFunction()
	{ }

	/// <summary>
	/// Maps an operation code to a function instance. Codes 8, 10 and 11 throw fpn, codes 101 to
	/// 111 throw NotImplementedException, and any other unlisted code throws the default
	/// CodedException.
	/// </summary>
	private static CalcFunctionBase GetFunctionFromOpCode(int arg) => arg switch
	{
		1 => ArrayFunctionBase.adjt(ArrayFunctionBase.adjf),
		2 => CountFunction.Create(),
		3 => kbg.ceyt(),
		4 => ArrayFunctionBase.adjt(ArrayFunctionBase.adji),
		5 => ArrayFunctionBase.adjt(ArrayFunctionBase.adjk),
		6 => ArrayFunctionBase.adjt(ArrayFunctionBase.adjl),
		7 => ArrayFunctionBase.adjt(ArrayFunctionBase.adjn),
		8 => throw new fpn(StringTable.GetLabel(-535698952)),
		9 => ArrayFunctionBase.adjt(ArrayFunctionBase.adjo),
		10 => throw new fpn(StringTable.GetLabel(-535692592)),
		11 => throw new fpn(StringTable.GetLabel(-535692598)),
		> 100 and < 112 => throw new NotImplementedException(StringTable.GetLabel(-535692603)),
		_ => throw CodedException.CreateDefault(),
	};

	public Expression Evaluate(Expression[] args, int sheet, int node)
	{
		// The first argument is the operation code, so the function's own arguments are everything
		// after it.
		var numberOfArgs = args.Length - 1;
		// With no arguments besides the code, or with an empty array (numberOfArgs becomes -1), an
		// error value is returned instead of calling any function.
		if (numberOfArgs < 1) return ErrorValue.umv;

		CalcFunctionBase func;
		// Only CodedException is turned into an error value here, whether it comes from reading
		// the code or from an unknown code; NotImplementedException for codes 101 to 111 is not
		// caught and reaches the caller.
		try
		{
			var operatorToken = ValueConverter3.acfb(args[0], sheet, node);
			func = GetFunctionFromOpCode(ValueConverter3.acff(operatorToken));
		}
		catch (CodedException ex)
		{
			return ex.Error();
		}

		// Drops the code argument: for args of length 4, elements 1 to 3 are copied into a new
		// array of 3 and passed on.
		var newArgs = new Expression[numberOfArgs];
		Array.Copy(args, 1, newArgs, 0, numberOfArgs);
		return func.Evaluate(newArgs, sheet, node);
	}
}

/// <summary>
/// One row of entries, each stored as a 16-bit offset relative to a shared base and parsed from
/// that address.
/// </summary>
internal sealed class OffsetTable
{
	private readonly isj[] _entries;

	/// <summary>
	/// Reads all colCount offsets first, then parses the entries. A zero offset means no entry, so
	/// that slot stays null.
	/// </summary>
	public OffsetTable(ByteReader stream, ushort colCount, long offset)
	{
		_entries = new isj[colCount];
		var relOffsets = new ushort[colCount];

		for (var i = 0; i < colCount; i++)
		{
			relOffsets[i] = stream.ReadUShort();
		}

		// Parsing an entry moves the stream, so the position just past the offset array is saved
		// and restored at the end; the next row or record then reads from the right place.
		var currentPosition = stream.BaseStream().Position;
		for (var i = 0; i < colCount; i++)
		{
			if (relOffsets[i] != 0)
			{
				_entries[i] = isj.bwsv(stream, offset + relOffsets[i]);
			}
		}

		stream.BaseStream().Position = currentPosition;
	}

	public isj[] GetEntries() => _entries;
}

/// <summary>
/// A table of rows: a 16-bit row count at offset, followed directly by rowCount rows of colCount
/// offsets each, all relative to the same offset.
/// </summary>
internal sealed class LookupTable
{
	private readonly OffsetTable[] _tables;

	public LookupTable(ByteReader stream, ushort colCount, long offset)
	{
		stream.Seek(offset, System.IO.SeekOrigin.Begin);
		var rowCount = stream.ReadUInt16();

		// Rows are read back to back, e.g. colCount 2 and rowCount 3 consume 2 + 3 × 2 × 2 = 14
		// bytes after the seek, since each OffsetTable restores the position past its own offsets.
		_tables = new OffsetTable[rowCount];
		for (var i = 0; i < rowCount; i++)
		{
			_tables[i] = new OffsetTable(stream, colCount, offset);
		}
	}

	public OffsetTable[] GetTables() => _tables;
}

/// <summary>
/// Blend parameters with defaults of opacity 1 and 256 samples; setters pass values through
/// MathHelper.aglr with fixed limits.
/// </summary>
internal sealed class BlendSettings
{
	private float _opacity = 1;
	private int _sampleCount = 256;
	private DitherStrategy _colorSpace = DefaultFontProvider.GetDefaultFont();

	public BlendSettings()
	{ }

	public DitherStrategy GetColorSpace() => _colorSpace;

	public void SetColorSpace(DitherStrategy value) => _colorSpace = value;

	public float GetOpacity() => _opacity;

	/// <summary>
	/// Opacity is passed to MathHelper.aglr with the limits 0 and 1.
	/// </summary>
	public void SetOpacity(float value) => _opacity = MathHelper.aglr(value, 0f, 1f);

	public int GetSampleCount() => _sampleCount;

	/// <summary>
	/// Sample count is passed to MathHelper.aglr with the limits 1 and 256.
	/// </summary>
	public void SetSampleCount(int value) => _sampleCount = MathHelper.aglr(value, 1, 256);
}

internal static class LookupReader
{
	/// <summary>
	/// Reads the 16-bit format number at offset and builds the matching rule type; an unknown
	/// format yields an EmptyRule rather than an error.
	/// </summary>
	public static ShadingFillBase ReadSubtable(ByteReader stream, long offset, LookupFlags hasMatch)
	{
		stream.Seek(offset, System.IO.SeekOrigin.Begin);
		var condType = stream.ReadUInt16();
		return condType switch
		{
			1 => LookupCondition.ReadLookup(stream, offset, hasMatch),
			2 => ContextCondition.ReadContext(stream, offset, hasMatch),
			3 => ChainCondition.ReadChain(stream, offset, hasMatch),
			_ => new EmptyRule(),
		};
	}

	/// <summary>
	/// Rule whose single pattern is read as an array of loaders plus follow-up records.
	/// </summary>
	internal sealed class ChainCondition : ShadingFillBase
	{
		public static ChainCondition ReadChain(ByteReader stream, long offset, LookupFlags hasMatch)
		{
			ItemLoader[] shortCond;
			var stringCond = TableParsers.ReadRecords(stream, offset, out shortCond);
			return new ChainCondition(shortCond, stringCond, hasMatch);
		}

		private readonly ItemLoader[] _shorts;
		private readonly UShortPair[] _strings;

		public ChainCondition(ItemLoader[] shorts, UShortPair[] strings, LookupFlags hasMatch)
			: base(hasMatch)
		{
			_shorts = shorts;
			_strings = strings;
		}

		public override bool FillPixels(SheetDataBase cultureInfo, CellRef wordData, ItemCollection5 queryData, FourCharTag compareInfo, int n, int flags)
		{
			// A value of 0 at position n never matches.
			if (queryData[n].bnub() == 0) return false;
			// The loaders are checked against the items starting at n before the records are
			// applied.
			if (!RuleMatcher.aelo(new MatchContext(cultureInfo, queryData, n, GetContext()), _shorts, 0)) return false;
			return RuleMatcher.aelj(cultureInfo, wordData, compareInfo, GetContext(), _strings, queryData, n, flags);
		}
	}

	/// <summary>
	/// Rule that maps the item at n to an index through a loader and then tries the rule set at
	/// that index.
	/// </summary>
	internal sealed class LookupCondition : ShadingFillBase
	{
		public static LookupCondition ReadLookup(ByteReader stream, long offset, LookupFlags hasMatch)
		{
			ItemLoader shortCond;
			var stringCond = TableParsers.ReadLookupRecords(stream, offset, out shortCond);
			return new LookupCondition(shortCond, stringCond, hasMatch);
		}
		private readonly ItemLoader _shorts;
		private readonly RecordArray[] _stringSets;

		public LookupCondition(ItemLoader shorts, RecordArray[] stringSets, LookupFlags hasMatch)
			: base(hasMatch)
		{
			_stringSets = stringSets;
			_shorts = shorts;
		}

		public override bool FillPixels(SheetDataBase cultureInfo, CellRef wordData, ItemCollection5 queryData, FourCharTag compareInfo, int n, int flags)
		{
			var extSst = queryData[n].bnub();
			if (extSst == 0) return false;
			// A negative index from the loader means the item is not covered by this rule, so
			// there is no match.
			var extSstIndex = _shorts.Load(extSst);
			if (extSstIndex <= -1) return false;

			var stringSet = _stringSets[extSstIndex];
			MatchContext bitState = new MatchContext(cultureInfo, queryData, n, GetContext());
			// Rules are tried in stored order and the first whose sequence matches wins; its
			// result from aelj is returned even when false, so later rules are not tried.
			foreach (cmw str in stringSet.GetItems())
			{
				// Limits rule length to flags - 1 items compared from offset 1, e.g. flags 3 only
				// allows rules of at most 2 items.
				var charCountToCompare = flags - 1;
				if (str.aifg().Length <= charCountToCompare && RuleMatcher.aelm(bitState, 1, str.aifg()))
				{
					return RuleMatcher.aelj(cultureInfo, wordData, compareInfo, GetContext(), str.aifh(), queryData, n, flags);
				}
			}

			return false;
		}
	}

	/// <summary>
	/// Rule that first checks the item is covered, then picks a rule set by the class value of the
	/// item.
	/// </summary>
	internal sealed class ContextCondition : ShadingFillBase
	{
		public static ContextCondition ReadContext(ByteReader stream, long offset, LookupFlags hasMatch)
		{
			ClassDefinition resStringCond;
			MarkRecord[] stringSet;
			var shortSet = TableParsers.ReadCoverageAndClass(stream, offset, out resStringCond, out stringSet);
			return new ContextCondition(shortSet, resStringCond, stringSet, hasMatch);
		}

		private readonly ItemLoader _shorts;
		private readonly ClassDefinition _resStrings;
		private readonly MarkRecord[] _stringSets;

		public ContextCondition(ItemLoader shorts, ClassDefinition resStrings, MarkRecord[] stringSets, LookupFlags hasMatch)
			: base(hasMatch)
		{
			_shorts = shorts;
			_resStrings = resStrings;
			_stringSets = stringSets;
		}

		public override bool FillPixels(SheetDataBase cultureInfo, CellRef wordData, ItemCollection5 queryData, FourCharTag compareInfo, int n, int flags)
		{
			var extSst = queryData[n].bnub();
			if (extSst == 0) return false;
			// Coverage is checked before the class lookup, so an item with a class but no coverage
			// still does not match.
			if (_shorts.Load(extSst) < 0) return false;
			var resStringIndex = _resStrings.__n1d1aa202893bf72ff1927718(extSst);
			if (resStringIndex < 0) return false;

			var resStringSet = _stringSets[resStringIndex];
			MatchContext bitState = new MatchContext(cultureInfo, queryData, n, GetContext());
			// Same first-match order and flags - 1 length limit as LookupCondition, but items are
			// compared through the class definition instead of directly.
			foreach (IndexTable str in resStringSet.bbsz())
			{
				var charCountToCompare = flags - 1;
				if (str.GetIndices().Length <= charCountToCompare && RuleMatcher.aeln(bitState, 1, str.GetIndices(), _resStrings))
				{
					return RuleMatcher.aelj(cultureInfo, wordData, compareInfo, GetContext(), str.GetBlocks(), queryData, n, flags);
				}
			}

			return false;
		}
	}
}

/// <summary>
/// Samples a patch over two position ranges. The sampling mode is chosen on the first Sample call
/// and stored in this struct, so the choice persists only when the struct is used through a
/// variable or reference, not a copy.
/// </summary>
internal struct PatchInterpolator
{
	public PatchInterpolator(Corner2 startLine, Corner2 endLine, Corner2 startPos, Corner2 endPos)
	{
		_startPos = startPos;
		_endPos = endPos;
		_startLine = startLine;
		_endLine = endLine;
		_method = InterpolationMode.Unknown;
		_matrixIndex = 0;
	}

	/// <summary>
	/// Derives the two line bounds from the query point and the two position ranges instead of
	/// taking them as arguments.
	/// </summary>
	PatchInterpolator(in BoundsChecker queryPoint, Corner2 startPos, Corner2 endPos)
	{
		_method = InterpolationMode.Unknown;
		_matrixIndex = 0;
		queryPoint.bybs(startPos, endPos).bybu(out _startLine, out _endLine);
		_startPos = startPos;
		_endPos = endPos;
	}

	public double GetMaxCoordinate() => _endPos.afiz;

	public bool TrySample(
		double queryX, double queryY, in BoundsChecker queryPoint,
		Sampler pixels, int index,
		out double newX, out double newY
	)
	{
		// Both coordinates must pass their line test before any sampling; otherwise outputs are
		// NaN and false is returned.
		if (_startLine.afjf(queryX) && _endLine.afjf(queryY))
		{
			return Sample(queryX, queryY, in queryPoint, pixels, index, out newX, out newY);
		}

		newX = double.NaN;
		newY = double.NaN;
		return false;
	}

	public bool Sample(
		double queryX, double queryY, in BoundsChecker queryPoint,
		Sampler pixels, int index,
		out double newX, out double newY
	)
	{
		// On the first call _method is Unknown, so the default branch chooses a mode and later
		// calls go straight to the cached case.
		switch (_method)
		{
			case InterpolationMode.Bicubic:
				return pixels.ceax![_matrixIndex].axig(
					queryX, queryY, in queryPoint, pixels, index,
					out newX, out newY
				);
			case InterpolationMode.Bilinear:
				// The bilinear matrix yields a pair that Compute then maps through the two
				// position ranges.
				if (pixels.ceay![_matrixIndex].bkqt(queryX, queryY, out newX, out newY))
				{
					Compute(newX, newY, out newX, out newY);
					return true;
				}

				return false;
			default:
				// If a bilinear matrix can be used, its index is cached and the call repeats, now
				// taking the Bilinear case.
				if (ChooseBilinear(in queryPoint, pixels, index, out var matrixIndex))
				{
					_method = InterpolationMode.Bilinear;
					_matrixIndex = matrixIndex;
					return Sample(queryX, queryY, in queryPoint, pixels, index, out newX, out newY);
				}

				_method = InterpolationMode.Bicubic;
				// Otherwise a new slot is allocated in the bicubic store and its index kept in
				// _matrixIndex, so later calls reuse that same slot.
				ref var interp = ref pixels.ceax!.bmad(out _matrixIndex);
				interp = MakeBicubic(in queryPoint, pixels);
				return interp.axig(queryX, queryY, in queryPoint, pixels, index, out newX, out newY);
		}
	}

	bool ChooseBilinear(in BoundsChecker queryPoint, Sampler pixels, int index, out int matrixIndex)
	{
		return queryPoint.bybs(_startPos, _endPos).bybw(pixels, index, out matrixIndex);
	}

	/// <summary>
	/// Splits each position range at its midpoint and builds one sub-interpolator for each of the
	/// four half-by-half combinations.
	/// </summary>
	ero MakeBicubic(in BoundsChecker queryPoint, Sampler pixels)
	{
		var midLine = _startPos.afjg(0.5);
		var midPos = _endPos.afjg(0.5);

		var position1 = new Corner2(_startPos.afiz, midLine, true);
		var position2 = new Corner2(midLine, _startPos.afja, true);
		var position3 = new Corner2(_endPos.afiz, midPos, true);
		var position4 = new Corner2(midPos, _endPos.afja, true);

		pixels.ceaw!.bmad(out var interp1) = new PatchInterpolator(queryPoint, position1, position3);
		pixels.ceaw!.bmad(out var interp2) = new PatchInterpolator(queryPoint, position2, position3);
		pixels.ceaw!.bmad(out var interp3) = new PatchInterpolator(queryPoint, position1, position4);
		pixels.ceaw!.bmad(out var interp4) = new PatchInterpolator(queryPoint, position2, position4);

		return new ero(interp1, interp2, interp3, interp4);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	void Compute(double clrX, double clrY, out double newX, out double newY)
	{
		newX = _startPos.afjg(clrX);
		newY = _endPos.afjg(clrY);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void ExpandBounds(ref double oldX, ref double oldY, double otherX, double otherY)
	{
		var bigger = otherY - oldY;
		if (bigger > 0 || (bigger == 0 && otherX > oldX))
		{
			oldX = otherX;
			oldY = otherY;
		}
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly Corner2 _startLine;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly Corner2 _endLine;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly Corner2 _startPos;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly Corner2 _endPos;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	InterpolationMode _method;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	int _matrixIndex;
}

/// <summary>
/// Base for objects that write results into a span for a target and another value, returning
/// whether it succeeded; Identical is a shared single instance.
/// </summary>
internal abstract class RangeChecker
{
	public static readonly RangeChecker Identical = new hpi();

	public abstract bool Warp(double target, double other, System.Span<double> outputs);

	protected RangeChecker()
	{ }
}

internal readonly struct TableRecord
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly uint _tag;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly isj _table;

	/// <summary>
	/// Reads a 32-bit tag from two 16-bit halves, high half first, then a relative offset. It
	/// parses the table at offset plus that value and seeks back, so the next record is read in
	/// sequence.
	/// </summary>
	public TableRecord(ByteReader stream, long offset)
	{
		_tag = ((uint)stream.ReadUInt16() << 16) | stream.ReadUInt16();
		var relOffset = stream.ReadUShort();
		var currentPosition = stream.BaseStream().Position;
		_table = isj.bwsv(stream, offset + relOffset);
		stream.BaseStream().Seek(currentPosition, System.IO.SeekOrigin.Begin);
	}

	public uint GetTag() => _tag;
	public isj GetTable() => _table;
}

internal static class SequenceExtensions
{
	/// <summary>
	/// Calls mx.ppj once for each address in ranges and returns the same comment object, so calls
	/// can be chained.
	/// </summary>
	public static IStyleContext ApplyTo(this IStyleContext comment, Chart2 docInfo, Brush sheet, GeometryBase ranges, Canvas shape)
	{
		foreach (Canvas address in ranges)
		{
			mx.ppj(comment, docInfo, sheet, address, shape);
		}

		return comment;
	}

	public static IStyleContext ApplyTo(this IStyleContext comment, Brush sheet, GeometryBase ranges, Canvas shape)
	{
		// Without a given Chart2, a snapshot of the comment itself is used.
		return ApplyTo(comment, TransformExtensions3.ToSnapshot(comment), sheet, ranges, shape);
	}

	public static IStyleContext ApplyTo(this IStyleContext comment, Chart2 docInfo, ColorValue3 sheet, GeometryBase ranges, Canvas shape)
	{
		// A ColorValue3 is wrapped in ItemWrapper so it can go through the Brush overloads.
		return ApplyTo(comment, docInfo, new ItemWrapper(sheet), ranges, shape);
	}

	public static IStyleContext ApplyTo(this IStyleContext comment, ColorValue3 sheet, GeometryBase ranges, Canvas shape)
	{
		return ApplyTo(comment, new ItemWrapper(sheet), ranges, shape);
	}
}

/// <summary>
/// Boolean combiner that gives true only when both operands are true; order does not matter.
/// </summary>
internal sealed class AndCombiner : BoolOperationBase
{
	public AndCombiner()
	{ }

	protected override bool IsCommutative() => true;

	protected override bool Combine(bool left, bool right)
	{
		return left && right;
	}
}

internal sealed partial class CipherContext : DocumentEncryptor
{
	private long streamLength = -1;
	private int bufferSize = 512;

	public CipherContext()
	{ }

	/// <summary>
	/// Compares two 16-bit values stored in the document summary with two values derived from the
	/// password. Only when both match is the key material derived and stored, and true returned; on
	/// a mismatch the key is left unchanged.
	/// </summary>
	public override bool VerifyPassword(string name)
	{
		var summary = (ShortPairRecord2)(object)GetDocument().GetDocumentSummary();
		var storedFirst = LittleEndianHelper.ReadUInt16AsInt(summary.agxu());
		var storedSecond = LittleEndianHelper.ReadUInt16AsInt(summary.__n64b0966b31ac7b20d40c0ced());
		var expectedFirst = CryptoFactory.afkt(name);
		var expectedSecond = CryptoFactory.afkv(name);

		if (storedFirst == expectedFirst &&
		    storedSecond == expectedSecond)
		{
			var testData = CryptoFactory.afku(name);
			SetSecretKey(new KeyMaterial2(testData, StringTable.GetLabel(-535710139)));
			return true;
		}

		return false;
	}

	public override CipherBlock? ProcessBlock(CipherBlock stream, int size)
	{
		return null;
	}

	protected static CipherBlock? ProcessEntry(CipherBlock stream, int size, ObjectRecord2 pool, KeyMaterial2 filter, int chain)
	{
		return null;
	}

	public override System.IO.Stream OpenStream(External.NPOI.POIFS.FileSystem.DirectoryNode document)
	{
		throw new EncryptionException(StringTable.GetLabel(-535738465));
	}

	/// <summary>
	/// Wraps the main stream in a CipherStream that is given this context and the small block size.
	/// </summary>
	public override System.IO.Stream DecryptStream(System.IO.Stream mainStream, int bigBlockSize, int smallBlockSize)
	{
		return new CipherStream(this, mainStream, smallBlockSize);
	}

	/// <summary>
	/// -1 marks the length as unknown; asking for it in that state throws
	/// InvalidOperationException.
	/// </summary>
	public override long GetDataSize()
	{
		if (streamLength == -1)
		{
			throw new System.InvalidOperationException(StringTable.GetLabel(-535711422));
		}

		return streamLength;
	}

	public override void SetKeySize(int largestUserClaimableBlockSize)
	{
		bufferSize = largestUserClaimableBlockSize;
	}
}

/// <summary>
/// Holds an unsigned 16-bit value and also accepts int and short inputs that fit in its range.
/// </summary>
internal sealed class UnsignedShortValue : ValueBase<ushort>
{
	public UnsignedShortValue(ArraySourceFactory<ushort> underlyingValue)
		: base(underlyingValue)
	{ }

	public UnsignedShortValue(ValueSource2 value)
		: base(value)
	{ }

	UnsignedShortValue(UnsignedShortValue other)
		: base(other)
	{ }

	/// <inheritdoc />
	public override DataKind GetDataType() => DataKind.Short;

	/// <summary>
	/// Formats with the invariant culture, so the text does not depend on the current locale.
	/// </summary>
	protected override string ToDisplayString() => __nd3bfda5b48ee5c2cd89bf8c2().ToString(CultureInfo.InvariantCulture);

	public override bool TrySetValue(object? value)
	{
		// The base class gets the first chance to accept the value; the int and short cases are
		// tried only if it declines.
		if (base.TrySetValue(value))
		{
			return true;
		}

		if (value is int valueInt32)
		{
			// Only 0 to 65535 fits: 70000 or -1 gives false and leaves the value unchanged.
			if (valueInt32 >= 0 && valueInt32 <= 0xFFFF)
			{
				__n0bd2bb87ba89b3f79a30373a((ushort)valueInt32);
				return true;
			}

			return false;
		}

		if (value is short valueInt16)
		{
			// Negative shorts are rejected; any non-negative short fits, since its maximum 32767
			// is below 65535.
			if (valueInt16 >= 0)
			{
				__n0bd2bb87ba89b3f79a30373a((ushort)valueInt16);
				return true;
			}

			return false;
		}

		return false;
	}

	/// <summary>
	/// Creates the copy through the private copy constructor, which passes this instance to the
	/// base.
	/// </summary>
	public override IRecordNode Clone() => new UnsignedShortValue(this);
}
