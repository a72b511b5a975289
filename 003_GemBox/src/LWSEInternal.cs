/*
 * Mixes several small pieces of spreadsheet internals. Binary record classes serialize their
 * fields to a writer; where a reader constructor is shown, it reads fields in the same order the
 * writer emits them. Formula functions evaluate their arguments and turn parse or math failures
 * into error values instead of exceptions. PasswordVerifier derives a short key from a password
 * and header salt, checks it against an encrypted verifier and hash, then keeps it to re-key a
 * decryptor for each block. Other helpers cap a stream at a byte limit, hold rented arrays until
 * disposal, pick or index culture-keyed strings, expose pivot item values as typed views, and
 * parse integers in bases 2, 8, 10 and 16 with overflow checks.
 */
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using External.NPOI.POIFS.FileSystem;

/// <summary>
/// Record 371: the base class handles the row-indexed part, and a single string follows it on both
/// read and write.
/// </summary>
internal sealed class StringRecord : RowIndexedElement
{
    string name;
    public StringRecord(BinaryRecordReader reader) : base(reader)
    {
        // The name is read after the base constructor has consumed its own fields, matching the
        // write order in ProcessRecord.
        SetName(reader.bmzo());
    }

    public override int GetRecordId() => 371;

    public string GetName() { return this.name; }

    public void SetName(string value)
    {
        this.name = value;
    }

    protected override void ProcessRecord(BinaryBitWriter w)
    {
        // Base fields must be written first so the string lands where the reading constructor
        // expects it.
        base.ProcessRecord(w);
        w.WriteString(GetName());
    }
}

/// <summary>
/// Wraps one pivot item so callers can read its value as text, date, number, string, boolean or
/// error code; each accessor returns null when the stored value is of another kind.
/// </summary>
internal sealed class FilterItemContext : IOptionalValues
{
    private readonly GemBox.Spreadsheet.PivotTables.PivotItem _item;
    private readonly PivotTableLayout _layout;

    public FilterItemContext(GemBox.Spreadsheet.PivotTables.PivotItem item, PivotTableLayout layout)
    {
        this._item = item;
        this._layout = layout;
    }

    public string FormattedText() => this._layout.FormatItemValue(this._item)?.ToString();

    public DateTime? AsDateTime()
    {
        // Numeric values are decoded as serial dates using the layout's 1904 flag, so the same
        // number gives different dates in the two date systems.
        return this._item.ctcu().boao() switch
        {
            NumericValue data => GemBox.Spreadsheet.Utilities.GetDecodedDateTime(data.GetValue4(), this._layout.Uses1904DateSystem()),
            DateTimeValue data => data.GetValue2(),
            _ => null
        };
    }

    public double? AsNumber()
    {
        // The reverse of AsDateTime: a stored date is encoded back to its serial number under the
        // layout's date system, and plain numbers pass through.
        return this._item.ctcu().boao() switch
        {
            DateTimeValue data => GemBox.Spreadsheet.Utilities.GetEncodedDateTime(data.GetValue2(), this._layout.Uses1904DateSystem()),
            NumericValue data => data.GetValue4(),
            _ => null
        };
    }

    public string AsString() => (this._item.ctcu().boao() as CharacterToken)?.GetValue3();

    public bool? AsBoolean() => (this._item.ctcu().boao() as BooleanNode)?.adsj();

    /// <summary>
    /// Only text values can carry an error; the text counts as an error only when GetErrorType maps
    /// it to a positive code, otherwise the result is null.
    /// </summary>
    public int? AsErrorCode() =>
        (this._item.ctcu().boao() is CharacterToken data && GemBox.Spreadsheet.Utilities.GetErrorType(data.GetValue3()) is int v && v > 0) ? new int?(v) : default;
}

/// <summary>
/// Record 629 with no payload: the reading constructor consumes nothing and ProcessRecord writes
/// nothing.
/// </summary>
internal sealed class EmptyRecord10 : RecordBase4
{
    public EmptyRecord10(BinaryRecordReader reader) {}

    public EmptyRecord10() {}

    public override int GetRecordId() => 629;

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
    }
}

/// <summary>
/// Base for typed cell values; the type tag is fixed at construction and cannot change afterwards.
/// </summary>
internal class CellValue6
{
    private CellValueType3 _type;

    protected CellValue6(CellValueType3 type)
    {
        this.SetValue(type);
    }

    /// <summary>
    /// One shared Blank instance, so every holder of Empty refers to the same object.
    /// </summary>
    public static readonly CellValue6 Empty = new CellValue6(CellValueType3.Blank);

    public CellValueType3 GetValue() => _type;

    private void SetValue(CellValueType3 value)
    {
        this._type = value;
    }

    /// <summary>
    /// Works only when this instance really is a ValueNode&lt;T&gt;; any other runtime type makes
    /// the cast throw InvalidCastException.
    /// </summary>
    public T AsValue<T>() => ((ValueNode<T>)this).GetValue();

    public override string ToString() => GetValue().ToString();
}

/// <summary>
/// Every overload funnels into the last one, which builds the options and calls PivotBuilder.ppj.
/// </summary>
internal static class WorksheetExtensions
{
    public static IStyleContext ApplyOptions(this IStyleContext context, ColorValue3 color, Action<PivotOptions> configure)
    {
        // The color is wrapped in an ItemWrapper before being passed on, so color and brush
        // callers share one path.
        return ApplyOptions(context, new ItemWrapper(color), configure);
    }

    public static IStyleContext ApplyOptions(this IStyleContext context, Chart2 chart, ColorValue3 color, Action<PivotOptions> configure)
    {
        return ApplyOptions(context, chart, new ItemWrapper(color), configure);
    }

    public static IStyleContext ApplyOptions(this IStyleContext context, Brush brush, Action<PivotOptions> configure)
    {
        // With no chart given, a snapshot taken from the context by
        // TransformExtensions3.ToSnapshot stands in for it.
        return ApplyOptions(context, TransformExtensions3.ToSnapshot(context), brush, configure);
    }

    public static IStyleContext ApplyOptions(this IStyleContext context, Chart2 chart, Brush brush, Action<PivotOptions> configure)
    {
        // The options object is disposed when the using block ends, so its bocm() result is taken
        // and handed to ppj while it is still alive.
        using (var options = new PivotOptions())
        {
            configure(options);
            return PivotBuilder.ppj(context, chart, brush, options.bocm(), null);
        }
    }
}

/// <summary>
/// Defers returns to the underlying pool: every array rented through this pool stays out until
/// Dispose returns them all together.
/// </summary>
internal sealed class TrackingArrayPool<T> : ArrayPool<T>, IDisposable
{
    private readonly ArrayPool<T> pool;
    private readonly List<T[]> rentedArrays = new List<T[]>();

    public TrackingArrayPool() : this(ArrayPool<T>.Shared)
    {
    }

    public TrackingArrayPool(ArrayPool<T> pool)
    {
        this.pool = pool;
    }

    /// <summary>
    /// Each array is recorded so Dispose can give it back even if the caller never calls Return.
    /// </summary>
    public override T[] Rent(int minimumLength)
    {
        T[] array = pool.Rent(minimumLength);
        rentedArrays.Add(array);
        return array;
    }

    /// <summary>
    /// Intentionally does nothing; arrays stay usable after this call until the pool itself is
    /// disposed.
    /// </summary>
    public override void Return(T[] array, bool clearArray = false)
    {
    }

    public void Dispose()
    {
        // Arrays go back without clearing, so their old contents remain visible to the next renter
        // from the underlying pool.
        foreach (T[] array in rentedArrays)
            pool.Return(array, false);
        rentedArrays.Clear();
    }
}

/// <summary>
/// Read-only, forward-only view over another stream that stops after a given number of bytes; a
/// limit of -1 means no limit.
/// </summary>
internal sealed class SubStream : Stream
{
    private readonly Stream inner;
    private readonly long limit;
    private long position;
    /// <summary>
    /// Starts true, so closing this view also closes the wrapped stream unless SetCloseInner(false)
    /// is called first.
    /// </summary>
    private bool closeInner = true;

    public SubStream(Stream inner, long limit)
    {
        this.limit = limit;
        this.inner = inner;
    }

    public SubStream(Stream inner) : this(inner, -1L)
    {
    }

    public int ReadBuffer(byte[] buffer)
    {
        return Read(buffer, 0, buffer.Length);
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        // Once the limit is reached every read reports end of stream, even if the wrapped stream
        // still has data.
        if (limit >= 0L && position >= limit)
            return 0;

        // The request is cut to the bytes left before the limit: with limit 10, position 8 and
        // count 5, only 2 bytes are requested.
        long toRead = limit >= 0L ? Math.Min(count, limit - position) : count;
        int read = inner.Read(buffer, offset, (int)toRead);
        if (read == -1)
            return -1;

        // Tracks bytes consumed through this view, not the wrapped stream's own position.
        position += read;
        return read;
    }

    public override void Flush()
    {
        inner.Flush();
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotSupportedException();
    }

    public override void SetLength(long value)
    {
        inner.SetLength(value);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        throw new NotSupportedException();
    }

    public override bool CanRead => true;

    public override bool CanSeek => false;

    public override bool CanWrite => false;

    /// <summary>
    /// Reports the wrapped stream's full length, not the limit.
    /// </summary>
    public override long Length => inner.Length;

    public override long Position
    {
        get { return position; }
        // Setting the position also moves the wrapped stream, even though Seek is not supported.
        set
        {
            position = value;
            inner.Position = value;
        }
    }

    public override string ToString()
    {
        return inner.ToString();
    }

    public override void Close()
    {
        if (closeInner)
            inner.Close();
    }

    public bool GetCloseInner() => closeInner;

    public void SetCloseInner(bool value)
    {
        closeInner = value;
    }
}

/// <summary>
/// Picks one string from culture-keyed entries, or copies them into dictionaries sorted by an
/// ordinal key.
/// </summary>
internal static class CultureStringExtensions
{
    /// <summary>
    /// Returns the English entry, or a default pair with a null key when none exists or entries is
    /// null.
    /// </summary>
    public static KeyValuePair<CultureInfo, string> GetEnglishEntry(this IEnumerable<KeyValuePair<CultureInfo, string>> entries)
    {
        var result = default(KeyValuePair<CultureInfo, string>);
        if (entries != null)
        {
            // When the catalog flag is set, matching is done by reference against the catalog
            // culture instead of by LCID.
            if (CultureCatalog.dbyr)
            {
                foreach (var entry in entries)
                {
                    if (ReferenceEquals(entry.Key, CultureCatalog.dbyu))
                    {
                        result = entry;
                        break;
                    }
                }
            }
            else
            {
                foreach (var entry in entries)
                {
                    // LCID & 1023 keeps the primary-language bits; 9 is English, so every English
                    // variant qualifies.
                    if (entry.Key != null && (entry.Key.LCID & 1023) == 9)
                    {
                        // en-US (1033) wins at once; otherwise the English variant with the lowest
                        // LCID is kept, so en-GB (2057) beats en-AU (3081).
                        if (entry.Key.LCID == 1033)
                        {
                            result = entry;
                            break;
                        }
                        if (result.Key == null || result.Key.LCID > entry.Key.LCID)
                            result = entry;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Tracks both the first en-US entry and the entry with the highest LCID, then returns one of
    /// them and falls back to the other when the first is missing.
    /// </summary>
    public static KeyValuePair<CultureInfo, string> GetPreferredEntry(this IEnumerable<KeyValuePair<CultureInfo, string>> entries, bool clearOnMissingCulture, bool preferEnglish)
    {
        var english = default(KeyValuePair<CultureInfo, string>);
        var highest = default(KeyValuePair<CultureInfo, string>);
        if (entries != null)
        {
            // In this branch the highest-LCID candidate is never set, so the result is the catalog
            // match or a default pair.
            if (CultureCatalog.dbyr)
            {
                foreach (var entry in entries)
                {
                    if (ReferenceEquals(entry.Key, CultureCatalog.dbyu))
                    {
                        english = entry;
                        break;
                    }
                }
            }
            else
            {
                foreach (var entry in entries)
                {
                    CultureInfo culture = entry.Key;
                    if (culture != null)
                    {
                        if (culture.LCID == 1033 && english.Key == null)
                            english = entry;
                        if (highest.Key == null || highest.Key.LCID < culture.LCID)
                            highest = entry;
                    }
                    else if (clearOnMissingCulture)
                    {
                        english = default(KeyValuePair<CultureInfo, string>);
                        highest = default(KeyValuePair<CultureInfo, string>);
                        break;
                    }
                }
            }
        }

        // With preferEnglish the en-US entry wins when present; without it the highest-LCID entry
        // wins, and each falls back to the other.
        if (preferEnglish)
            return english.Key == null ? highest : english;
        return highest.Key == null ? english : highest;
    }

    /// <summary>
    /// Builds a dictionary sorted by culture name; a null entries argument yields the shared empty
    /// dictionary instead.
    /// </summary>
    public static IDictionary<CultureInfo, string> ToCultureDictionary(this IEnumerable<KeyValuePair<CultureInfo, string>> entries)
    {
        if (entries != null)
        {
            var result = new SortedDictionary<CultureInfo, string>(CultureInfoComparer.Instance);
            foreach (var entry in entries)
            {
                // A null culture is filed under the installed UI culture, or the invariant culture
                // if that is null.
                var key = entry.Key ?? CultureInfo.InstalledUICulture ?? CultureInfo.InvariantCulture;
                // On duplicate keys the first entry wins and later values are dropped.
                if (!result.ContainsKey(key))
                    result.Add(key, entry.Value);
            }

            return result;
        }
        return EmptyDictionary<CultureInfo, string>.beab;
    }

    /// <summary>
    /// Like ToCultureDictionary but keyed by Account built from each culture's name, sorted by
    /// Account tag.
    /// </summary>
    public static IDictionary<Account, string> ToNamedDictionary(this IEnumerable<KeyValuePair<CultureInfo, string>> entries)
    {
        if (entries != null)
        {
            var result = new SortedDictionary<Account, string>(CultureKeyComparer.Instance);
            Account defaultKey = null;
            foreach (var entry in entries)
            {
                Account key;
                if (entry.Key == null)
                {
                    // The Account for null cultures is built once, on first need, and reused for
                    // every later null key.
                    if (defaultKey == null)
                        defaultKey = Account.FromInstalledUICulture();
                    key = defaultKey;
                }
                else
                {
                    key = Account.FromTag(entry.Key.Name);
                }

                if (!result.ContainsKey(key))
                    result.Add(key, entry.Value);
            }

            return result;
        }
        return EmptyDictionary<Account, string>.beab;
    }

    private sealed class CultureKeyComparer : IComparer<Account>
    {
        private CultureKeyComparer()
        {
        }

        public static readonly CultureKeyComparer Instance = new CultureKeyComparer();

        public int Compare(Account x, Account y)
        {
            // Ordinal comparison of tags; StringComparer.Ordinal orders a null tag before any
            // non-null tag.
            return StringComparer.Ordinal.Compare(x?.GetTag(), y?.GetTag());
        }
    }

    private sealed class CultureInfoComparer : IComparer<CultureInfo>
    {
        private CultureInfoComparer()
        {
        }

        public static readonly CultureInfoComparer Instance = new CultureInfoComparer();

        public int Compare(CultureInfo x, CultureInfo y)
        {
            // Cultures are ordered by their name text, which makes the sort order independent of
            // the current culture.
            return StringComparer.Ordinal.Compare(x?.ToString(), y?.ToString());
        }
    }
}

internal sealed partial class PasswordVerifier : DocumentEncryptor
{
    /// <summary>
    /// Stays -1 until OpenStream reads the size header; GetDataSize throws while it is -1.
    /// </summary>
    private long dataSize = -1L;
    private int keySize = 512;

    public PasswordVerifier() { }

    /// <summary>
    /// A wrong password returns false, while any failure during decryption or comparison is
    /// rethrown wrapped in EncryptionException.
    /// </summary>
    public override bool VerifyPassword(string password)
    {
        BinaryRecordBase header = GetDocument().GetDocumentSummary();
        IBinaryPayload key = DeriveKey(password, header);

        try
        {
            // Verification always uses block 0 and cipher mode 2, the same mode ProcessBlock uses
            // later.
            CipherBlock cipher = CreateDecryptor(null, 0, GetDocument(), key, 2);
            byte[] encryptedVerifier = header.__n64b0966b31ac7b20d40c0ced();
            var verifier = new byte[encryptedVerifier.Length];
            // The encrypted verifier is transformed first and the encrypted hash is finished
            // afterwards by the same cipher object.
            cipher.Transform(encryptedVerifier, 0, encryptedVerifier.Length, verifier);

            // The decrypted verifier is handed to SetSalt before the hash comparison, so it is
            // stored even when the password turns out to be wrong.
            SetSalt(verifier);

            byte[] encryptedHash = header.__n61499b01276711fef818ddc8();
            byte[] decryptedHash = cipher.Finish(encryptedHash);

            // The password is right only when hashing the decrypted verifier with the header's
            // hash algorithm reproduces the decrypted hash byte for byte.
            if (ArrayComparer2.cdhr((object)CryptoFactory.afkm(header.agyc()).ComputeHash(verifier), (object)decryptedHash))
            {
                // The derived key is stored only on success, and ProcessBlock later reads it
                // through GetSecretKey.
                SetSecretKey(key);
                return true;
            }
        }
        catch (Exception e)
        {
            throw new EncryptionException(e);
        }
        return false;
    }

    /// <summary>
    /// Builds or re-keys a decryptor for the given block from the key stored by a successful
    /// VerifyPassword.
    /// </summary>
    public override CipherBlock ProcessBlock(CipherBlock cipher, int block) =>
        CreateDecryptor(cipher, block, GetDocument(), GetSecretKey(), 2);

    /// <summary>
    /// Each block gets its own key: the block number is combined with the base key through
    /// CryptoFactory.afkr, with 16 passed as the last argument.
    /// </summary>
    protected static CipherBlock CreateDecryptor(CipherBlock cipher, int block, ObjectRecord2 info, IBinaryPayload key, int cipherMode)
    {
        var hashAlgorithm = info.GetDocumentSummary().agyc();
        var blockKey = new byte[4];
        // The block number is written little-endian into four bytes, so block 3 becomes {3, 0, 0,
        // 0}.
        LittleEndianHelper.WriteUInt32(blockKey, 0, (uint)block);

        IBinaryPayload secretKey = new KeyMaterial2(CryptoFactory.afkr(key.__n6021a04f2bcc57a13428d0c1(), hashAlgorithm, blockKey, 16), key.__n6732fc8741fff318deda6df7());

        // A null cipher is created from the summary's function; an existing one is re-keyed in
        // place and returned.
        if (cipher == null)
        {
            ShadingDescriptor descriptor = info.GetSummaryInfo();
            cipher = CryptoFactory.afkq(secretKey, descriptor.GetFunction(), default(BoxFlags?), null, cipherMode);
        }
        else
            cipher.SetParameter(cipherMode, secretKey);
        return cipher;
    }

    /// <summary>
    /// Derives a five-byte key in two hashing rounds: the password hash, then a hash over sixteen
    /// repeats of its first five bytes followed by the salt.
    /// </summary>
    protected static IBinaryPayload DeriveKey(string password, BinaryRecordBase header)
    {
        // Passwords longer than 255 characters are truncated, so any two passwords that share
        // their first 255 characters derive the same key.
        if (password.Length > 255) password = password.Substring(0, 255);
        HashAlgorithm hashAlgorithm = CryptoFactory.afkm(header.agyc());
        var hashVal = hashAlgorithm.ComputeHash(ByteConverter.mwl(password));

        var saltData = header.__ne79971bcebf5f90a7e8c54d0();
        var hashBuf = new List<byte>();

        // With a 16-byte salt the buffer grows to 16 * (5 + 16) = 336 bytes before the second
        // hash.
        for (int i = 0; i < 16; i++)
        {
            hashBuf.AddRange(hashVal.Skip(0).Take(5));
            hashBuf.AddRange(saltData);
        }

        // Only the first five bytes of the second hash become the key material.
        hashVal = new byte[5];
        Array.Copy(hashAlgorithm.ComputeHash(hashBuf.ToArray()), 0, hashVal, 0, 5);

        return new KeyMaterial2(hashVal, header.agxy().daus);
    }

    public override Stream OpenStream(DirectoryNode root)
    {
        // The named entry starts with a long holding the data size; it is read before wrapping so
        // the stream begins at the payload.
        DocumentStream stream = root.cndx(AlternateEntryName);
        dataSize = stream.ReadLong();
        return new EncryptedStream(this, stream, dataSize);
    }

    public override Stream DecryptStream(Stream encryptedStream, int recordLen, int initialOffset)
    {
        return new EncryptedStream(this, encryptedStream, recordLen, initialOffset);
    }

    public override long GetDataSize()
    {
        if (dataSize == -1L)
            throw new InvalidOperationException(StringTable.GetLabel(-535711422));
        return dataSize;
    }

    public override void SetKeySize(int size)
    {
        this.keySize = size;
    }
}

/// <summary>
/// Ordered list of ChartContext items tied to one pivot cache; each item created here receives this
/// collection as its owner.
/// </summary>
internal sealed class WorkbookContext4 : IEnumerable<ChartContext>, IEnumerable
{
    readonly GemBox.Spreadsheet.PivotTables.PivotCache pivotCache;
    readonly List<ChartContext> items = new List<ChartContext>();

    internal WorkbookContext4(GemBox.Spreadsheet.PivotTables.PivotCache pivotCache)
    {
        this.pivotCache = pivotCache;
    }

    internal GemBox.Spreadsheet.PivotTables.PivotCache GetPivotCache() => this.pivotCache;

    /// <summary>
    /// Follows List&lt;T&gt; indexing, so an index outside 0..count-1 throws.
    /// </summary>
    public ChartContext this[int index] => this.items[index];

    public int GetCount() => this.items.Count;

    public ChartContext CreateItem()
    {
        var item = new ChartContext(this);
        this.AddItem(item);
        return item;
    }

    internal void AddItem(ChartContext item) { this.items.Add(item); }

    internal void Clear() { this.items.Clear(); }

    public bool Contains(ChartContext item) { return this.items.Contains(item); }

    public int IndexOf(ChartContext item) { return this.items.IndexOf(item); }

    public IEnumerator<ChartContext> GetEnumerator() => this.items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
}

/// <summary>
/// Record 635: an int version, a cell range, then a 16-byte block that ProcessRecord always writes
/// as zeros.
/// </summary>
internal sealed class FormattedRecord2 : RecordBase4
{
    private int formatVersion;
    private CellRangeBounds payload;

    public FormattedRecord2(BinaryRecordReader reader)
    {
        this.SetFormatVersion(reader.bmzg());
        this.SetPayload(new CellRangeBounds(reader));
        // Consumes the trailing 16 bytes that follow the range so the reader ends at the record's
        // end.
        reader.bmzd(16);
    }

    public FormattedRecord2() {}

    public override int GetRecordId() => 635;

    public int GetFormatVersion() => this.formatVersion;

    public void SetFormatVersion(int value) => this.formatVersion = value;

    public CellRangeBounds GetPayload() => this.payload;

    public void SetPayload(CellRangeBounds value) => this.payload = value;

    protected override void ProcessRecord(BinaryBitWriter param)
    {
        param.Write(this.GetFormatVersion());
        this.GetPayload().__n4e5238262bc8b53d95304054(param);
        param.Write(new byte[16]);
    }
}

/// <summary>
/// Parses the argument's text as a base-16 number of at most 10 characters, returning a number or
/// an error value.
/// </summary>
internal sealed class ParseNumberFunction : FunctionBase2, IImageMixer
{
    public ParseNumberFunction() { }

    public static IImageMixer Instance = new ParseNumberFunction();

    private static readonly int radix = 16;

    private static readonly int maxLength = 10;

    public override Expression Evaluate(int cellRow, int cellCol, Expression arg)
    {
        string parsedValue;
        if (arg is ReferenceValue reference)
        {
            // For a reference only the first item is used; any other cells in it are ignored.
            parsedValue = ValueConverter3.ToText(reference.GetItem(reference.FirstIndex()));
        }
        else
        {
            parsedValue = ValueConverter3.ToText(arg);
        }
        try
        {
            return new NumberValue(NumberConverter.ceyo(parsedValue, radix, maxLength));
        }
        catch (ArgumentException)
        {
            return ErrorValue.umy;
        }
    }

    public Expression Evaluate(Expression[] args, EvalContext ctx)
    {
        // Exactly one argument is required; any other count returns a different error value from a
        // failed parse.
        if (args.Length != 1)
            return ErrorValue.umv;

        return this.Evaluate(ctx.GetRowIndex(), ctx.GetColumnIndex(), args[0]);
    }
}

internal sealed class UpperCaseFunction : TextFunction
{
    public UpperCaseFunction() { }

    public override Expression EvaluateText(string str)
    {
        // ToUpper() without arguments follows the current culture's casing rules.
        return new StringPtg(str.ToUpper());
    }
}

internal sealed class MathHelper2
{
    public MathHelper2() { }

    /// <summary>
    /// Negative input is clamped to 0; when the log is infinite or NaN, the clamped input itself is
    /// returned, so SafeLog(-5, 10) gives 0 and SafeLog(8, 2) gives 3.
    /// </summary>
    internal static double SafeLog(double x, double b)
    {
        if (x < 0.0) x = 0.0;
        double result = System.Math.Log(x, b);
        if (Double.IsInfinity(result) || Double.IsNaN(result))
            return x;
        return result;
    }

    /// <summary>
    /// The arguments are reversed relative to Math.Pow: Power(3, 2) returns 2^3 = 8.
    /// </summary>
    public static double Power(double x, double b)
    {
        return System.Math.Pow(b, x);
    }
}

internal sealed class LogarithmFunction : MultiArgFunction
{
    public LogarithmFunction() { }

    public override Expression Evaluate(int r, int c, Expression arg)
    {
        double dval;
        try
        {
            // The one-argument form divides the natural log by the constant FormulaFunction.beac.
            dval = System.Math.Log(FormulaFunction.EvaluateChecked(arg, r, c)) / FormulaFunction.beac;

            FormulaFunction.EnsureFinite(dval);
        }
        catch (CodedException elem)
        {
            return elem.Error();
        }
        return new NumberValue(dval);
    }

    public override Expression Evaluate(int row, int col, Expression arg1, Expression arg2)
    {
        double dval;
        try
        {
            double darg1 = FormulaFunction.EvaluateChecked(arg1, row, col);
            double darg2 = FormulaFunction.EvaluateChecked(arg2, row, col);

            // The two-argument form computes log of the first argument in the base given by the
            // second.
            double dln1 = System.Math.Log(darg1);
            double dln2 = darg2;

            // When the base is exactly e the natural log is already the answer, so the division is
            // skipped.
            if (dln2 == System.Math.E)
                dval = dln1;
            else
                dval = dln1 / System.Math.Log(dln2);

            // EnsureFinite checks the result; any CodedException raised by it or by argument
            // evaluation is returned as that exception's error value.
            FormulaFunction.EnsureFinite(dval);
        }
        catch (CodedException elem)
        {
            return elem.Error();
        }
        return new NumberValue(dval);
    }
}

/// <summary>
/// Three sub-records serialized back to back within the 36-byte size declared by the attribute.
/// </summary>
[Size(Size = 36)]
internal sealed class FileHeader4 : SerializableRecord
{
    private SingleTripleRecord firstBlock;
    private SingleTripleRecord secondBlock;
    private SingleTripleRecord thirdBlock;

    public FileHeader4()
    {
        SetFirstBlock(new SingleTripleRecord());
        SetSecondBlock(new SingleTripleRecord());
        SetThirdBlock(new SingleTripleRecord());
    }

    public SingleTripleRecord GetFirstBlock() => firstBlock;

    public void SetFirstBlock(SingleTripleRecord value) => firstBlock = value;

    public SingleTripleRecord GetSecondBlock() => secondBlock;

    public void SetSecondBlock(SingleTripleRecord value) => secondBlock = value;

    public SingleTripleRecord GetThirdBlock() => thirdBlock;

    public void SetThirdBlock(SingleTripleRecord value) => thirdBlock = value;

    /// <summary>
    /// The write order (first, second, third) defines the binary layout.
    /// </summary>
    public override void WriteTo(BinaryWriter writer)
    {
        BinaryWriterExtensions.Serialize(writer, GetFirstBlock());
        BinaryWriterExtensions.Serialize(writer, GetSecondBlock());
        BinaryWriterExtensions.Serialize(writer, GetThirdBlock());
    }

    /// <summary>
    /// Each block's debug text is preceded by its own label line.
    /// </summary>
    public override void AppendDebugString(StringBuilder builder)
    {
        base.AppendDebugString(builder);
        builder.AppendLine(StringTable.GetLabel(-535790418));
        GetFirstBlock().AppendDebugString(builder);
        builder.AppendLine(StringTable.GetLabel(-535790383));
        GetSecondBlock().AppendDebugString(builder);
        builder.AppendLine(StringTable.GetLabel(-535790394));
        GetThirdBlock().AppendDebugString(builder);
    }
}

internal static class FeatureFlags3
{
    /// <summary>
    /// Availability depends solely on SkiaSupport.IsSupported().
    /// </summary>
    public static bool IsAvailable() => SkiaSupport.IsSupported();
}

/// <summary>
/// Parses integers from a span with optional whitespace, sign and 0x prefix; the flags control
/// unsigned, byte and short ranges and tight parsing.
/// </summary>
internal static class NumberParser
{
    private const int TreatAsUnsigned = 512;
    private const int TreatAsByte = 1024;
    private const int TreatAsShort = 2048;
    /// <summary>
    /// Tight mode skips no leading whitespace and rejects trailing characters.
    /// </summary>
    private const int IsTight = 4096;

    public static long ParseInt64(ReadOnlySpan<char> text, int radix, int flags)
    {
        int position = 0;
        return ParseInt64(text, radix, flags, ref position);
    }

    /// <summary>
    /// On success, position is advanced past the last digit, so callers can keep parsing after the
    /// number.
    /// </summary>
    public static long ParseInt64(ReadOnlySpan<char> text, int radix, int flags, ref int position)
    {
        int index = position;
        // A radix of -1 means decimal but still lets an 0x prefix switch to hex.
        int numberBase = radix == -1 ? 10 : radix;
        if (numberBase != 2 && numberBase != 8 && numberBase != 10 && numberBase != 16)
            throw new ArgumentException(StringTable.GetLabel(-535147228), StringTable.GetLabel(-535147192));

        int length = text.Length;
        if (index < 0 || index >= length)
            throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535147197));

        if ((flags & IsTight) == 0)
        {
            SkipWhitespace(text, ref index);
            if (index == length)
                throw new FormatException(StringTable.GetLabel(-535147360));
        }

        int sign = 1;
        // A minus sign is allowed only in base 10 and never with the unsigned flag.
        if (text[index] == '-')
        {
            if (numberBase != 10)
                throw new ArgumentException(StringTable.GetLabel(-535147294));
            if ((flags & TreatAsUnsigned) != 0)
                throw new OverflowException(StringTable.GetLabel(-535147486));
            sign = -1;
            index++;
        }
        else if (text[index] == '+')
        {
            index++;
        }

        if ((radix == -1 || radix == 16) && index + 1 < length && text[index] == '0' && (text[index + 1] == 'x' || text[index + 1] == 'X'))
        {
            numberBase = 16;
            index += 2;
        }

        int start = index;
        // Parsing stops at the first character that is not a digit for the base: for "  -42abc"
        // with radix -1 and flags 0, the result is -42 and position becomes 5.
        long result = ParseDigitsInt64(numberBase, text, ref index, (flags & TreatAsUnsigned) != 0);
        if (index == start)
            throw new FormatException(StringTable.GetLabel(-535146610));
        if ((flags & IsTight) != 0 && index < length)
            throw new FormatException(StringTable.GetLabel(-535146532));

        position = index;
        // Base-10 digits can yield 2^63, which reads as long.MinValue; that value is valid only
        // when negated, so "-9223372036854775808" passes and the unsigned case keeps the raw
        // value.
        if (result == long.MinValue && sign == 1 && numberBase == 10 && (flags & TreatAsUnsigned) == 0)
            throw new OverflowException(StringTable.GetLabel(-535146733));

        // The sign applies only in base 10; other bases return the two's-complement bits, so hex
        // "FFFFFFFFFFFFFFFF" gives -1.
        if (numberBase == 10)
            result *= sign;
        return result;
    }

    public static int ParseInt32(ReadOnlySpan<char> text, int radix, int flags)
    {
        int position = 0;
        return ParseInt32(text, radix, flags, ref position);
    }

    public static int ParseInt32(ReadOnlySpan<char> text, int radix, int flags, ref int position)
    {
        int index = position;
        int numberBase = radix == -1 ? 10 : radix;
        if (numberBase != 2 && numberBase != 8 && numberBase != 10 && numberBase != 16)
            throw new ArgumentException(StringTable.GetLabel(-535147228), StringTable.GetLabel(-535146657));

        int length = text.Length;
        if (index < 0 || index >= length)
            throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535147197));

        if ((flags & IsTight) == 0)
        {
            SkipWhitespace(text, ref index);
            if (index == length)
                throw new FormatException(StringTable.GetLabel(-535147360));
        }

        int sign = 1;
        if (text[index] == '-')
        {
            if (numberBase != 10)
                throw new ArgumentException(StringTable.GetLabel(-535147294));
            if ((flags & TreatAsUnsigned) != 0)
                throw new OverflowException(StringTable.GetLabel(-535147486));
            sign = -1;
            index++;
        }
        else if (text[index] == '+')
        {
            index++;
        }

        if ((radix == -1 || radix == 16) && index + 1 < length && text[index] == '0' && (text[index + 1] == 'x' || text[index + 1] == 'X'))
        {
            numberBase = 16;
            index += 2;
        }

        int start = index;
        int result = ParseDigitsInt32(numberBase, text, ref index, (flags & TreatAsUnsigned) != 0);
        if (index == start)
            throw new FormatException(StringTable.GetLabel(-535146610));
        if ((flags & IsTight) != 0 && index < length)
            throw new FormatException(StringTable.GetLabel(-535146532));

        position = index;
        // Byte and short limits are checked on the unsigned magnitude before the sign is applied.
        if ((flags & TreatAsByte) != 0)
        {
            if ((uint)result > 255u)
                throw new OverflowException(StringTable.GetLabel(-535146678));
        }
        else if ((flags & TreatAsShort) != 0)
        {
            if ((uint)result > 65535u)
                throw new OverflowException(StringTable.GetLabel(-535146869));
        }
        else if (result == int.MinValue && sign == 1 && numberBase == 10 && (flags & TreatAsUnsigned) == 0)
        {
            throw new OverflowException(StringTable.GetLabel(-535146793));
        }

        if (numberBase == 10)
            result *= sign;
        return result;
    }

    private static void SkipWhitespace(ReadOnlySpan<char> text, ref int index)
    {
        int i = index;
        while (i < text.Length && char.IsWhiteSpace(text[i]))
            i++;
        index = i;
    }

    /// <summary>
    /// Accumulates digits in a ulong and throws OverflowException before any step could wrap.
    /// </summary>
    private static long ParseDigitsInt64(int radix, ReadOnlySpan<char> text, ref int index, bool isUnsigned)
    {
        ulong result = 0ul;
        if (radix == 10 && !isUnsigned)
        {
            // This is long.MaxValue / 10; an accumulator above it would overflow when multiplied
            // by 10.
            ulong maxBeforeMultiply = 922337203685477580ul;
            while (index < text.Length && TryGetDigit(text[index], radix, out int digit))
            {
                if (result > maxBeforeMultiply || (long)result < 0L)
                    throw new OverflowException(StringTable.GetLabel(-535146733));
                result = result * (ulong)radix + (ulong)digit;
                index++;
            }
            // Accepts exactly 2^63 so the caller can negate it to long.MinValue;
            // "9223372036854775809" passes the loop but fails here.
            if ((long)result < 0L && result != 9223372036854775808ul)
                throw new OverflowException(StringTable.GetLabel(-535146733));
        }
        else
        {
            // Each limit is ulong.MaxValue divided by the radix; for base 2, long.MaxValue is that
            // quotient.
            ulong maxBeforeMultiply;
            if (radix == 16)
                maxBeforeMultiply = 1152921504606846975ul;
            else if (radix == 10)
                maxBeforeMultiply = 1844674407370955161ul;
            else if (radix == 8)
                maxBeforeMultiply = 2305843009213693951ul;
            else
                maxBeforeMultiply = long.MaxValue;

            while (index < text.Length && TryGetDigit(text[index], radix, out int digit))
            {
                if (result > maxBeforeMultiply)
                    throw new OverflowException(StringTable.GetLabel(-535146733));
                long next = (long)result * radix + digit;
                // Catches the wrap caused by adding the digit after a multiply that fit: sixteen F
                // digits fit, and a seventeenth fails the limit check.
                if ((ulong)next < result)
                    throw new OverflowException(StringTable.GetLabel(-535146733));
                result = (ulong)next;
                index++;
            }
        }
        return (long)result;
    }

    /// <summary>
    /// Same scheme as ParseDigitsInt64 with 32-bit limits: 214748364 is int.MaxValue / 10, and the
    /// other limits are uint.MaxValue divided by the radix.
    /// </summary>
    private static int ParseDigitsInt32(int radix, ReadOnlySpan<char> text, ref int index, bool isUnsigned)
    {
        uint result = 0u;
        if (radix == 10 && !isUnsigned)
        {
            uint maxBeforeMultiply = 214748364u;
            while (index < text.Length && TryGetDigit(text[index], radix, out int digit))
            {
                if (result > maxBeforeMultiply || (int)result < 0)
                    throw new OverflowException(StringTable.GetLabel(-535146793));
                result = result * (uint)radix + (uint)digit;
                index++;
            }
            // Accepts exactly 2^31 so that "-2147483648" can become int.MinValue.
            if ((int)result < 0 && result != 2147483648u)
                throw new OverflowException(StringTable.GetLabel(-535146793));
        }
        else
        {
            uint maxBeforeMultiply;
            if (radix == 16)
                maxBeforeMultiply = 268435455u;
            else if (radix == 10)
                maxBeforeMultiply = 429496729u;
            else if (radix == 8)
                maxBeforeMultiply = 536870911u;
            else
                maxBeforeMultiply = int.MaxValue;

            while (index < text.Length && TryGetDigit(text[index], radix, out int digit))
            {
                if (result > maxBeforeMultiply)
                    throw new OverflowException(StringTable.GetLabel(-535146793));
                int next = (int)result * radix + digit;
                if ((uint)next < result)
                    throw new OverflowException(StringTable.GetLabel(-535146793));
                result = (uint)next;
                index++;
            }
        }
        return (int)result;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool TryGetDigit(char c, int radix, out int digit)
    {
        // Maps '0'-'9' to 0-9 and 'A'-'Z' or 'a'-'z' to 10-35, then accepts only digits below the
        // radix: 'f' is valid in base 16, while '9' is not valid in base 8.
        if ((uint)(c - '0') <= 9u)
            digit = c - '0';
        else if ((uint)(c - 'A') <= 25u)
            digit = c - 'A' + 10;
        else if ((uint)(c - 'a') <= 25u)
            digit = c - 'a' + 10;
        else
        {
            digit = -1;
            return false;
        }
        return digit < radix;
    }
}
