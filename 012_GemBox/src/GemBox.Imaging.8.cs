/*
 * Six unrelated helpers. BitReader pulls bits most-significant first from a stream or a
 * ByteReader: after a 0xFF byte, the following byte gives only its low 7 bits. ObjectPool keeps up
 * to a fixed number of reusable items, with one lazily created pool per thread. EntropyTables
 * turns symbol histograms into per-symbol costs and sums them for packed values.
 * FlattenedCollection is a lazy, read-only concatenation of the sequences selected from each
 * source. NameRecord2 and TypedStore are thin wrappers that delegate their reading, parsing and
 * formatting to other types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;

/// <summary>
/// Bits are kept in currentByte with bitsLeft unread below the top. When currentByte is 0xFF, the
/// byte after it is fetched at once into nextByte and later served with bitsLeft = 7, so its top
/// bit is never returned.
/// </summary>
internal sealed class BitReader
{
    internal ByteReader byteReader;

    internal MemoryStream stream;

    internal bool readsFromStream;

    internal int currentByte;

    internal int bitsLeft;

    internal int nextByte;

    internal BitReader(ByteReader byteReader)
    {
        this.byteReader = byteReader;
        readsFromStream = false;
    }

    internal BitReader(MemoryStream stream)
    {
        this.stream = stream;
        readsFromStream = true;
    }

    /// <summary>
    /// Refills only when bitsLeft is 0, then returns bit number bitsLeft-1. For example, with
    /// bitsLeft 8 and currentByte 0xA0 the first call returns 1. At end of stream ReadByte yields
    /// -1, whose shifted bits all read as 1.
    /// </summary>
    internal int ReadBit()
    {
        if (bitsLeft == 0)
        {
            if (currentByte != 255)
            {
                if (readsFromStream)
                {
                    currentByte = stream.ReadByte();
                }
                else
                {
                    currentByte = byteReader.__n511cd83addf59e794d15a4ef();
                }
                bitsLeft = 8;
                if (currentByte == 255)
                {
                    if (readsFromStream)
                    {
                        nextByte = stream.ReadByte();
                    }
                    else
                    {
                        nextByte = byteReader.__n511cd83addf59e794d15a4ef();
                    }
                }
            }
            else
            {
                currentByte = nextByte;
                bitsLeft = 7;
            }
        }
        return (currentByte >> --bitsLeft) & 1;
    }

    /// <summary>
    /// Fast path when the request fits in the current byte: with bitsLeft 5, currentByte 0x1B and
    /// count 3, bitsLeft becomes 2 and the result is (0x1B &gt;&gt; 2) &amp; 7 = 6.
    /// </summary>
    internal int ReadBits(int count)
    {
        if (count <= bitsLeft)
        {
            return (currentByte >> (bitsLeft -= count)) & ((1 << count) - 1);
        }
        // Otherwise the remaining bits are taken first and the reader refills until count fits.
        // With bitsLeft 3 and count 5, the 3 bits are shifted in, count drops to 2, then 8 new
        // bits arrive and the top 2 are appended.
        int result = 0;
        do
        {
            result <<= bitsLeft;
            count -= bitsLeft;
            // Drains every bit still left, so the refill below starts on a fresh byte. When
            // bitsLeft is 0 this returns 0.
            result |= ReadBits(bitsLeft);
            if (currentByte != 255)
            {
                if (readsFromStream)
                {
                    currentByte = stream.ReadByte();
                }
                else
                {
                    currentByte = byteReader.__n511cd83addf59e794d15a4ef();
                }
                bitsLeft = 8;
                if (currentByte == 255)
                {
                    if (readsFromStream)
                    {
                        nextByte = stream.ReadByte();
                    }
                    else
                    {
                        nextByte = byteReader.__n511cd83addf59e794d15a4ef();
                    }
                }
            }
            else
            {
                currentByte = nextByte;
                bitsLeft = 7;
            }
        }
        while (count > bitsLeft);
        result <<= count;
        return result | ((currentByte >> (bitsLeft -= count)) & ((1 << count) - 1));
    }

    /// <summary>
    /// Clearing currentByte matters: a leftover 0xFF would make the next refill take the stale
    /// nextByte instead of reading the new source.
    /// </summary>
    internal void ResetState()
    {
        currentByte = 0;
        bitsLeft = 0;
    }

    internal void SetSource(ByteReader byteReader)
    {
        this.byteReader = byteReader;
        ResetState();
    }

    internal void SetSource(MemoryStream stream)
    {
        this.stream = stream;
        ResetState();
    }
}

/// <summary>
/// Items are reused LIFO. The pool never creates items, so callers make a new one when TryRent
/// fails.
/// </summary>
internal sealed class ObjectPool<IMapping> where IMapping : IResettable
{
    private readonly int maxCount;

    private readonly Stack<IMapping> items;

    /// <summary>
    /// ThreadStatic gives each thread, per closed generic type, its own pool, so the Stack needs no
    /// locking.
    /// </summary>
    [ThreadStatic]
    private static ObjectPool<IMapping> current;

    public ObjectPool(int maxCount = 32)
    {
        this.maxCount = maxCount;
        items = new Stack<IMapping>();
    }

    public static ObjectPool<IMapping> ForCurrentThread()
    {
        return current ?? (current = new ObjectPool<IMapping>());
    }

    public int GetCount()
    {
        return items.Count;
    }

    /// <summary>
    /// Calls __nc76e81f4cf6bb08fb2854a77 on a popped item before handing it out, so callers receive
    /// it in that reset state.
    /// </summary>
    public bool TryRent(out IMapping item)
    {
        if (items.Count == 0)
        {
            item = default(IMapping);
            return false;
        }
        item = items.Pop();
        item.__nc76e81f4cf6bb08fb2854a77();
        return true;
    }

    /// <summary>
    /// Once maxCount items are held, further returns are dropped and left to the garbage collector.
    /// </summary>
    public void Return(IMapping item)
    {
        if (items.Count < maxCount)
        {
            items.Push(item);
            return;
        }
    }
}

internal sealed class EmptyEntry : BaseNode
{
    public EmptyEntry()
        : base(Defaults.hna())
    {
    }
}

internal sealed class ScaledEntry : BaseNode
{
    private readonly float scale;

    public ScaledEntry(float scale)
        : base(Defaults.hnm(scale))
    {
        this.scale = scale;
    }

    public float GetScale()
    {
        return scale;
    }
}

/// <summary>
/// extraTable is laid out as 256 entries, then 24 entries reached through DecodeLength, then
/// entries indexed by DecodeLiteral's value. Its size comes from the caller and must cover every
/// index used.
/// </summary>
internal sealed class EntropyTables
{
    private readonly double[] lowTable;

    private readonly double[] midTable;

    private readonly double[] highTable;

    private readonly double[] lengthTable;

    private readonly double[] extraTable;

    public EntropyTables(int extraTableSize)
    {
        lowTable = new double[256];
        midTable = new double[256];
        highTable = new double[256];
        lengthTable = new double[40];
        extraTable = new double[extraTableSize];
    }

    public double[] GetLowTable()
    {
        return lowTable;
    }

    public double[] GetMidTable()
    {
        return midTable;
    }

    public double[] GetHighTable()
    {
        return highTable;
    }

    public double[] GetLengthTable()
    {
        return lengthTable;
    }

    public double[] GetExtraTable()
    {
        return extraTable;
    }

    /// <summary>
    /// Every item from source.aadz() is added to the ens accumulator with the given mode. Each
    /// histogram is then converted into its cost table. Only the first ens.anph() entries of
    /// extraTable are filled from ens.anpa().
    /// </summary>
    public void BuildTables(int mode, int size, clq source)
    {
        ens ens = new ens(size);
        foreach (deh item in source.aadz())
        {
            ens.anpg(item, true, mode);
        }
        ComputeCosts(ens.anph(), ens.anpa(), GetExtraTable());
        ComputeCosts(256, ens.anox(), GetMidTable());
        ComputeCosts(256, ens.anoy(), GetHighTable());
        ComputeCosts(256, ens.anoz(), GetLowTable());
        ComputeCosts(40, ens.anpb(), GetLengthTable());
    }

    /// <summary>
    /// Returns a cost rather than a decoded value: the table entry for the code cpc.abbo gives,
    /// plus the extra-bit count it reports through the ref argument.
    /// </summary>
    public double DecodeLength(int value)
    {
        int extraBits = 0;
        int code = cpc.abbo(value, ref extraBits);
        return GetExtraTable()[256 + code] + (double)extraBits;
    }

    public double DecodeDistance(int value)
    {
        int extraBits = 0;
        int code = cpc.abbo(value, ref extraBits);
        return GetLengthTable()[code] + (double)extraBits;
    }

    /// <summary>
    /// The offset 256 + 24 skips the two leading regions of extraTable, so value 0 reads index 280.
    /// </summary>
    public double DecodeLiteral(uint value)
    {
        int num = 256 + 24 + (int)value;
        return GetExtraTable()[num];
    }

    /// <summary>
    /// The four bytes of value select from different tables: bits 24–31 from lowTable, 16–23 from
    /// midTable, 8–15 from extraTable's first 256 entries, and 0–7 from highTable.
    /// </summary>
    public double DecodeSumOfTables(uint value)
    {
        return GetLowTable()[value >> 24] + GetMidTable()[(value >> 16) & 0xFF] + GetExtraTable()[(value >> 8) & 0xFF] + GetHighTable()[(int)(value & 0xFF)];
    }

    /// <summary>
    /// Each cost is cpc.abch of the total count minus cpc.abch of the symbol's count. For histogram
    /// {4, 4, 0}, the total is 8 and both used symbols cost abch(8) - abch(4). With one or no used
    /// symbol, the first count costs are zeroed.
    /// </summary>
    private static void ComputeCosts(int count, uint[] histogram, double[] costs)
    {
        uint num = 0u;
        int num2 = 0;
        for (int i = 0; i < count; i++)
        {
            num += histogram[i];
            if (histogram[i] > 0)
            {
                num2++;
            }
        }
        if (num2 <= 1)
        {
            Array.Clear(costs, 0, count);
            return;
        }
        double num3 = cpc.abch(num);
        for (int j = 0; j < count; j++)
        {
            costs[j] = num3 - cpc.abch(histogram[j]);
        }
    }
}

[DebuggerTypeProxy(typeof(GemBox.Drawing.Text.TypefaceCollectionDebugView<,>))]
internal readonly struct FlattenedCollection<IMapping, T1> : ICollection<T1>, IEnumerable<T1>, IEnumerable where IMapping : FontSource2 where T1 : FontFamily2, IEquatable<T1>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IEnumerable<IMapping> sources;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Func<IMapping, IEnumerable<T1>> selector;

    public bool IsReadOnly => true;

    /// <summary>
    /// Counted by walking every element, so each read costs a full enumeration.
    /// </summary>
    public int Count
    {
        get
        {
            int num = 0;
            using (IEnumerator<T1> enumerator = GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    num++;
                }
            }
            return num;
        }
    }

    internal FlattenedCollection(IEnumerable<IMapping> sources, Func<IMapping, IEnumerable<T1>> selector)
    {
        this.sources = sources;
        this.selector = selector;
    }

    public IEnumerator<T1> GetEnumerator()
    {
        using IEnumerator<IMapping> enumerator = sources.GetEnumerator();
        while (enumerator.MoveNext())
        {
            IMapping current = enumerator.Current;
            using IEnumerator<T1> enumerator2 = selector(current).GetEnumerator();
            while (enumerator2.MoveNext())
            {
                T1 current2 = enumerator2.Current;
                yield return current2;
            }
        }
    }

    /// <summary>
    /// Linear search using T1's IEquatable Equals on each element.
    /// </summary>
    public bool Contains(T1 item)
    {
        foreach (T1 element in this)
        {
            if (element.Equals(item))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Count is read here, so the sequence is enumerated twice. Because arrayIndex must be below
    /// array.Length, an empty array is rejected even when the collection is empty.
    /// </summary>
    public void CopyTo(T1[] array, int arrayIndex)
    {
        ArgumentGuards.RequireNotNull(array, StringResources.GetString(1104389117));
        if (array.Rank != 1)
        {
            throw new ArgumentException(StringResources.GetString(1104251142));
        }
        if (arrayIndex < 0 || arrayIndex >= array.Length || arrayIndex + Count > array.Length)
        {
            throw new ArgumentOutOfRangeException(StringResources.GetString(1104251183));
        }
        foreach (T1 element in this)
        {
            array[arrayIndex++] = element;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    void ICollection<T1>.Add(T1 item)
    {
        throw new NotSupportedException();
    }

    bool ICollection<T1>.Remove(T1 item)
    {
        throw new NotSupportedException();
    }

    void ICollection<T1>.Clear()
    {
        throw new NotSupportedException();
    }
}

internal sealed class NameRecord2
{
    private readonly ushort platformId;

    private readonly ushort encodingId;

    private string text;

    private readonly Encoding encoding;

    /// <summary>
    /// Text starts empty and stays so until LoadText is called.
    /// </summary>
    public NameRecord2(ushort platformId, ushort encodingId, Encoding encoding)
    {
        this.platformId = platformId;
        this.encodingId = encodingId;
        this.encoding = encoding;
        SetText(string.Empty);
    }

    public ushort GetPlatformId()
    {
        return platformId;
    }

    public ushort GetEncodingId()
    {
        return encodingId;
    }

    public string GetText()
    {
        return text;
    }

    private void SetText(string value)
    {
        text = value;
    }

    public Encoding GetEncoding()
    {
        return encoding;
    }

    public static NameRecord2 Read(BigEndianReader reader)
    {
        return Read(reader, Encoding.BigEndianUnicode);
    }

    /// <summary>
    /// The two big-endian ushorts are read in argument order: the platform ID first, then the
    /// encoding ID.
    /// </summary>
    public static NameRecord2 Read(BigEndianReader reader, Encoding encoding)
    {
        return new NameRecord2(reader.anfz(), reader.anfz(), encoding);
    }

    /// <summary>
    /// The raw string is decoded by reader.angk from the platform ID and the stored encoding. Every
    /// occurrence of a resource-defined substring is then removed.
    /// </summary>
    public void LoadText(BigEndianReader reader)
    {
        SetText(reader.angk(GetPlatformId(), GetEncoding()).Replace(StringResources.GetString(1104320375), string.Empty));
    }
}

/// <summary>
/// Every method fetches the handler for T from bdt&lt;T&gt;.rlo() and delegates to it. The
/// behaviour of parsing and formatting for each type lives in that handler.
/// </summary>
internal static class TypedStore
{
    public static bool TryParse<T>(string text, out T value)
    {
        return bdt<T>.rlo().rlp(text, out value);
    }

    public static T Parse<T>(string text, T defaultValue)
    {
        return bdt<T>.rlo().rlq(text, defaultValue);
    }

    public static T Parse<T>(string text)
    {
        return bdt<T>.rlo().__n936209e70b7792ec5a07dd64(text);
    }

    public static bool TryFormat<T>(T value, out string text)
    {
        return bdt<T>.rlo().rlr(value, out text);
    }

    public static string Format<T>(T value, string defaultValue)
    {
        return bdt<T>.rlo().rls(value, defaultValue);
    }

    public static string Format<T>(T value)
    {
        return bdt<T>.rlo().__nb819e14e210c10d0f016aa1d(value);
    }
}
