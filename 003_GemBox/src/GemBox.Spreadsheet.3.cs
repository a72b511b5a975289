/*
 * Holds a group of internal helpers that share no state with each other. LazyResolvers maps uint
 * codes through twelve lookup tables, and each table is built on first use. ByteRunCounter counts
 * bytes either over a real span or over a run made only of one fill byte. CcittFaxParameters
 * writes CCITTFaxDecode entries into its filter's decoded data, and Apply later reads those
 * entries back into a read-only decoder state. Setting a nonzero DamagedRowsBeforeError first
 * needs EndOfLine set and K not negative. LittleEndianHelper reads and writes integers and doubles
 * least significant byte first, to and from byte arrays and streams.
 */
using System;
/// <summary>
/// Each getter passes the code to pfr on its own CodeTable2 and returns the uint result, cast where
/// needed. The enum casts do not check the value, so the table contents alone decide which enum
/// member comes back.
/// </summary>
internal static class LazyResolvers
{
    #region Methods
    #region Public
    /// <summary>
    /// Reading Value runs CreatePrimaryTable only on the first call. Every later call reuses the
    /// same table, so the table source is read once per process.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static uint GetPrimaryCode(uint code) => primaryTable.Value.pfr(code);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static uint GetSecondaryCode(uint code) => secondaryTable.Value.pfr(code);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static BoxKind GetBoxKind(uint code) => (BoxKind)boxKindTable.Value.pfr(code);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static PageKind GetPageKind(uint code) => (PageKind)pageKindTable.Value.pfr(code);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static StyleKind GetStyleKind(uint code) => (StyleKind)styleKindTable.Value.pfr(code);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static uint GetTertiaryCode(uint code) => tertiaryTable.Value.pfr(code);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Globalization.UnicodeCategory GetCharCategory(uint code) => (System.Globalization.UnicodeCategory)categoryTable.Value.pfr(code);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static WidthMode GetWidthMode(uint code) => (WidthMode)widthModeTable.Value.pfr(code);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static FillMode GetFillMode(uint code) => (FillMode)fillModeTable.Value.pfr(code);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static FormKind GetFormKind(uint code) => (FormKind)formKindTable.Value.pfr(code);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static int GetIntValue(uint code) => (int)intValueTable.Value.pfr(code);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static int GetCountValue(uint code) => (int)countValueTable.Value.pfr(code);
    #endregion
    #region Private
    /// <summary>
    /// Each factory is called only from its Lazy field below. If a factory throws, the Lazy caches
    /// that exception, and every later call to the matching getter rethrows it instead of trying
    /// again.
    /// </summary>
    private static CodeTable2 CreatePrimaryTable() => new CodeTable2(PrimaryTableSource.azzz());
    private static CodeTable2 CreateSecondaryTable() => new CodeTable2(SecondaryTableSource.bxbl());
    private static CodeTable2 CreateBoxKindTable() => new CodeTable2(ThirdTableSource.aecj());
    private static CodeTable2 CreatePageKindTable() => new CodeTable2(FourthTableSource.bxtd());
    private static CodeTable2 CreateStyleKindTable() => new CodeTable2(FifthTableSource.udo());
    private static CodeTable2 CreateCategoryTable() => new CodeTable2(SixthTableSource.arxq());
    private static CodeTable2 CreateTertiaryTable() => new CodeTable2(SeventhTableSource.byay());
    private static CodeTable2 CreateWidthModeTable() => new CodeTable2(EighthTableSource.nbs());
    private static CodeTable2 CreateFillModeTable() => new CodeTable2(NinthTableSource.beqm());
    private static CodeTable2 CreateFormKindTable() => new CodeTable2(TenthTableSource.abco());
    private static CodeTable2 CreateIntValueTable() => new CodeTable2(EleventhTableSource.bmyl());
    private static CodeTable2 CreateCountValueTable() => new CodeTable2(TwelfthTableSource.bvsk());
    #endregion
    #endregion
    #region Fields
    /// <summary>
    /// The Lazy&lt;T&gt;(Func&lt;T&gt;) constructor uses the thread-safe ExecutionAndPublication
    /// mode, so threads that race on a first call still build only one table.
    /// </summary>
    private static readonly System.Lazy<CodeTable2> primaryTable = new System.Lazy<CodeTable2>(() => CreatePrimaryTable());
    private static readonly System.Lazy<CodeTable2> secondaryTable = new System.Lazy<CodeTable2>(() => CreateSecondaryTable());
    private static readonly System.Lazy<CodeTable2> boxKindTable = new System.Lazy<CodeTable2>(() => CreateBoxKindTable());
    private static readonly System.Lazy<CodeTable2> pageKindTable = new System.Lazy<CodeTable2>(() => CreatePageKindTable());
    private static readonly System.Lazy<CodeTable2> styleKindTable = new System.Lazy<CodeTable2>(() => CreateStyleKindTable());
    private static readonly System.Lazy<CodeTable2> categoryTable = new System.Lazy<CodeTable2>(() => CreateCategoryTable());
    private static readonly System.Lazy<CodeTable2> tertiaryTable = new System.Lazy<CodeTable2>(() => CreateTertiaryTable());
    private static readonly System.Lazy<CodeTable2> widthModeTable = new System.Lazy<CodeTable2>(() => CreateWidthModeTable());
    private static readonly System.Lazy<CodeTable2> fillModeTable = new System.Lazy<CodeTable2>(() => CreateFillModeTable());
    private static readonly System.Lazy<CodeTable2> formKindTable = new System.Lazy<CodeTable2>(() => CreateFormKindTable());
    private static readonly System.Lazy<CodeTable2> intValueTable = new System.Lazy<CodeTable2>(() => CreateIntValueTable());
    private static readonly System.Lazy<CodeTable2> countValueTable = new System.Lazy<CodeTable2>(() => CreateCountValueTable());
    #endregion
}
/// <summary>
/// Subclasses decide whether a single char belongs to their set and how a string is parsed into a
/// ValueFormatter2. The static fields hold one shared instance of each of five subclasses.
/// </summary>
internal abstract class CharSetMatcher
{
    #region Fields
    /// <summary>
    /// These instances are created once during type initialization and shared by all users, so any
    /// state a subclass keeps in fields is shared as well.
    /// </summary>
    public static readonly CharSetMatcher Default = new PlainTextRules();
    public static readonly CharSetMatcher Alternate = new CharMatcherB();
    public static readonly CharSetMatcher Custom = new WordCharacterRule();
    public static readonly CharSetMatcher Secondary = new PlainTextScanner();
    public static readonly CharSetMatcher Tertiary = new CharMatcherE();
    #endregion
    #region Methods
    #region Public
    public abstract bool MatchesChar(char val);
    public abstract ValueFormatter2 ParseName(string text);
    #endregion
    #endregion
}
internal static class PowerMath
{
    /// <summary>
    /// Forwards to MathF.Pow, so its edge cases apply unchanged. For example, Power(0, -1) is
    /// positive infinity.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static float Power(float value, float exponent) => System.MathF.Pow(value, exponent);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static float Root(float value, float degree) => System.MathF.Pow(value, 1.0f / degree);
}
/// <summary>
/// Adds no state of its own. Each constructor only forwards the message, the inner exception or
/// both to ChainException.
/// </summary>
[System.Serializable]
internal class StreamDecodeException : ChainException
{
    #region Constructors
    public StreamDecodeException(string message) : base(message)
    {
    }
    public StreamDecodeException(string message, System.Exception innerException) : base(message, innerException)
    {
    }
    public StreamDecodeException(System.Exception innerException) : base(innerException)
    {
    }
    #endregion
}
internal readonly ref partial struct ByteRunCounter
{
    #region Fields
    /// <summary>
    /// Holds bytes only when built from a span. The count constructor leaves it as a default, empty
    /// span.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.ReadOnlySpan<byte> data;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int length;
    /// <summary>
    /// Set to 0 when zeroFill is true and to 255 (byte.MaxValue) otherwise. It is the byte a
    /// uniform run is taken to consist of.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte fillByte;
    #endregion
    #region Constructors
    /// <summary>
    /// The length is taken from the span, so data and length always agree for this constructor.
    /// </summary>
    public ByteRunCounter(bool zeroFill, System.ReadOnlySpan<byte> bytes)
    {
        data = bytes;
        length = bytes.Length;
        fillByte = (byte)(zeroFill ? 0 : byte.MaxValue);
    }
    /// <summary>
    /// Describes a run of count fill bytes with no real data behind it. The count is stored as
    /// given, with no check.
    /// </summary>
    public ByteRunCounter(bool zeroFill, int count)
    {
        data = default(System.ReadOnlySpan<byte>);
        length = count;
        fillByte = (byte)(zeroFill ? 0 : byte.MaxValue);
    }
    #endregion
    #region Methods
    #region Public
    /// <summary>
    /// IsUniform picks the path. Real data is counted through CountBytesInData, and a uniform run
    /// is answered from length and fillByte alone.
    /// </summary>
    public int CountBytes(int position, byte value)
    {
        if (!IsUniform())
            return CountBytesInData(position, value);

        return CountUniformBytes(position, value);
    }
    /// <summary>
    /// For a uniform run, the position is ignored and the whole length is returned.
    /// </summary>
    public int CountLength(int position)
    {
        if (!IsUniform())
            return CountLengthInData(position);

        return GetUniformLength();
    }
    #endregion
    #region Private
    /// <summary>
    /// Returns 0 only when position is negative and value differs from fillByte. Every other case
    /// returns the full length. For example, with zeroFill and count 10: (-1, 5) gives 0, (-1, 0)
    /// gives 10, and (3, 5) gives 10.
    /// </summary>
    private int CountUniformBytes(int position, byte value)
    {
        if (position < 0 && value != fillByte)
            return 0;

        return length;
    }
    private int GetUniformLength() => length;
    #endregion
    #endregion
}
/// <summary>
/// Implements IGeometryStore for ClipShape values. Reads and writes go through the shading object
/// returned by GraphicsStateCache.GetShading.
/// </summary>
internal sealed class ItemAccessor : IGeometryStore
{
    #region Constructors
    public ItemAccessor()
    {
    }
    #endregion
    #region Methods
    #region Public
    [System.Runtime.CompilerServices.SpecialName]
    public ValueDescriptor GetRoot() => ClipShape.atlp;
    /// <summary>
    /// Gets the result from value.atnu(), applies it to owner through EntryApplier.aahb with true,
    /// and then also hands it to utt when owner is a ValueTarget. When owner is not a ValueTarget,
    /// the second step is skipped silently.
    /// </summary>
    public void Draw(IColorProperty owner, ClipShape value)
    {
        Value2 baseResult = value.atnu();
        EntryApplier.aahb(owner, baseResult, true);
        (owner as ValueTarget)?.utt(baseResult);
    }
    /// <summary>
    /// GetNode and SetNode both call GetShading on every access, so they always act on whatever
    /// shading object obj returns at that moment.
    /// </summary>
    public Value2 GetNode(GraphicsStateCache obj) => obj.GetShading().abng();
    public void SetNode(GraphicsStateCache obj, Value2 value) => obj.GetShading().abnh(value);
    public bool AreEqual(Value2 x, Value2 y) => x.Equals(y);
    /// <summary>
    /// Returns the hash code of baseValue. Values that AreEqual treats as equal give the same
    /// number as long as Value2 keeps the Equals/GetHashCode contract.
    /// </summary>
    public int GetDepth(Value2 baseValue) => baseValue.GetHashCode();
    #endregion
    #endregion
}
internal sealed partial class CcittFaxParameters : StreamFilter
{
    #region Fields
    /// <summary>
    /// Each descriptor names one optional entry of the filter's decoded-data dictionary, together
    /// with its expected object type. The names come from StringTable.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor kEntry = new ValueDescriptor(StringTable.GetLabel(-535600446), ObjectType.Number, 38, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor endOfLineEntry = new ValueDescriptor(StringTable.GetLabel(-535438408), ObjectType.Boolean, 39, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor encodedByteAlignEntry = new ValueDescriptor(StringTable.GetLabel(-535438424), ObjectType.Boolean, 39, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor columnsEntry = new ValueDescriptor(StringTable.GetLabel(-535608130), ObjectType.Number, 39, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor rowsEntry = new ValueDescriptor(StringTable.GetLabel(-535608189), ObjectType.Number, 39, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor endOfBlockEntry = new ValueDescriptor(StringTable.GetLabel(-535438369), ObjectType.Boolean, 39, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor blackIs1Entry = new ValueDescriptor(StringTable.GetLabel(-535438400), ObjectType.Boolean, 39, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor damagedRowsBeforeErrorEntry = new ValueDescriptor(StringTable.GetLabel(-535438337), ObjectType.Number, 39, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    #endregion
    #region Constructors
    /// <summary>
    /// Forwards the settings and index to StreamFilter, which supplies GetDecodedData for the
    /// setters below.
    /// </summary>
    internal CcittFaxParameters(FilterSettings2 settings, int index) : base(settings, index)
    {
    }
    #endregion
    #region Properties
    public override FilterKind FilterType => FilterKind.CCITTFaxDecode;
    #endregion
    #region Methods
    #region Public
    /// <summary>
    /// A K of 0 is passed to araz as null, so only nonzero K values are written as numbers.
    /// </summary>
    public void SetK(int value) => GetDecodedData().araz(kEntry, value == 0 ? null : CachedNumber.ValueOf(value));
    public void SetEndOfLine(bool value) => GetDecodedData().araz(endOfLineEntry, BooleanObject.byth(value));
    public void SetEncodedByteAlign(bool value) => GetDecodedData().araz(encodedByteAlignEntry, BooleanObject.byth(value));
    /// <summary>
    /// Rejects 0 and negative values. The value 1728 is passed as null and any other positive width
    /// as a number. For example, SetColumns(2480) stores 2480 and SetColumns(1728) passes null.
    /// </summary>
    public void SetColumns(int value)
    {
        if (value <= 0)
            throw new System.ArgumentOutOfRangeException(StringTable.GetLabel(-535438564), value, FormatHelper.FormatOperand(1));

        GetDecodedData().araz(columnsEntry, value == 1728 ? null : CachedNumber.ValueOf(value));
    }
    /// <summary>
    /// Rejects negative values. A value of 0 is passed as null, and Apply then falls back to the
    /// row count taken from the expression.
    /// </summary>
    public void SetRows(int value)
    {
        if (value < 0)
            throw new System.ArgumentOutOfRangeException(StringTable.GetLabel(-535438569), value, StringTable.GetLabel(-535383723));

        GetDecodedData().araz(rowsEntry, value == 0 ? null : CachedNumber.ValueOf(value));
    }
    /// <summary>
    /// The mapping is inverted compared with the other boolean setters: true passes null, and false
    /// writes BooleanObject.bytc().
    /// </summary>
    public void SetEndOfBlock(bool value) => GetDecodedData().araz(endOfBlockEntry, value ? null : BooleanObject.bytc());
    public void SetBlackIs1(bool value) => GetDecodedData().araz(blackIs1Entry, BooleanObject.byth(value));
    /// <summary>
    /// A nonzero value is allowed only after EndOfLine is true and K is not negative, so callers
    /// must set those two first or get InvalidOperationException. A value of 0 skips this check and
    /// is passed as null.
    /// </summary>
    public void SetDamagedRowsBeforeError(int value)
    {
        if (value < 0)
            throw new System.ArgumentOutOfRangeException(StringTable.GetLabel(-535438590), value, StringTable.GetLabel(-535383723));
        if (value != 0)
            if (!GetEndOfLine() || GetK() < 0)
                throw new System.InvalidOperationException(StringTable.GetLabel(-535438531));
        GetDecodedData().araz(damagedRowsBeforeErrorEntry, value == 0 ? null : CachedNumber.ValueOf(value));
    }
    /// <summary>
    /// Builds the decoder from the stored entries. When no positive row count is stored, it reads
    /// the count from the expression's ddad() dictionary under ColorKeyName.wkl, and that value
    /// must be a CachedNumber for the cast to succeed.
    /// </summary>
    internal override System.IO.Stream Apply(FileAccessMode mode, System.IO.Stream stream, ExpressionBase expression)
    {
        int rows = GetRows();
        if (rows <= 0)
            rows = ((CachedNumber)expression.ddad().aray(ColorKeyName.wkl)).GetInt();
        switch (mode)
        {
            // DamagedRowsBeforeError reaches the decoder only when EndOfLine is true. Otherwise 0
            // is passed, whatever is stored. The returned LazyDecodeStream wraps the source
            // stream.
            case FileAccessMode.Read: return new StreamFilter.LazyDecodeStream(stream,
                new CcittFaxParameters.CcittDecodeStreamState(GetK(), GetEncodedByteAlign(), GetColumns(), rows, GetBlackIs1(), GetEndOfLine() ? GetDamagedRowsBeforeError() : 0));
            case FileAccessMode.Write: throw NotSupportedFor(mode);
        }

        return null;
    }
    /// <summary>
    /// Only Read is reported as supported, which matches Apply throwing for Write.
    /// </summary>
    internal override bool SupportsDirection(FileAccessMode mode) => mode == FileAccessMode.Read;
    #endregion
    #endregion
    #region Classes
    /// <summary>
    /// Holds a fixed snapshot of the filter parameters taken when Apply runs. Changing the filter
    /// afterwards does not affect a decoder that already exists.
    /// </summary>
    private sealed class CcittDecodeStreamState : StreamFilter.IStreamDecoder
    {
        #region Fields
        private readonly int k;
        private readonly int columns;
        private readonly int rows;
        private readonly int damagedRowsBeforeError;
        private readonly bool encodedByteAlign;
        private readonly bool blackIs1;
        #endregion
        #region Constructors
        /// <summary>
        /// The tuple assignment pairs by position, so the field order on the left must match the
        /// parameter order on the right.
        /// </summary>
        public CcittDecodeStreamState(int kValue, bool byteAlign, int columnCount, int rowCount, bool blackIsOne, int damagedRows) => (k, encodedByteAlign, columns, rows, blackIs1, damagedRowsBeforeError) = (kValue, byteAlign, columnCount, rowCount, blackIsOne, damagedRows);
        #endregion
    }
    #endregion
}
/// <summary>
/// Keeps the WriterContext for subclasses, which implement Write for a document, a path and a
/// target stream.
/// </summary>
internal abstract class BoundingBoxWriter : FontWriterBase
{
    #region Fields
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    protected readonly WriterContext Context;
    #endregion
    #region Constructors
    protected BoundingBoxWriter(WriterContext context) => Context = context;
    #endregion
    #region Methods
    #region Public
    public abstract void Write(DocumentContext document, string path, System.IO.Stream stream);
    #endregion
    #region Protected static
    /// <summary>
    /// Returns FloatRect.aowi when clip.bzjx() is true. Otherwise it uses bzjp and bzjr as the
    /// origin and subtracts the summed clip values from the image size. For example, with a size of
    /// 600x800 and bzjp, bzjr, bzjt, bzjv = 10, 20, 30, 40, it returns (10, 20, 560, 740).
    /// </summary>
    protected static FloatRect GetBounds(DocumentContext document, int index, object options)
    {
        ClipPath clip = document.__n8602e15c71bf38d5c2e15c4f(index, options);

        if (clip.bzjx())
            return FloatRect.aowi;

        ImageSize size = document.__nc81d44e050e9e4126dad38e8(index);

        return new FloatRect((float)clip.bzjp(), (float)clip.bzjr(), (float)(size.anzn() - (clip.bzjp() + clip.bzjt())), (float)(size.anzp() - (clip.bzjr() + clip.bzjv())));
    }
    #endregion
    #endregion
}
/// <summary>
/// An immutable four-string key whose equality, hash code and getters all depend on the same four
/// fields.
/// </summary>
internal readonly struct LookupKey : System.IEquatable<LookupKey>
{
    #region Fields
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string primary;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string secondary;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string tertiary;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string quaternary;
    #endregion
    #region Constructors
    /// <summary>
    /// Guard.rqa checks the primary value before Trim is called on it. Only the primary value is
    /// trimmed, so " A " and "A" give equal primaries while the other three parts must match
    /// exactly as given.
    /// </summary>
    public LookupKey(string primaryValue, string secondaryValue, string tertiaryValue, string quaternaryValue)
    {
        Guard.rqa(primaryValue, StringTable.GetLabel(-535587785));
        (primary, secondary, tertiary, quaternary) = (primaryValue.Trim(), secondaryValue, tertiaryValue, quaternaryValue);
    }
    #endregion
    #region Methods
    #region Public
    public string GetPrimary() => primary;
    public string GetSecondary() => secondary;
    public string GetTertiary() => tertiary;
    public string GetQuaternary() => quaternary;
    #endregion
    #region Operator overloads
    public static bool operator ==(LookupKey left, LookupKey right) => left.Equals(right);
    public static bool operator !=(LookupKey left, LookupKey right) => !(left == right);
    #endregion
    #region Object overrides
    public override bool Equals(object obj) => obj is LookupKey other && Equals(other);
    /// <summary>
    /// Combines all four parts, in line with Equals, so keys that are equal always hash the same.
    /// </summary>
    public override int GetHashCode() => HashBuilder.Combine(GetPrimary(), GetSecondary(), GetTertiary(), GetQuaternary());
    /// <summary>
    /// Only the primary and secondary parts appear in the text, so two different keys can print the
    /// same way.
    /// </summary>
    public override string ToString() => $"{StringTable.GetLabel(-535587803)}{GetPrimary()}{StringTable.GetLabel(-535587761)}{GetSecondary()}{StringTable.GetLabel(-535606097)}";
    #endregion
    #region IEquatable interface implementations
    /// <summary>
    /// string.Equals(string) compares ordinally and is case-sensitive, so "a" and "A" make
    /// different keys.
    /// </summary>
    public bool Equals(LookupKey other) => GetPrimary().Equals(other.GetPrimary()) && GetSecondary().Equals(other.GetSecondary()) && GetTertiary().Equals(other.GetTertiary()) && GetQuaternary().Equals(other.GetQuaternary());
    #endregion
    #endregion
}
/// <summary>
/// A mutable holder. items starts out null, and config starts out as a fresh TextSettings2 set by
/// the constructor.
/// </summary>
internal sealed class FilterSettings
{
    #region Fields
    private Brush3[] items;
    private TextSettings2 config;
    #endregion
    #region Constructors
    public FilterSettings() => SetConfig(new TextSettings2());
    #endregion
    #region Methods
    #region Public
    public Brush3[] GetItems() => items;
    public void SetItems(Brush3[] value) => items = value;
    public TextSettings2 GetConfig() => config;
    public void SetConfig(TextSettings2 value) => config = value;
    #endregion
    #endregion
}
/// <summary>
/// Static-only helper, since the private constructor prevents instances. Every routine puts the
/// least significant byte at the lowest offset or writes it to the stream first.
/// </summary>
internal sealed class LittleEndianHelper : BinaryHelperBase
{
    #region Constructors
    private LittleEndianHelper()
    {
    }
    #endregion
    #region Methods
    #region Public static
    /// <summary>
    /// Combines two bytes, low byte first, and the short cast keeps the sign. For example, {0x34,
    /// 0x12} gives 0x1234, and {0xFF, 0xFF} gives -1.
    /// </summary>
    public static short ReadInt16(byte[] buffer, int offset)
    {
        int low = buffer[offset] & 0xff;
        return (short)((buffer[offset + 1] & 0xff) << 8 | low);
    }
    /// <summary>
    /// The same two bytes without the short cast, so the result ranges from 0 to 65535. For
    /// example, {0xFF, 0xFF} gives 65535.
    /// </summary>
    public static int ReadUInt16AsInt(byte[] buffer, int offset)
    {
        int low = buffer[offset] & 0xff;
        return (buffer[offset + 1] & 0xff) << 8 | low;
    }
    public static short ReadInt16(byte[] buffer) => ReadInt16(buffer, 0);
    public static int ReadUInt16AsInt(byte[] buffer) => ReadUInt16AsInt(buffer, 0);
    /// <summary>
    /// Assembles four bytes in order, with the highest at offset+3. For example, {01, 02, 03, 04}
    /// gives 0x04030201.
    /// </summary>
    public static int ReadInt32(byte[] buffer, int offset)
    {
        int position = offset;
        int b0 = buffer[position++] & 0xff;
        int b1 = buffer[position++] & 0xff;
        int b2 = buffer[position++] & 0xff;
        return (buffer[position++] & 0xff) << 24 | b2 << 16 | b1 << 8 | b0;
    }
    public static int ReadInt32(byte[] buffer) => ReadInt32(buffer, 0);
    /// <summary>
    /// Masks the signed result back into an unsigned range. For example, FF FF FF FF is read as -1
    /// and then becomes 4294967295.
    /// </summary>
    public static long ReadUInt32(byte[] buffer, int offset) => ReadInt32(buffer, offset) & 0xffffffffL;
    public static long ReadUInt32(byte[] buffer) => ReadUInt32(buffer, 0);
    /// <summary>
    /// Walks from offset+7 down to offset, shifting left eight bits before OR-ing in each byte, so
    /// the byte at offset ends up lowest.
    /// </summary>
    public static long ReadInt64(byte[] buffer, int offset)
    {
        long result = 0;
        for (int index = offset + 8 - 1; index >= offset; index--)
        {
            result <<= 8;
            result |= 0xff & buffer[index];
        }
        return result;
    }
    /// <summary>
    /// Reinterprets the eight little-endian bytes as IEEE 754 bits without any numeric conversion.
    /// </summary>
    public static double ReadDouble(byte[] buffer, int offset) => System.BitConverter.Int64BitsToDouble(ReadInt64(buffer, offset));
    /// <summary>
    /// Writes value's low byte, then the next byte. For example, 0x1234 becomes {0x34, 0x12}.
    /// </summary>
    public static void WriteInt16(byte[] buffer, int offset, short value)
    {
        int position = offset;
        buffer[position++] = (byte)value;
        buffer[position++] = (byte)(value >> 8);
    }
    /// <summary>
    /// Keeps only the low eight bits of value. For example, 0x1FF is stored as 0xFF.
    /// </summary>
    public static void WriteByteAt(byte[] buffer, int offset, int value)
    {
        buffer[offset] = (byte)value;
    }
    public static void WriteUInt16(byte[] buffer, int offset, int value)
    {
        int position = offset;
        buffer[position++] = (byte)value;
        buffer[position++] = (byte)(value >> 8);
    }
    public static void WriteInt16(byte[] buffer, short value) => WriteInt16(buffer, 0, value);
    public static void WriteInt16(System.IO.Stream stream, short value)
    {
        stream.WriteByte((byte)value);
        stream.WriteByte((byte)(value >> 8));
    }
    /// <summary>
    /// Needs four writable bytes from offset. For example, 0x04030201 is stored as {01, 02, 03,
    /// 04}.
    /// </summary>
    public static void WriteInt32(byte[] buffer, int offset, int value)
    {
        int position = offset;
        buffer[position++] = (byte)value;
        buffer[position++] = (byte)(value >> 8);
        buffer[position++] = (byte)(value >> 16);
        buffer[position++] = (byte)(value >> 24);
    }
    public static void WriteInt32(byte[] buffer, int value) => WriteInt32(buffer, 0, value);
    public static void WriteInt32(int value, System.IO.Stream stream)
    {
        stream.WriteByte((byte)value);
        stream.WriteByte((byte)(value >> 8));
        stream.WriteByte((byte)(value >> 16));
        stream.WriteByte((byte)(value >> 24));
    }
    /// <summary>
    /// Stores eight bytes from offset, shifting value right eight bits after each one.
    /// </summary>
    public static void WriteInt64(byte[] buffer, int offset, long value)
    {
        int end = 8 + offset;
        long remaining = value;
        for (int i = offset; i < end; i++)
        {
            buffer[i] = (byte)remaining;
            remaining >>= 8;
        }
    }
    /// <summary>
    /// Every NaN is written as the same fixed 64-bit pattern instead of its own bits. Other values,
    /// including the infinities, are written from DoubleToInt64Bits.
    /// </summary>
    public static void WriteDouble(byte[] buffer, int offset, double value)
    {
        long l = 0L;
        if (double.IsNaN(value))
        {
            l = -276939487313920L;
        }
        else
        {
            l = System.BitConverter.DoubleToInt64Bits(value);
        }
        WriteInt64(buffer, offset, l);
    }
    public static short ReadInt16FromStream(System.IO.Stream stream) => (short)ReadUInt16FromStream(stream);
    /// <summary>
    /// Reads both bytes before checking either one, and throws if the stream ended, since ReadByte
    /// returns -1 there. For example, bytes 0x34, 0x12 give 4660.
    /// </summary>
    public static int ReadUInt16FromStream(System.IO.Stream stream)
    {
        int ch1 = stream.ReadByte();
        int ch2 = stream.ReadByte();
        if (ch1 == -1 || ch2 == -1)
            throw new EndOfStreamException();
        return (ch2 << 8) + ch1;
    }
    public static int ReadInt32FromStream(System.IO.Stream stream)
    {
        int ch1 = stream.ReadByte();
        int ch2 = stream.ReadByte();
        int ch3 = stream.ReadByte();
        int ch4 = stream.ReadByte();
        if (ch1 == -1 || ch2 == -1 || ch3 == -1 || ch4 == -1)
            throw new EndOfStreamException();
        // Shifting a byte of 128 or more into the top position sets the sign bit. For example,
        // bytes 00 00 00 80 give int.MinValue.
        return (ch4 << 24) + (ch3 << 16) + (ch2 << 8) + ch1;
    }
    public static long ReadInt64FromStream(System.IO.Stream stream)
    {
        int ch1 = stream.ReadByte();
        int ch2 = stream.ReadByte();
        int ch3 = stream.ReadByte();
        int ch4 = stream.ReadByte();
        int ch5 = stream.ReadByte();
        int ch6 = stream.ReadByte();
        int ch7 = stream.ReadByte();
        int ch8 = stream.ReadByte();
        if (ch1 == -1 || ch2 == -1 || ch3 == -1 || ch4 == -1 || ch5 == -1 || ch6 == -1 || ch7 == -1 || ch8 == -1)
            throw new EndOfStreamException();
        // The top four bytes are widened to long before shifting. The lower three stay int, and
        // that is safe because 255 << 16 still fits.
        return ((long)ch8 << 56) +
                ((long)ch7 << 48) +
                ((long)ch6 << 40) +
                ((long)ch5 << 32) +
                ((long)ch4 << 24) +
                (ch3 << 16) +
                (ch2 << 8) + ch1;
    }
    /// <summary>
    /// Both branches give the byte's unsigned value. For example, 0x05 returns 5, and 0x85 returns
    /// 5 + 128 = 133.
    /// </summary>
    public static int DecodeByteLength(byte value)
    {
        if ((value & 0x80) == 0)
            return value;

        return (value & 0x7f) + 128;
    }
    public static int ReadUnsignedByte(byte[] buffer, int offset) => buffer[offset] & 0xff;
    /// <summary>
    /// Copies count bytes into a new array. A range past the end of buffer makes Array.Copy throw.
    /// </summary>
    public static byte[] ReadBytes(byte[] buffer, int offset, int count)
    {
        byte[] result = new byte[count];
        System.Array.Copy(buffer, offset, result, 0, count);
        return result;
    }
    public static double ReadDouble(byte[] buffer) => ReadDouble(buffer, 0);
    public static long ReadInt64(byte[] buffer) => ReadInt64(buffer, 0);
    public static ulong ReadUInt64(byte[] buffer) => ReadUInt64(buffer, 0);
    public static ulong ReadUInt64(byte[] buffer, int offset) => System.BitConverter.ToUInt64(buffer, offset);
    private static long ReadLittleEndian(byte[] buffer, int offset, int count)
    {
        long result = 0;
        for (int index = offset + count - 1; index >= offset; index--)
        {
            result <<= 8;
            result |= 0xff & buffer[index];
        }
        return result;
    }
    public static short ReadByteAsShort(byte[] buffer) => (short)(buffer[0] & 0xff);
    public static short ReadByteAsShort(byte[] buffer, int offset) => (short)(buffer[offset] & 0xff);
    public static void WriteDouble(byte[] buffer, double value) => WriteDouble(buffer, 0, value);
    /// <summary>
    /// Writes the eight bytes of DoubleToInt64Bits(value) to the stream, low byte first.
    /// </summary>
    public static void WriteDouble(double value, System.IO.Stream stream) => WriteInt64(System.BitConverter.DoubleToInt64Bits(value), stream);
    public static void WriteUInt32(byte[] buffer, uint value) => WriteUInt32(buffer, 0, value);
    public static void WriteUInt32(long value, System.IO.Stream stream)
    {
        stream.WriteByte((byte)value);
        stream.WriteByte((byte)(value >> 8));
        stream.WriteByte((byte)(value >> 16));
        stream.WriteByte((byte)(value >> 24));
    }
    /// <summary>
    /// Widens the uint to long without changing its value and then writes its four low bytes. For
    /// example, 0xFFFFFFFF becomes FF FF FF FF.
    /// </summary>
    public static void WriteUInt32(byte[] buffer, int offset, uint value) => WriteLittleEndian(buffer, offset, System.Convert.ToInt64(value), 4);
    public static void WriteInt64(byte[] buffer, long value) => WriteInt64(buffer, 0, value);
    public static void WriteInt64(long value, System.IO.Stream stream)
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
    public static void WriteUInt64(byte[] buffer, ulong value) => WriteUInt64(buffer, 0, value);
    /// <summary>
    /// Writes the eight bytes of value, low byte first, starting at offset.
    /// </summary>
    public static void WriteUInt64(byte[] buffer, int offset, ulong value) => WriteLittleEndian(buffer, offset, value, 8);
    private static void WriteLittleEndian(byte[] buffer, int offset, long value, int count)
    {
        int end = count + offset;
        long l = value;
        for (int i = offset; i < end; i++)
        {
            buffer[i] = (byte)l;
            l >>= 8;
        }
    }
    private static void WriteLittleEndian(byte[] buffer, int offset, ulong value, int count)
    {
        int end = count + offset;
        ulong l = value;
        for (int i = offset; i < end; i++)
        {
            buffer[i] = (byte)l;
            l >>= 8;
        }
    }
    /// <summary>
    /// Writes the array length as two bytes, followed by each element as two bytes, so the buffer
    /// needs 2 + 2·n bytes from offset. For example, {1, -1} gives 02 00 01 00 FF FF.
    /// </summary>
    public static void WriteInt16Array(byte[] buffer, int offset, short[] values)
    {
        WriteLittleEndian(buffer, offset, (long)values.Length, 2);
        for (int i = 0; i < values.Length; i++)
        {
            WriteLittleEndian(buffer, offset + 2 + i * 2, values[i], 2);
        }
    }
    /// <summary>
    /// Writes the low two bytes of value at offset 0, so values above 65535 lose their upper bits.
    /// </summary>
    public static void WriteUInt16(byte[] buffer, int value) => WriteLittleEndian(buffer, 0, value, 2);
    public static void WriteUInt16(int value, System.IO.Stream stream)
    {
        stream.WriteByte((byte)value);
        stream.WriteByte((byte)(value >> 8));
    }
    /// <summary>
    /// A count of 0 returns an empty array without reading. Stream.Read may return fewer bytes than
    /// requested, which is why the loop below keeps going.
    /// </summary>
    public static byte[] ReadExactBytes(System.IO.Stream stream, int count)
    {
        byte[] buffer = new byte[count];
        int read = 0;
        // Keeps reading until count bytes have arrived; the stream ending first throws.
        while (read < count)
        {
            int chunk = stream.Read(buffer, read, count - read);
            if (chunk == 0)
                throw new EndOfStreamException();
            read += chunk;
        }
        return buffer;
    }
    /// <summary>
    /// Reads exactly eight bytes first, so a short stream throws EndOfStreamException before
    /// BitConverter sees the data.
    /// </summary>
    public static ulong ReadUInt64FromStream(System.IO.Stream stream) => System.BitConverter.ToUInt64(ReadExactBytes(stream, 8), 0);
    #endregion
    #endregion
}
