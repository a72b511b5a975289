/*
 * Internal helpers and small data types: a label table keyed by protection level, pass-through
 * stream wrappers, property-name constants, attributes, a hash accumulator, a rounding comparer,
 * an array pool and enum-flag and integer-parsing helpers. The central piece is a copy-on-write
 * list base whose list stays shared and read-only until the first edit, then becomes a private
 * mutable copy. The file also holds a SOAP request holder and a compound-file part whose name is
 * validated and whose byte fields are read and written at fixed lengths. The types hold no state
 * in common; each works alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using GemBox.Email.Mime;
using GemBox.Email.Msg.Properties;
using GemBox.Soap;

internal static class ProtectionTable
{
    /// <summary>
    /// Holds exactly three entries, one for each level listed, and each pairs a short and a long
    /// label read from StringPool when the type is first initialized. Reading any other level
    /// through the indexer throws KeyNotFoundException, so callers that may see other values should
    /// use TryGetValue.
    /// </summary>
    public static readonly IDictionary<ProtectionLevel, ProtectionInfo> LabelsByStatus = new Dictionary<ProtectionLevel, ProtectionInfo>()
    {
        { ProtectionLevel.Approved, new ProtectionInfo(StringPool.GetString(-1530266938),
            StringPool.GetString(-1530266867)) },
        { ProtectionLevel.Created, new ProtectionInfo(StringPool.GetString(-1530266862),
            StringPool.GetString(-1530266791)) },
        { ProtectionLevel.CreatedAndApproved, new ProtectionInfo(StringPool.GetString(-1530266755),
            StringPool.GetString(-1530266710)) }
    };

    /// <summary>
    /// Immutable pair of labels, set once in the constructor and exposed through the two getter
    /// methods.
    /// </summary>
    internal sealed class ProtectionInfo
    {
        private readonly string m_shortLabel;

        private readonly string m_longLabel;

        public ProtectionInfo(string shortLabel, string longLabel)
        {
            m_shortLabel = shortLabel;
            m_longLabel = longLabel;
        }

        public string ShortLabel()
        {
            return m_shortLabel;
        }

        public string LongLabel()
        {
            return m_longLabel;
        }
    }
}
/// <summary>
/// Adds no behaviour of its own; both arguments go straight to the FilterStream base constructor.
/// </summary>
internal sealed class EncodedStream : FilterStream
{
    public EncodedStream(Stream stream, bool itemEscapeEncodings)
    : base(stream, itemEscapeEncodings)
    {
    }
}

/// <summary>
/// Each name is the prefix "NAMEID/_" followed by the tag string of its property tag, built once
/// when the class is first used.
/// </summary>
internal static class MessagePropertyNames
{
    public static readonly string MessageFlagsName = "NAMEID/_" + PropertyTagExtensions.ToTagString(PropertyTag.MessageFlags);

    public static readonly string MessageSizeName = "NAMEID/_" + PropertyTagExtensions.ToTagString(PropertyTag.MessageSize);

    public static readonly string TransportMessageHeadersName = "NAMEID/_" + PropertyTagExtensions.ToTagString(PropertyTag.TransportMessageHeaders);
}

/// <summary>
/// Inherited = false stops the attribute from being seen on derived members. AllowMultiple keeps
/// its default of false, so a target carries at most one.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate, Inherited = false)]
[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal sealed class NamedValueAttribute : Attribute
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string m_value;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string m_note;

    public NamedValueAttribute(string value)
    {
        m_value = value;
    }

    public string Value()
    {
        return m_value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public string Note
    {
        get => m_note;
        set => m_note = value;
    }
}

/// <summary>
/// Implements IEnumerable&lt;int&gt; only so that collection-initializer syntax, such as new
/// IntAccumulator { a, b }, compiles into calls to Add. Because it is a struct, a copy carries its
/// own hash state, and Add on a copy leaves the original unchanged.
/// </summary>
internal struct IntAccumulator : IEnumerable<int>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private HashCode hash;

    public void Add(int value)
    {
        hash.Add(value);
    }

    /// <summary>
    /// A null value is mixed in as 0, so adding null and then 5 yields the same hash as adding 0
    /// and then 5.
    /// </summary>
    public void Add(int? value)
    {
        hash.Add(value.GetValueOrDefault());
    }

    /// <summary>
    /// The result comes from HashCode, which is seeded randomly per process, so it must not be
    /// persisted or compared across runs.
    /// </summary>
    public static implicit operator int(IntAccumulator value)
    {
        return value.hash.ToHashCode();
    }

    /// <summary>
    /// Enumeration is refused; the interface is there only to allow initializer syntax.
    /// </summary>
    IEnumerator<int> IEnumerable<int>.GetEnumerator()
    {
        throw new NotSupportedException(StringPool.GetString(-1530324980));
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        throw new NotSupportedException(StringPool.GetString(-1530324980));
    }
}

/// <summary>
/// Treats two doubles as equal when Math.Round to m_digits gives the same value. With digits = 2,
/// 1.001 and 1.004 both become 1.00 and match, while 1.006 becomes 1.01 and does not. Values just
/// either side of a rounding boundary can differ by very little and still be unequal.
/// </summary>
internal sealed class RoundingComparer : IEqualityComparer<double>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int m_digits;

    public RoundingComparer(int digits)
    {
        m_digits = digits;
    }

    internal double Round(double value)
    {
        return Math.Round(value, m_digits);
    }

    public bool Equals(double x, double y)
    {
        return Round(x) == Round(y);
    }

    /// <summary>
    /// Hashes the rounded value, so any two values that Equals accepts always get the same hash
    /// code.
    /// </summary>
    public int GetHashCode(double value)
    {
        return Round(value).GetHashCode();
    }
}

/// <summary>
/// With a wrapped pool, Rent delegates and may return an array longer than requested. With none, as
/// in Shared, it allocates a new array of exactly minimumLength on each call.
/// </summary>
internal sealed class ForwardingArrayPool<T> : System.Buffers.ArrayPool<T>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly System.Buffers.ArrayPool<T> m_pool;

    public ForwardingArrayPool(System.Buffers.ArrayPool<T> pool = null)
    {
        this.m_pool = pool;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly System.Buffers.ArrayPool<T> Shared = new ForwardingArrayPool<T>(null);

    public override T[] Rent(int minimumLength)
    {
        return m_pool != null ? m_pool.Rent(minimumLength) : new T[minimumLength];
    }

    public override void Return(T[] array, bool clearArray = false)
    {
    }
}

internal static class PropertySetIds
{
    public static readonly Guid SignerFormatId = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

    public static readonly Guid SignerTypeId = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

    public static readonly Guid TimestampFormatId = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

    public static readonly Guid ContentFormatId = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

    public static readonly Guid KeyFormatId = new Guid("189A3842-3041-11d1-85E1-00C04FC295EE");
}

internal static class EnumHelper2
{
    /// <summary>
    /// True only when every bit of Flag is set in collection. For example, 0b0110 with Flag 0b0010
    /// gives true and with 0b0011 gives false. A Flag of 0 always gives true.
    /// </summary>
    public static Boolean HasFlag(Int32 collection, Int32 Flag)
    {
        return (collection & Flag) == Flag;
    }

    /// <summary>
    /// Sets or clears the flag bits and leaves all other bits as they are. For example, current
    /// 0b0101, flag 0b0100, value false gives 0b0001.
    /// </summary>
    public static Int32 SetFlag(Int32 current, Int32 flag, Boolean value)
    {
        return value ? current | flag : current & ~flag;
    }

    public static TEnum[] GetValues<TEnum>()
        where TEnum : struct, Enum
    {
        // Enum.GetValues returns the constants sorted by the unsigned binary value of each, not in
        // declaration order.
        return (TEnum[])Enum.GetValues(typeof(TEnum));
    }

    public static String GetEnumName<TEnum>(this TEnum enumValue)
        where TEnum : struct, Enum
    {
        // Enum.GetName returns null when no single named constant has this value, for example a
        // combination of flags.
        return Enum.GetName(typeof(TEnum), enumValue);
    }

    public static String GetDescription<TEnum>(this TEnum enumValue)
        where TEnum : struct, Enum
    {
        return EnumDescriptions<TEnum>.Instance.Descriptions[enumValue];
    }

    private sealed class EnumDescriptions<TEnum>
    where TEnum : struct, Enum
    {
        public static readonly EnumDescriptions<TEnum> Instance = new EnumDescriptions<TEnum>();

        public readonly IDictionary<TEnum, String> Descriptions;
    }
}

/// <summary>
/// Every overload turns its input into a string and calls Int32.TryParse. Byte input is decoded as
/// UTF-8, and invalid sequences become replacement characters, which then fail to parse. Overloads
/// without a style use NumberStyles.Integer, which allows surrounding whitespace and a leading
/// sign, so " -42 " parses as -42. On failure, including overflow such as "2147483648", they return
/// false and result is 0.
/// </summary>
[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class IntParser
{
    public static Boolean TryParseInt(String source, IFormatProvider provider, out Int32 result)
    {
        return Int32.TryParse(source,
            NumberStyles.Integer,
            provider,
            out result);
    }

    public static Boolean TryParseInt(ReadOnlySpan<Byte> source, IFormatProvider provider, out Int32 result)
    {
        return Int32.TryParse(Encoding.UTF8.GetString(source.ToArray()),
            NumberStyles.Integer,
            provider,
            out result);
    }

    /// <summary>
    /// No provider and no style are given, so the current culture and NumberStyles.Integer apply.
    /// </summary>
    public static Boolean TryParseInt(ReadOnlySpan<Char> source, out Int32 result)
    {
        return Int32.TryParse(source.ToString(), out result);
    }

    public static Boolean TryParseInt(ReadOnlySpan<Char> source, IFormatProvider provider, out Int32 result)
    {
        return Int32.TryParse(source.ToString(), NumberStyles.Integer, provider, out result);
    }

    public static Boolean TryParseInt(ReadOnlySpan<Byte> source, NumberStyles style,
        IFormatProvider provider, out Int32 result)
    {
        return Int32.TryParse(Encoding.UTF8.GetString(source.ToArray()), style, provider, out result);
    }

    public static Boolean TryParseInt(ReadOnlySpan<Byte> source, out Int32 result)
    {
        // A null provider makes TryParse use the current culture.
        return Int32.TryParse(Encoding.UTF8.GetString(source.ToArray()), NumberStyles.Integer, null, out result);
    }

    public static Boolean TryParseInt(ReadOnlySpan<Char> source, NumberStyles style,
        IFormatProvider provider, out Int32 result)
    {
        return Int32.TryParse(source.ToString(), style, provider, out result);
    }
}
/// <summary>
/// Copy-on-write list. m_list starts as a shared read-only empty collection and is copied into a
/// mutable List only when first edited. OnSetValue freezes it into a read-only snapshot, so the
/// next edit copies again and does not change what was frozen. Equality and hashing are left to
/// derived classes, which get the underlying lists through EqualsCore and HashInto.
/// </summary>
internal abstract class SequenceComparerBase<T> : TrackedObject, IList<T>
    where T : IEquatable<T>
{
    protected abstract Boolean EqualsCore(IList<T> first, IList<T> second);

    protected abstract void HashInto(ref HashCode hashCodeBuilder, IList<T> list);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IList<T> m_list = empty;

    protected SequenceComparerBase()
    {
        m_list = empty;
    }

    protected SequenceComparerBase(IEnumerable<T> collection)
    {
        m_list = new List<T>(collection);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ReadOnlyCollection<T> empty = new ReadOnlyCollection<T>(Array.Empty<T>());

    /// <summary>
    /// Every edit except Clear goes through here. A read-only list, whether the shared empty one or
    /// a frozen snapshot, is first replaced by a mutable List copy of its items.
    /// </summary>
    private IList<T> GetEditableList()
    {
        if (m_list.IsReadOnly)
            m_list = new List<T>(m_list);

        return m_list;
    }

    public Int32 Count => m_list.Count;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Boolean IsReadOnly => IsModified();

    public T this[Int32 index]
    {
        get => m_list[index];
        set => UpdateItemAt(index, value);
    }

    /// <summary>
    /// Matches any SequenceComparerBase&lt;T&gt;, whatever its derived type; EqualsCore decides on
    /// the contents.
    /// </summary>
    public override sealed Boolean Equals(Object comparer)
    {
        var listData = comparer as SequenceComparerBase<T>;
        return listData != null && EqualsList(listData);
    }

    protected Boolean EqualsList(SequenceComparerBase<T> comparer)
    {
        // Reference identity short-circuits. A null argument gives false.
        return ReferenceEquals(this, comparer)
               || comparer != null && EqualsCore(m_list, comparer.m_list);
    }

    /// <summary>
    /// The hash comes only from HashInto, so derived classes must hash exactly the items that
    /// EqualsCore compares.
    /// </summary>
    public override sealed Int32 GetHashCode()
    {
        HashCode hashCodeBuilder = default;

        HashInto(ref hashCodeBuilder, m_list);

        return hashCodeBuilder.ToHashCode();
    }

    /// <summary>
    /// Takes a snapshot as an array-backed ReadOnlyCollection. A list that is already read-only,
    /// such as the shared empty one, is left as it is.
    /// </summary>
    protected override void OnSetValue(Object data)
    {
        if (!m_list.IsReadOnly)
            m_list = new ReadOnlyCollection<T>(m_list.ToArray());
    }

    /// <summary>
    /// Pads with default(T) until index is in range, then sets it. For example, with Count 2,
    /// SetAt(4, x) appends defaults at 2, 3 and 4, then overwrites index 4, leaving Count at 5. A
    /// negative index skips the loop and the indexer throws.
    /// </summary>
    public void SetAt(Int32 index, T value)
    {
        while (index >= Count)
            Add(default);

        this[index] = value;
    }

    /// <summary>
    /// Always makes a fresh List, so the clone never shares storage with its source, even if the
    /// source was frozen.
    /// </summary>
    protected override void OnCloned()
    {
        m_list = new List<T>(m_list);
    }

    private void InsertCore(Int32 index, T item)
    {
        GetEditableList().Insert(index, item);
    }

    private void RemoveAtCore(Int32 index)
    {
        GetEditableList().RemoveAt(index);
    }

    private void UpdateItemAt(Int32 index, T item)
    {
        GetEditableList()[index] = item;
    }

    /// <summary>
    /// Swaps in the shared empty collection and does not clear the existing list, so a frozen
    /// snapshot that is still referenced elsewhere is not emptied.
    /// </summary>
    private void ClearCore()
    {
        m_list = empty;
    }

    public Int32 IndexOf(T item) => m_list.IndexOf(item);

    public void Insert(Int32 index, T item)
    {
        InsertCore(index, item);
    }

    public void RemoveAt(Int32 index)
    {
        RemoveAtCore(index);
    }

    /// <summary>
    /// Appending at Count goes through the same copy-on-write path as Insert.
    /// </summary>
    public void Add(T item) => InsertCore(Count, item);

    public void Clear()
    {
        ClearCore();
    }

    public Boolean Contains(T item) => m_list.Contains(item);

    public void CopyTo(T[] array, Int32 arrayIndex) => m_list.CopyTo(array, arrayIndex);

    /// <summary>
    /// Removes only the first matching item, found by IndexOf with the list's default equality,
    /// which uses T's IEquatable&lt;T&gt;.Equals.
    /// </summary>
    public Boolean Remove(T item)
    {
        Int32 index = IndexOf(item);
        if (index >= 0)
        {
            RemoveAtCore(index);
            return true;
        }

        return false;
    }

    public IEnumerator<T> GetEnumerator() => m_list.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

/// <summary>
/// Forwards every overridden member unchanged to the wrapped stream, which must not be null.
/// Dispose is not overridden and Stream's own Dispose(bool) does nothing, so disposing the wrapper
/// leaves the inner stream open. Members not overridden here use Stream's defaults, which call the
/// overrides above.
/// </summary>
internal sealed class DelegatingStream : Stream
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Stream m_innerStream;

    public DelegatingStream(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");

        m_innerStream = stream;
    }

    public Stream GetInnerStream()
    {
        return m_innerStream;
    }

    public override Boolean CanSeek => GetInnerStream().CanSeek;

    public override Boolean CanRead => GetInnerStream().CanRead;    

    public override Boolean CanWrite => GetInnerStream().CanWrite;

    public override Int64 Length => GetInnerStream().Length;

    public override Boolean CanTimeout => GetInnerStream().CanTimeout;

    public override Int64 Position
    {
        get => GetInnerStream().Position;
        set => GetInnerStream().Position = value;
    }

    public override Int32 ReadTimeout
    {
        get => GetInnerStream().ReadTimeout;
        set => GetInnerStream().ReadTimeout = value;
    }

    public override Int32 WriteTimeout
    {
        get => GetInnerStream().WriteTimeout;
        set => GetInnerStream().WriteTimeout = value;
    }

    public override Int32 ReadByte() => GetInnerStream().ReadByte();

    public override Int32 Read(Byte[] buffer, Int32 offset, Int32 count) => GetInnerStream().Read(buffer, offset, count);

    public override IAsyncResult BeginRead(Byte[] buffer, Int32 offset, Int32 count, AsyncCallback callback, Object state) => GetInnerStream().BeginRead(buffer, offset, count, callback, state);

    public override Int32 EndRead(IAsyncResult asyncResult) => GetInnerStream().EndRead(asyncResult);

    public override void WriteByte(Byte value) => GetInnerStream().WriteByte(value);

    public override void Write(Byte[] buffer, Int32 offset, Int32 count) => GetInnerStream().Write(buffer, offset, count);

    public override IAsyncResult BeginWrite(Byte[] buffer, Int32 offset, Int32 count, AsyncCallback callback, Object state) => GetInnerStream().BeginWrite(buffer, offset, count, callback, state);

    public override void EndWrite(IAsyncResult asyncResult) => GetInnerStream().EndWrite(asyncResult);

    public override Int64 Seek(Int64 offset, SeekOrigin origin) => GetInnerStream().Seek(offset, origin);

    public override void SetLength(Int64 value) => GetInnerStream().SetLength(value);

    public override void Flush() => GetInnerStream().Flush();
}
/// <summary>
/// Mutable holder for a SOAP body and header, both null until set. GetNamespaces returns the live
/// URI-to-prefix dictionary itself, so callers add prefixes directly to the map the request keeps.
/// </summary>
internal sealed class EwsRequest
{
    private SoapBody m_body;

    private SoapHeader m_header;

    private readonly IDictionary<string, string> m_namespaceUriToPrefixMap = new System.Collections.Generic.Dictionary<string, string>();

    public EwsRequest()
    {
    }

    public SoapBody GetBody()
    {
        return m_body;
    }

    public void SetBody(SoapBody value)
    {
        m_body = value;
    }

    public SoapHeader GetHeader()
    {
        return m_header;
    }

    public void SetHeader(SoapHeader value)
    {
        m_header = value;
    }

    public IDictionary<string, string> GetNamespaces()
    {
        return m_namespaceUriToPrefixMap;
    }
}

/// <summary>
/// AllowMultiple = true lets one target carry several instances. Category and label are fixed by
/// the constructor, and the other values are set through named arguments.
/// </summary>
[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
internal sealed class MetadataAttribute : Attribute
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string m_category;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string m_label;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string m_comment;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string m_summary;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string m_remarks;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string m_version;

    public MetadataAttribute(string category, string label)
    {
        m_category = category;
        m_label = label;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public string Category => m_category;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public string Label => m_label;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public string Comment
    {
        get => m_comment;
        set => m_comment = value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public string Summary
    {
        get => m_summary;
        set => m_summary = value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public string Remarks
    {
        get => m_remarks;
        set => m_remarks = value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public string Version
    {
        get => m_version;
        set => m_version = value;
    }
}
/// <summary>
/// The constructor stores the name without checks; only SetName validates it. Each byte field's
/// getter and setter pass the same fixed length to CompoundFile (16, 4, 8, 8 and 4 bytes), so a
/// field and its accessors always agree on size.
/// </summary>
internal class ContentPartBase
{
    internal ContentPartBase(string name)
    {
        m_name = name;
    }

    public string GetName() => m_name;

    private string m_name;

    public void SetName(string name)
    {
        // A null or empty name is rejected with CompoundFileException.
        if (name == null || name.Length == 0)
            throw new CompoundFileException(StringPool.GetString(-1530273193));

        // The length counts UTF-16 chars: a 31-char name is accepted and a 32-char name throws.
        if (name.Length > 31)
            throw new CompoundFileException(StringPool.GetString(-1530273142));

        m_name = name;
    }

    internal byte[] GetClassId() => CompoundFile.EnsureBytes(m_primaryKey, 16);

    internal void SetClassId(byte[] value) => CompoundFile.AssignBytes(value, 16, ref m_primaryKey);

    private byte[] m_primaryKey;

    internal byte[] GetStateBits() => CompoundFile.EnsureBytes(m_checksum, 4);

    internal void SetStateBits(byte[] value) => CompoundFile.AssignBytes(value, 4, ref m_checksum);

    private byte[] m_checksum;

    internal byte[] GetCreationTime() => CompoundFile.EnsureBytes(m_salt, 8);

    internal void SetCreationTime(byte[] value) => CompoundFile.AssignBytes(value, 8, ref m_salt);

    private byte[] m_salt;

    internal byte[] GetModifiedTime() => CompoundFile.EnsureBytes(m_nonce, 8);

    internal void SetModifiedTime(byte[] value) => CompoundFile.AssignBytes(value, 8, ref m_nonce);

    private byte[] m_nonce;

    internal byte[] GetSizeHigh() => CompoundFile.EnsureBytes(m_tag, 4);

    internal void SetSizeHigh(byte[] value) => CompoundFile.AssignBytes(value, 4, ref m_tag);

    private byte[] m_tag;
}
