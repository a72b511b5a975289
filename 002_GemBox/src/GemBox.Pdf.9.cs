/*
 * Wraps zlib-framed deflate data read in length-bounded blocks as a decompressing stream, and adds
 * helpers for PDF object type names, checked dictionary and array lookups, and dash-pattern
 * editing. DeflateReadStream counts the bytes left in each block, pulls the next block length from
 * a supplied callback, and after checking the zlib header builds a DeflateStream that reads back
 * through itself. Transformable routes equality, hashing and formatting through abstract members.
 * PdfObjectExtensions3 keeps static name and flag tables indexed by object type. PointList2 turns
 * a preset dash style into an editable Custom list before any change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Pdf.Objects;

/// <summary>
/// Each byte taken from source is charged against remaining, and the DeflateStream built in
/// ReadZlibHeader reads compressed bytes through Read below, so its input follows block bounds and
/// can run on across blocks.
/// </summary>
internal sealed class DeflateReadStream : System.IO.Stream
{
    /// <summary>
    /// With the default supplier the next length is always 0, so reading ends once the first block
    /// is used up.
    /// </summary>
    public DeflateReadStream(PooledReadStream source) : this(source, NoMoreBlocks)
    {
    }

    public DeflateReadStream(PooledReadStream source, System.Func<int> nextBlockLength)
    {
        this.source = source;
        this.nextBlockLength = nextBlockLength;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PooledReadStream source;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool disposed;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int remaining;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Func<int> nextBlockLength;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly static byte[] dictionaryIdBuffer = new byte[] { (byte)0, (byte)0, (byte)0, (byte)0 };
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.IO.Compression.DeflateStream deflateStream;

    public System.IO.Compression.DeflateStream GetDeflateStream()
    {
        return deflateStream;
    }

    private void SetDeflateStream(System.IO.Compression.DeflateStream value)
    {
        deflateStream = value;
    }

    // Static members
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly static System.Func<int> NoMoreBlocks = () => default;

    /// <summary>
    /// The header is read only while no DeflateStream exists, so later blocks continue the same
    /// compressed stream. Returns true if a DeflateStream already exists or the header was
    /// accepted; false with throwOnError unset means the header was truncated or rejected.
    /// </summary>
    public bool TryBeginBlock(int length, bool throwOnError)
    {
        remaining = length;
        return GetDeflateStream() != null || ReadZlibHeader(throwOnError);
    }

    public override bool CanRead
    {
        get { return source.CanRead; }
    }

    public override bool CanSeek
    {
        get { return false; }
    }

    public override bool CanWrite
    {
        get { throw new System.NotSupportedException(); }
    }

    public override long Length
    {
        get { throw new System.NotSupportedException(); }
    }

    public override long Position
    {
        get { throw new System.NotSupportedException(); }
        set { throw new System.NotSupportedException(); }
    }

    public override void Flush()
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Charges one byte to the block without consulting nextBlockLength, so remaining can drop
    /// below zero here.
    /// </summary>
    public override int ReadByte()
    {
        remaining--;
        return source.ReadByte();
    }

    /// <summary>
    /// Reads at most remaining bytes, and when a block empties before count bytes are gathered,
    /// asks for the next block and reads on. Example: remaining 3, count 10, offset 0: the first
    /// read takes up to 3 bytes; if the supplier then returns 5, up to 5 more are read; if it
    /// returns 0, the 3 bytes gathered are returned.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count)
    {
        // An empty block is replaced before reading; a zero length from the supplier means end of
        // data, so 0 is returned.
        if (remaining == 0)
        {
            remaining = nextBlockLength();

            if (remaining == 0)
                return 0;
        }

        int gap = System.Math.Min(count, remaining);
        int length = source.Read(buffer, offset, gap);
        remaining -= length;
        long baseStreamLength = source.Length;

        int localRead = 0;
        offset = offset + length;
        while (remaining == 0 && length < count)
        {
            remaining = nextBlockLength();
            if (remaining == 0)
                return length;
            offset = offset + localRead;
            if (offset >= baseStreamLength || offset >= count)
            {
                return length;
            }

            gap = System.Math.Min(count - length, remaining);
            localRead = source.Read(buffer, offset, gap);
            remaining -= localRead;

            // A zero-byte read from source ends the loop with the bytes gathered so far, even if
            // the block still expects more.
            if (localRead == 0)
            {
                return length;
            }

            length += localRead;
        }

        return length;
    }

    public override long Seek(long offset, System.IO.SeekOrigin origin)
    {
        throw new System.NotSupportedException();
    }

    public override void SetLength(long value)
    {
        throw new System.NotSupportedException();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// The flag makes repeated calls no-ops. Only the DeflateStream created here is disposed; since
    /// it was opened with leaveOpen true, disposing it does not dispose this stream again. The
    /// source stream is left alone.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposed)
            return;

        if (disposing && GetDeflateStream() != null)
        {
            GetDeflateStream().Dispose();
            SetDeflateStream(null);
        }

        base.Dispose(disposing);
        disposed = true;
    }

    /// <summary>
    /// Both header bytes are charged to the block before the end-of-input check. Per RFC 1950, the
    /// low nibble of CMF must be 8 for deflate and the high nibble CINFO at most 7; for example
    /// 0x78 gives method 8 and CINFO 7.
    /// </summary>
    private bool ReadZlibHeader(bool throwOnError)
    {
        int cmf = source.ReadByte();
        int flg = source.ReadByte();
        remaining -= 2;

        if (cmf == -1 || flg == -1)
            return false;

        if ((cmf & 0x0F) == 8)
        {
            int cinfo = (cmf & 0xF0) >> 4;
            if (cinfo > 7)
            {
                if (throwOnError)
                    throw new fmg(ResourceStrings.ResolveString(1898442657) + $"{cinfo}");
                else
                    return false;
            }
        }
        else
        {
            if (throwOnError)
                throw new fmg(ResourceStrings.ResolveString(1898442739) + $"{cmf}");
            else
                return false;
        }

        // Bit 5 of FLG (FDICT) means four dictionary-id bytes follow. A short read here returns
        // false even when throwOnError is set.
        if ((flg & 0x20) != 0)
        {
            if (source.Read(dictionaryIdBuffer, 0, 4) != 4)
                return false;

            remaining -= 4;
        }

        // The DeflateStream reads from this object, not from source, so block accounting covers
        // the compressed data; leaveOpen keeps its disposal from disposing this stream.
        SetDeflateStream(new System.IO.Compression.DeflateStream(this, System.IO.Compression.CompressionMode.Decompress, leaveOpen: true));
        return true;
    }
}

/// <summary>
/// Equals(object), GetHashCode and ToString are sealed and forward to the abstract
/// Equals(Transformable), AddToHash and Format, so a subclass keeps all three consistent by
/// implementing those members.
/// </summary>
internal abstract class Transformable : System.IEquatable<Transformable>
{
    public sealed override bool Equals(object obj)
    {
        Transformable other = obj as Transformable;
        // A null argument, or one that is not a Transformable, gives false without calling the
        // typed Equals.
        return other != null && Equals(other);
    }

    public sealed override int GetHashCode()
    {
        var hash = new System.HashCode();
        AddToHash(ref hash);
        return hash.ToHashCode();
    }

    public sealed override string ToString()
    {
        return Format(null, null);
    }

    public abstract GradientType GetKind();

    internal abstract bool ApplyBounds<TBoundsProvider>(ref TBoundsProvider provider, CoordinateMode2 mode, ref Transformable result) where TBoundsProvider : BoundsProvider;

    protected Transformable()
    {
    }

    public virtual bool IsEmpty()
    {
        return false;
    }

    /// <summary>
    /// Passes the identity matrix to ApplyTransform, so a subclass that does not override it throws
    /// NotSupportedException here too.
    /// </summary>
    internal Transformable WithIdentityTransform()
    {
        var target = this;
        var identity = System.Numerics.Matrix3x2.Identity;
        return target.ApplyTransform(in identity);
    }

    virtual internal Transformable ApplyTransform(in System.Numerics.Matrix3x2 matrix)
    {
        throw new System.NotSupportedException();
    }

    virtual internal Transformable ApplyInverseTransform(in System.Numerics.Matrix3x2 matrix)
    {
        throw new System.NotSupportedException();
    }

    internal abstract Transformable Offset(in PreciseRect rect, out int x, out int y);

    internal abstract void AddToHash(ref System.HashCode hash);

    public abstract bool Equals(Transformable other);

    public abstract string Format(string format, System.IFormatProvider provider);
}

/// <summary>
/// TypeNames and TypeFlags are indexed by the numeric value of PdfBasicObjectType, so the enum's
/// order must match both arrays. TypeNames holds nine entries and TypeFlags eight, and loops
/// bounded by TypeFlags stop before the ninth name.
/// </summary>
internal static class PdfObjectExtensions3
{
    // Static members
    static PdfObjectExtensions3()
    {
        TypeNames = new string[] { ResourceStrings.ResolveString(1898330677), ResourceStrings.ResolveString(1898124791), ResourceStrings.ResolveString(1898109278), ResourceStrings.ResolveString(1898439842), ResourceStrings.ResolveString(1898109267), ResourceStrings.ResolveString(1898331848), ResourceStrings.ResolveString(1898165533), ResourceStrings.ResolveString(1898439893), ResourceStrings.ResolveString(1898109248) };
        TypeFlags = new PdfObjectType2[] { PdfObjectType2.Null, PdfObjectType2.Boolean, PdfObjectType2.Number, PdfObjectType2.Name, PdfObjectType2.String, PdfObjectType2.Array, PdfObjectType2.Dictionary, PdfObjectType2.Stream };

        // Keyed by exact runtime type; PdfInteger has its own entry, and types not listed are
        // resolved through their base classes by GetTypeName(Type).
        TypeNamesByClrType = new System.Collections.Generic.Dictionary<System.Type, string>
        {
            { GemBox.Pdf.Objects.PdfBasicObject.Null.GetType(), ResourceStrings.ResolveString(1898330677) },
            { typeof(PdfBoolean), ResourceStrings.ResolveString(1898124791) },
            { typeof(PdfNumber), ResourceStrings.ResolveString(1898109278) },
            { typeof(PdfInteger), ResourceStrings.ResolveString(1898140762) },
            { typeof(PdfName), ResourceStrings.ResolveString(1898439842) },
            { typeof(PdfString), ResourceStrings.ResolveString(1898109267) },
            { typeof(PdfArray), ResourceStrings.ResolveString(1898331848) },
            { typeof(PdfDictionary), ResourceStrings.ResolveString(1898165533) },
            { typeof(PdfStream), ResourceStrings.ResolveString(1898439893) },
            { typeof(PdfIndirectObject), ResourceStrings.ResolveString(1898109248) }
        };
    }

    private readonly static PdfObjectType2[] TypeFlags;
    private readonly static string[] TypeNames;
    private readonly static System.Collections.Generic.Dictionary<System.Type, string> TypeNamesByClrType;

    /// <summary>
    /// Walks up the base-type chain until a listed type matches; if none matches, the walk stops at
    /// the root and null is returned.
    /// </summary>
    public static string GetTypeName(System.Type type)
    {
        string name;
        System.Type baseType;
        for (; !TypeNamesByClrType.TryGetValue(type, out name); type = baseType)
        {
            baseType = type.BaseType;
            if (baseType == null)
                break;
        }
        return name;
    }

    public static string GetTypeName(this PdfBasicObjectType type)
    {
        return TypeNames[(int)type];
    }

    private static System.Collections.Generic.IEnumerable<string> EnumerateTypeNames(this PdfObjectType2 types)
    {
        for (int i = 0; i < TypeFlags.Length; i++)
        {
            PdfBasicObjectType type = (PdfBasicObjectType)i;
            if (types.HasType(type))
                yield return TypeNames[i];
        }
    }

    /// <summary>
    /// No names gives an empty string and one gives that name. For names a, b, c, the first
    /// separator joins a and b, and the second joins the result to c, so the last name gets its own
    /// connector.
    /// </summary>
    public static string GetTypeName(this PdfObjectType2 types)
    {
        string[] names = System.Linq.Enumerable.ToArray(EnumerateTypeNames(types));

        switch (names.Length)
        {
            case 0:
                return string.Empty;
            case 1:
                return names[0];
            default:
                return string.Join(ResourceStrings.ResolveString(1898437567), names, 0, names.Length - 1) + ResourceStrings.ResolveString(1898156902) + names[(names.Length - 1)];
        }
    }

    /// <summary>
    /// A null dictionary counts as a missing entry. It throws only when the descriptor's first
    /// component has the Required flag, and returns null otherwise.
    /// </summary>
    public static PdfBasicObject GetDictionaryEntry(this PdfDictionary dictionary, PdfEntryDescriptor entry)
    {
        if (dictionary == null)
        {
            if (HasFlag(entry.GetFirst(), PdfRequirement.Required))
                throw new GemBox.Pdf.InvalidPdfDictionaryEntryException(ResourceStrings.ResolveString(1898109303), entry, dictionary, null);

            return null;
        }

        return dictionary.GetEntry(entry);
    }

    /// <summary>
    /// A missing entry gives null, while an entry of another type throws. The message names the
    /// expected type, and the entry is looked up again to attach it to the exception.
    /// </summary>
    public static T GetDictionaryEntry<T>(this PdfDictionary dictionary, PdfEntryDescriptor entry) where T : PdfBasicObject
    {
        PdfBasicObject value = GetDictionaryEntry(dictionary, entry);
        if (value is T typed)
            return typed;

        if (value == null)
            return null;

        throw new GemBox.Pdf.InvalidPdfDictionaryEntryException(MessageFormatter.FormatItem2(GetTypeName(typeof(T))), entry, dictionary, GetDictionaryEntry(dictionary, entry));
    }

    /// <summary>
    /// Follows the same rules as GetDictionaryEntry, with the index passed through to the
    /// exception.
    /// </summary>
    public static PdfBasicObject GetArrayItem(this PdfArray array, int index, ArrayElementInfo item)
    {
        if (array == null)
        {
            if (HasFlag(item.GetFirst(), PdfRequirement.Required))
                throw new GemBox.Pdf.InvalidPdfArrayItemException(ResourceStrings.ResolveString(1898109337), item, array, index, null);

            return null;
        }

        return array.ResolveItem(index, item);
    }

    public static T GetArrayItem<T>(this PdfArray array, int index, ArrayElementInfo item) where T : PdfBasicObject
    {
        PdfBasicObject value = GetArrayItem(array, index, item);
        if (value is T typed)
            return typed;

        if (value == null)
            return null;

        throw new GemBox.Pdf.InvalidPdfArrayItemException(MessageFormatter.FormatSource2(GetTypeName(typeof(T))), item, array, index, GetArrayItem(array, index, item));
    }

    /// <summary>
    /// An indirect object whose value is null also counts as empty; only one level of indirection
    /// is examined.
    /// </summary>
    public static bool IsNullOrEmpty(this PdfBasicObject obj)
    {
        return obj == null || obj.IsNull() || (obj.IsIndirect() && ((PdfIndirectObject)obj).Value.IsNull());
    }

    /// <summary>
    /// Tests the flag stored for that type in TypeFlags; a type value at or past TypeFlags.Length
    /// makes the index throw.
    /// </summary>
    public static bool HasType(this PdfObjectType2 types, PdfBasicObjectType type)
    {
        return (types & TypeFlags[(int)type]) != 0;
    }

    public static bool HasFlag(this PdfRequirement value, PdfRequirement flag)
    {
        return (value & flag) != 0;
    }

    public static System.Collections.Generic.IEnumerable<PdfBasicObjectType> EnumerateTypes(this PdfObjectType2 types)
    {
        for (int i = 0; i < TypeFlags.Length; i++)
        {
            var type = (PdfBasicObjectType)i;
            if (types.HasType(type))
                yield return type;
        }
    }
}

internal sealed partial class PointList2 : IEnumerable<PageSize>
{
    /// <summary>
    /// Reads enumerate the owner's current items, and every change goes through Modify, which keeps
    /// the owner's style in step.
    /// </summary>
    internal PointList2(ffo owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// Indexed by the numeric value of a non-Custom LineDashType. Each row is copied into the owner
    /// when that preset is first edited; for example, index 3 yields the two segments (4,3) and
    /// (1,3).
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly static PageSize[][] DefaultPatterns = new PageSize[][]
    {
        new PageSize[] { new PageSize(1d, 0d) },
        new PageSize[] { new PageSize(1d, 3d) },
        new PageSize[] { new PageSize(4d, 3d) },
        new PageSize[] { new PageSize(4d, 3d), new PageSize(1d, 3d) },
        new PageSize[] { new PageSize(8d, 3d) },
        new PageSize[] { new PageSize(8d, 3d), new PageSize(1d, 3d) },
        new PageSize[] { new PageSize(8d, 3d), new PageSize(1d, 3d), new PageSize(1d, 3d) },
        new PageSize[] { new PageSize(1d, 1d) },
        new PageSize[] { new PageSize(3d, 1d) },
        new PageSize[] { new PageSize(3d, 1d), new PageSize(1d, 1d) },
        new PageSize[] { new PageSize(3d, 1d), new PageSize(1d, 1d), new PageSize(1d, 1d) },
    };

    public int GetCount()
    {
        return axgm().Count;
    }

    private PageSize[] ToArray()
    {
        return ((IEnumerable<PageSize>)this).ToArray();
    }

    internal LineDashType? GetStyle()
    {
        return owner.__n4e2b7d7973c824c1af13b290();
    }

    private void SetStyle(LineDashType? style)
    {
        owner.__n052ed04a771f7915e877bf23(style);
    }

    public void Insert(int index, PageSize item)
    {
        Modify<Tuple<int, PageSize>>((items, entry) => items.Insert(entry.Item1, entry.Item2), Tuple.Create(index, item));
    }

    public void RemoveAt(int index)
    {
        // Accepts indexes from 0 to count minus 1; the exception message reports 0 and the count
        // as bounds.
        if (index < 0 || index >= GetCount())
            throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898172401), FormatHelpers.FormatPairValues(0, GetCount()));

        Modify<int>((items, position) => items.RemoveAt(position), index);
    }

    public void Clear()
    {
        Modify<object>((items, state) => items.Clear(), null);
    }

    /// <summary>
    /// The old style is read first so it can still choose the preset row after the style is
    /// switched to Custom. When a preset was active, its segments are stored in the owner before
    /// the edit runs, so an insert or remove acts on the preset's segments and not on an empty
    /// list. When no style is set, no preset is copied.
    /// </summary>
    private void Modify<TValue>(Action<DashCollection<PageSize>, TValue> action, TValue value)
    {
        LineDashType? style = GetStyle();
        if (style.GetValueOrDefault() != LineDashType.Custom)
            SetStyle(LineDashType.Custom);
        if (style.HasValue && style.Value != LineDashType.Custom)
            ((IItemCollection<DashCollection<PageSize>>)owner).__n3dec7051b5710abcb8fc6739(new DashCollection<PageSize>(DefaultPatterns[(int)style.Value]));

        ((IItemCollection<DashCollection<PageSize>>)owner).__n3dec7051b5710abcb8fc6739(action, value);
    }

    public IEnumerator<PageSize> GetEnumerator()
    {
        return axgm().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

/// <summary>
/// Static size helpers with inlining requested; both give a fixed value for gir.bdpa and scale from
/// the context's fields otherwise.
/// </summary>
internal abstract class PageSizeBase
{
    protected PageSizeBase()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static float GetWidthInPoints(ContextType context)
    {
        if (context.Equals(gir.bdpa))
            return 175f;

        // Scales with anqx plus anqy; for example anqx 1 and anqy 1 give 176.73198.
        return 88.36599f * (context.anqx + context.anqy);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static float GetHeightInPoints(ContextType context)
    {
        if (context == gir.bdpa)
            return 70f;

        // Scales with anqy plus anqz; for example anqy 1 and anqz 0 give 32.0939.
        return 32.0939f * (context.anqy + context.anqz);
    }
}
