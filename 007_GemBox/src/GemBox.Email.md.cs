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
    /// Only these three levels have labels; the dictionary indexer throws KeyNotFoundException for
    /// any other value.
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

internal static class MessagePropertyNames
{
    public static readonly string MessageFlagsName = "NAMEID/_" + PropertyTagExtensions.ToTagString(PropertyTag.MessageFlags);

    public static readonly string MessageSizeName = "NAMEID/_" + PropertyTagExtensions.ToTagString(PropertyTag.MessageSize);

    public static readonly string TransportMessageHeadersName = "NAMEID/_" + PropertyTagExtensions.ToTagString(PropertyTag.TransportMessageHeaders);
}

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
/// IEnumerable exists only so that a collection initializer can call Add. Enumerating throws.
/// Converting to int yields the combined hash.
/// </summary>
internal struct IntAccumulator : IEnumerable<int>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private HashCodeBuilder mData;

    public void Add(int value)
    {
        mData.Add(value);
    }

    public void Add(int? value)
    {
        // A null value contributes the same as 0.
        mData.Add(value.GetValueOrDefault());
    }

    public static implicit operator int(IntAccumulator value)
    {
        return value.mData.ToHashCode();
    }

    IEnumerator<int> IEnumerable<int>.GetEnumerator()
    {
        throw new NotSupportedException(StringPool.GetString(-1530324980));
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        throw new NotSupportedException(StringPool.GetString(-1530324980));
    }
}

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

    /// <summary>
    /// Both values are rounded with the same number of digits, and so is the hash, so values that
    /// compare equal always hash equally. Math.Round rounds midpoints to even: with 0 digits, 1.5
    /// and 2.5 both become 2 and compare equal. Digits outside 0 to 15 make Math.Round throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public bool Equals(double x, double y)
    {
        return Round(x) == Round(y);
    }

    public int GetHashCode(double value)
    {
        return Round(value).GetHashCode();
    }
}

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

    /// <summary>
    /// With no inner pool, each call allocates a new array of exactly minimumLength; an inner pool
    /// may hand back a longer one. Shared has no inner pool.
    /// </summary>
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
    /// This is true only when every bit of Flag is set in collection, so a Flag of 0 always gives
    /// true.
    /// </summary>
    public static Boolean HasFlag(Int32 collection, Int32 Flag)
    {
        return (collection & Flag) == Flag;
    }

    public static Int32 SetFlag(Int32 current, Int32 flag, Boolean value)
    {
        // For example, with current 0b0101 and flag 0b0011, true gives 0b0111 and false gives
        // 0b0100.
        return value ? current | flag : current & ~flag;
    }

    public static TEnum[] GetValues<TEnum>()
        where TEnum : struct, Enum
    {
        return (TEnum[])Enum.GetValues(typeof(TEnum));
    }

    public static String GetEnumName<TEnum>(this TEnum enumValue)
        where TEnum : struct, Enum
    {
        // Enum.GetName returns null for a value that matches no named member.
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

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class IntParser
{
    /// <summary>
    /// NumberStyles.Integer allows surrounding whitespace and a leading sign, but no thousands
    /// separators. On failure or overflow the result is false and the out value is 0. A null
    /// provider means the current culture.
    /// </summary>
    public static Boolean TryParseInt(String source, IFormatProvider provider, out Int32 result)
    {
        return Int32.TryParse(source,
            NumberStyles.Integer,
            provider,
            out result);
    }

    /// <summary>
    /// The bytes are decoded as UTF-8 before parsing, so a multi-byte sequence that decodes to
    /// non-digit characters simply fails the parse.
    /// </summary>
    public static Boolean TryParseInt(ReadOnlySpan<Byte> source, IFormatProvider provider, out Int32 result)
    {
        return Int32.TryParse(Encoding.UTF8.GetString(source.ToArray()),
            NumberStyles.Integer,
            provider,
            out result);
    }

    /// <summary>
    /// This overload uses the current culture.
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
        return Int32.TryParse(Encoding.UTF8.GetString(source.ToArray()), NumberStyles.Integer, null, out result);
    }

    public static Boolean TryParseInt(ReadOnlySpan<Char> source, NumberStyles style,
        IFormatProvider provider, out Int32 result)
    {
        return Int32.TryParse(source.ToString(), style, provider, out result);
    }
}

/// <summary>
/// Every member forwards to the wrapped stream. Dispose(bool) is not overridden, so closing this
/// wrapper leaves the inner stream open.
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
