/*
 * Groups several independent internal types that share no state. ContentSerializer runs a
 * ContentWriterBase write and reports success instead of throwing. DiagnosticMessages builds
 * message strings from string-table pieces, and ColorRuleSet handles a three-operand rg color
 * operator. Crc32Stream keeps a running CRC-32 over bytes passing through a wrapped stream, and
 * FontStyleTable holds a fixed set of font metrics. ResourceOwner releases up to two buffers, and
 * SelfBase<T> exposes the derived instance as T.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;

/// <summary>
/// Entry points over members inherited from ContentWriterBase; the Write helpers fix the target and
/// force arguments so callers choose by name.
/// </summary>
internal sealed class ContentSerializer : ContentWriterBase
{
    public ContentSerializer() : base() { }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void WriteContent(ItemList items, ClipTarget target, bool force)
    {
        mva(items, target, force);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void WriteMarker(ihm marker)
    {
        mvc(marker);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void WriteBuffer(fyh buffer, ClipTarget target, bool force)
    {
        mvb(buffer, target, force);
    }

    /// <summary>
    /// The three helpers differ only in target and force: Subject without force, Subject with
    /// force, and Clip without force.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void WriteSubjectBuffer(fyh buffer)
    {
        WriteBuffer(buffer, ClipTarget.Subject, false);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void WriteSubjectBufferForced(fyh buffer)
    {
        WriteBuffer(buffer, ClipTarget.Subject, true);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void WriteClipBuffer(fyh buffer)
    {
        WriteBuffer(buffer, ClipTarget.Clip, false);
    }

    /// <summary>
    /// Clears both output buffers first so they hold only output from this run. Any exception from
    /// mvy or mxl is caught and recorded by setting msv to false, and mup runs afterwards in either
    /// case before msv is returned.
    /// </summary>
    public bool TryWrite(ddj context, fav settings, fyh primary, fyh secondary)
    {
        primary.Clear();
        secondary.Clear();

        try
        {
            mvy(context, settings);
            mxl(primary, secondary);
        }
        catch
        {
            msv = false;
        }

        mup();

        return msv;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool TryWrite(ddj context, fav settings, fyh primary)
    {
        // Passes a new fyh(0) as the secondary output, which the caller never sees.
        return TryWrite(context, settings, primary, new fyh(0));
    }

    /// <summary>
    /// Follows the same sequence as the buffer overload, but resets the holder with btte and sets
    /// msu to true before the run, then writes through mxq.
    /// </summary>
    public bool TryWrite(ddj context, fav settings, DefaultHolder holder, fyh secondary)
    {
        holder.btte();
        secondary.Clear();
        msu = true;

        try
        {
            mvy(context, settings);
            mxq(holder, secondary);
        }
        catch
        {
            msv = false;
        }

        mup();

        return msv;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool TryWrite(ddj context, fav settings, DefaultHolder holder)
    {
        return TryWrite(context, settings, holder, new fyh(0));
    }

    /// <summary>
    /// Exposes the inherited msz state for reading and replacing.
    /// </summary>
    public ContentWriterBase.kh ExportState
    {
        get => msz;
        set => msz = value;
    }
}

/// <summary>
/// Each formatter returns a string assembled from string-table pieces and the given values;
/// DescribePair supplies the shared layout, so each Describe method differs only in its label.
/// </summary>
internal abstract class DiagnosticMessages : MessageFormatter2
{
    protected DiagnosticMessages() : base() { }

    public static string FormatNameList(string name, IEnumerable<string> names)
    {
        // bqkm joins the names with a separator piece, and bqkn places name and the joined list
        // into a format piece.
        return RangeFormatter.bqkn(StringTable.bvwc(-1061111023), new object[] { name, RangeFormatter.bqkm(names, StringTable.bvwc(-1060706604), false) });
    }

    public static string DescribeBounds(int first, int second)
    {
        return DescribePair(first, second, StringTable.bvwc(-1061110624));
    }

    public static string DescribeSpan(int first, int second)
    {
        return DescribePair(first, second, StringTable.bvwc(-1061110603));
    }

    public static string DescribeOffset(int first, int second)
    {
        return DescribePair(first, second, StringTable.bvwc(-1061110642));
    }

    public static string DescribeExtent(int first, int second)
    {
        return DescribePair(first, second, StringTable.bvwc(-1061110649));
    }

    public static string DescribeStride(int first, int second)
    {
        return DescribePair(first, second, StringTable.bvwc(-1061097817));
    }

    public static string DescribeLimit(int first, int second)
    {
        return DescribePair(first, second, StringTable.bvwc(-1061110639));
    }

    /// <summary>
    /// Unlike the others, coordinates use no label, but they end with the same closing piece as
    /// DescribePair.
    /// </summary>
    public static string DescribeCoordinates(int first, int second)
    {
        return $"{StringTable.bvwc(-1061110557)}{first}{StringTable.bvwc(-1061110748)}{second}{StringTable.bvwc(-1060721481)}";
    }

    public static string DescribeMargin(int first, int second)
    {
        return DescribePair(first, second, StringTable.bvwc(-1061110725));
    }

    public static string DescribePadding(int first, int second)
    {
        return DescribePair(first, second, StringTable.bvwc(-1060905710));
    }

    /// <summary>
    /// Example: DescribeMargin(3, 4) yields a prefix piece, the margin label, another piece, 3, a
    /// separator piece, 4 and the closing piece.
    /// </summary>
    private static string DescribePair(int first, int second, string label)
    {
        return $"{StringTable.bvwc(-1061110784)}{label}{StringTable.bvwc(-1061110768)}{first}{StringTable.bvwc(-1061110687)}{second}{StringTable.bvwc(-1060721481)}";
    }
}

/// <summary>
/// Describes the rg operator with fixed Mode, Tint and Order values; ApplyRgb forwards its three
/// operands, and CreateNumericArray hands operand checks to OperatorFactory.
/// </summary>
internal sealed class ColorRuleSet : ColorFunctionBase
{
    public ColorRuleSet() : base() { }

    public ColorSpace5 Mode => ColorSpace5.rg;

    public GraphicsState Tint => GraphicsState.Color;

    public int Order => 180;

    public void ApplyRgb(ContentOperandList operands, OperandSink sink)
    {
        // Operands 0 to 2 are cast to NumericValue, so a non-numeric operand throws
        // InvalidCastException; the three doubles reach the sink in operand order, so operands 1 0
        // 0 pass 1.0, 0.0, 0.0.
        sink.__na90a780d99a29297522ba7cc(((NumericValue)operands[0]).GetDouble(), ((NumericValue)operands[1]).GetDouble(), ((NumericValue)operands[2]).GetDouble());
    }

    public ErrorInfo CreateNumericArray(ContentOperandList operands)
    {
        // Passes this handler, the operands, the expected kind Number and the count 3 to alpn.
        return OperatorFactory.alpn(this, operands, ValueKind.Number, 3);
    }
}

/// <summary>
/// Keeps one running CRC over every byte read or written through it, so mixing reads and writes on
/// one instance folds both into the same value; ResetCrc starts over.
/// </summary>
internal sealed class Crc32Stream : ChecksumStreamBase
{
    /// <summary>
    /// Holds the uninverted register; GetCrcValue applies the final XOR.
    /// </summary>
    private uint crc;

    public Crc32Stream(Stream stream, bool leaveOpen = true) : base(stream, leaveOpen)
    {
        ResetCrc();
    }

    private static readonly uint[] CrcTable = BuildTable();

    /// <summary>
    /// Builds the reflected CRC-32 table for polynomial 0xEDB88320: each entry is its index shifted
    /// right eight times, XORing in the polynomial after each shift that drops a 1 bit. Example:
    /// for index 128 the first seven shifts only halve it down to 1, and the eighth drops that 1,
    /// giving 0xEDB88320.
    /// </summary>
    private static uint[] BuildTable()
    {
        uint[] table = new uint[256];

        for (int i = 0; i < table.Length; i++)
        {
            uint value = (uint)i;

            for (int bit = 0; bit < 8; bit++)
            {
                if ((value & 1) != 0)
                {
                    value = 0xedb88320u ^ (value >> 1);
                }
                else
                {
                    value >>= 1;
                }
            }
            table[i] = value;
        }
        return table;
    }

    public void ResetCrc()
    {
        // Starting from all ones is part of the CRC-32 definition; with this start and the final
        // XOR, the bytes "123456789" give 0xCBF43926.
        crc = uint.MaxValue;
    }

    public uint GetCrcValue() => crc ^ uint.MaxValue;

    public override int Read(byte[] buffer, int offset, int count)
    {
        // Only the bytes actually returned are folded in, and a zero-byte read leaves the CRC
        // unchanged.
        int read = base.Read(buffer, offset, count);
        if (read > 0)
        {
            crc = UpdateCrc(crc, buffer, offset, read);
        }
        return read;
    }

    public override int ReadByte()
    {
        // Reads through the stream returned by rXtT9QllJ71Ea7rFnYRhU5 and folds the byte in only
        // when it is not -1, which marks end of stream.
        int read = rXtT9QllJ71Ea7rFnYRhU5().ReadByte();
        if (read >= 0)
        {
            crc = UpdateCrc(crc, read);
        }
        return read;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        // The CRC is updated only after the base write returns, so a write that throws leaves it
        // unchanged.
        base.Write(buffer, offset, count);
        crc = UpdateCrc(crc, buffer, offset, count);
    }

    public override void WriteByte(byte value)
    {
        rXtT9QllJ71Ea7rFnYRhU5().WriteByte(value);
        crc = UpdateCrc(crc, value);
    }

    public void WriteCrc(Stream output)
    {
        // Writes the finished value, not the register, through BinaryIO.biiq. VerifyCrc reads one
        // uint with biip and compares it with the current value, so it must be called after all
        // covered bytes have passed.
        BinaryIO.biiq(output, GetCrcValue());
    }

    public bool VerifyCrc(Stream input)
    {
        return BinaryIO.biip(input) == GetCrcValue();
    }

    /// <summary>
    /// Each byte indexes the table with the low eight bits of crc XOR byte, and that entry is XORed
    /// with crc shifted right by eight. Callers using this directly must start from uint.MaxValue
    /// and XOR the result with uint.MaxValue to match GetCrcValue.
    /// </summary>
    internal static uint UpdateCrc(uint crc, byte[] buffer, int offset, int count)
    {
        for (int i = 0; i < count; i++)
        {
            crc = CrcTable[(crc ^ buffer[offset + i]) & 0xff] ^ (crc >> 8);
        }

        return crc;
    }

    private static uint UpdateCrc(uint crc, int value)
    {
        // The & 0xff keeps only the low eight bits of the combined value, so value is treated as a
        // single byte.
        return CrcTable[(crc ^ value) & 0xff] ^ (crc >> 8);
    }
}

internal sealed partial class FontStyleTable : ProtectedBase
{
    /// <summary>
    /// The first constructor sets most fields; codePageLow through maxContext and the two optical
    /// point sizes stay zero unless the second or third constructor is used.
    /// </summary>
    private readonly ushort typeFlags;
    private readonly byte[] panose;
    private readonly short capHeight;
    private readonly short familyClass;
    private readonly short xHeight;
    private readonly string vendorId;
    private readonly ushort codePageLow;
    private readonly ushort codePageHigh;
    private readonly uint unicodeRange1;
    private readonly uint unicodeRange2;
    private readonly uint unicodeRange3;
    private readonly uint unicodeRange4;
    private readonly ushort breakChar;
    private readonly ushort defaultChar;
    private readonly ushort firstChar;
    private readonly ushort lastChar;
    private readonly ushort lowerOpticalPointSize;
    private readonly ushort maxContext;
    private readonly ushort upperOpticalPointSize;
    private readonly ushort weightClass;
    private readonly ushort widthClass;
    private readonly short averageCharWidth;
    private readonly FontSelectionFlags style;
    private readonly short typoAscender;
    private readonly short typoDescender;
    private readonly short typoLineGap;
    private readonly ushort winAscent;
    private readonly ushort winDescent;
    private readonly short firstCharIndex;
    private readonly short lastCharIndex;
    private readonly short strikeoutSize;
    private readonly short weight;
    private readonly short width;
    private readonly short height;
    private readonly short superscriptXOffset;
    private readonly short superscriptXSize;
    private readonly short superscriptYOffset;
    private readonly short superscriptYSize;

    public FontStyleTable(short averageCharWidth, ushort weightClass, ushort widthClass, ushort typeFlags, short weight, short height, short strikeoutSize, short width, short superscriptXSize, short superscriptYSize, short superscriptXOffset, short superscriptYOffset, short lastCharIndex, short firstCharIndex, short familyClass, byte[] panose, uint unicodeRange1, uint unicodeRange2, uint unicodeRange3, uint unicodeRange4, string vendorId, FontSelectionFlags style, ushort firstChar, ushort lastChar, short typoAscender, short typoDescender, short typoLineGap, ushort winAscent, ushort winDescent)
    {
        this.averageCharWidth = averageCharWidth;
        this.weightClass = weightClass;
        this.widthClass = widthClass;
        this.typeFlags = typeFlags;
        this.weight = weight;
        this.height = height;
        this.strikeoutSize = strikeoutSize;
        this.width = width;
        this.superscriptXSize = superscriptXSize;
        this.superscriptYSize = superscriptYSize;
        this.superscriptXOffset = superscriptXOffset;
        this.superscriptYOffset = superscriptYOffset;
        this.lastCharIndex = lastCharIndex;
        this.firstCharIndex = firstCharIndex;
        this.familyClass = familyClass;
        // The given array is stored, not copied, and the derived constructors pass the same array
        // on, so tables built from one source share it.
        this.panose = panose;
        this.unicodeRange1 = unicodeRange1;
        this.unicodeRange2 = unicodeRange2;
        this.unicodeRange3 = unicodeRange3;
        this.unicodeRange4 = unicodeRange4;
        this.vendorId = vendorId;
        this.style = style;
        this.firstChar = firstChar;
        this.lastChar = lastChar;
        this.typoAscender = typoAscender;
        this.typoDescender = typoDescender;
        this.typoLineGap = typoLineGap;
        this.winAscent = winAscent;
        this.winDescent = winDescent;
    }

    /// <summary>
    /// Copies every field the first constructor sets from source, reading some directly and some
    /// through accessor methods that return the same fields, then adds code pages, heights, default
    /// and break chars, and maxContext.
    /// </summary>
    public FontStyleTable(FontStyleTable source, ushort codePageLow, ushort codePageHigh, short xHeight, short capHeight, ushort defaultChar, ushort breakChar, ushort maxContext) : this(source.averageCharWidth, source.weightClass, source.widthClass, source.typeFlags, source.Weight(), source.Height(), source.StrikeoutSize(), source.Width(), source.SuperscriptXSize(), source.SuperscriptYSize(), source.SuperscriptXOffset(), source.SuperscriptYOffset(), source.LastCharIndex(), source.FirstCharIndex(), source.familyClass, source.panose, source.unicodeRange1, source.unicodeRange2, source.unicodeRange3, source.unicodeRange4, source.vendorId, source.Style(), source.firstChar, source.lastChar, source.TypoAscender(), source.TypoDescender(), source.TypoLineGap(), source.WinAscent(), source.WinDescent())
    {
        this.codePageLow = codePageLow;
        this.codePageHigh = codePageHigh;
        this.xHeight = xHeight;
        this.capHeight = capHeight;
        this.defaultChar = defaultChar;
        this.breakChar = breakChar;
        this.maxContext = maxContext;
    }

    /// <summary>
    /// Chains through the second constructor with source's own values for its extra fields, so only
    /// the optical point sizes are new.
    /// </summary>
    public FontStyleTable(FontStyleTable source, ushort lowerOpticalPointSize, ushort upperOpticalPointSize) : this(source, source.codePageLow, source.codePageHigh, source.xHeight, source.capHeight, source.defaultChar, source.breakChar, source.maxContext)
    {
        this.lowerOpticalPointSize = lowerOpticalPointSize;
        this.upperOpticalPointSize = upperOpticalPointSize;
    }

    public FontSelectionFlags Style()
    {
        return style;
    }

    public short TypoAscender()
    {
        return typoAscender;
    }

    public short TypoDescender()
    {
        return typoDescender;
    }

    public short TypoLineGap()
    {
        return typoLineGap;
    }

    public ushort WinAscent()
    {
        return winAscent;
    }

    public ushort WinDescent()
    {
        return winDescent;
    }

    public short FirstCharIndex()
    {
        return firstCharIndex;
    }

    public short LastCharIndex()
    {
        return lastCharIndex;
    }

    public short StrikeoutSize()
    {
        return strikeoutSize;
    }

    public short Weight()
    {
        return weight;
    }

    public short Width()
    {
        return width;
    }

    public short Height()
    {
        return height;
    }

    public short SuperscriptXOffset()
    {
        return superscriptXOffset;
    }

    public short SuperscriptXSize()
    {
        return superscriptXSize;
    }

    public short SuperscriptYOffset()
    {
        return superscriptYOffset;
    }

    public short SuperscriptYSize()
    {
        return superscriptYSize;
    }

    /// <summary>
    /// Returns null when aiog finds no entry for the string-table key. Otherwise it passes the
    /// reader to the ReadFrom overload that takes a BinaryStreamReader, and the using block
    /// disposes the reader whether that call returns or throws.
    /// </summary>
    public static FontStyleTable? ReadFrom(Archive archive)
    {
        BinaryStreamReader reader;
        if (!archive.aiog(StringTable.bvwc(-1060728762), out reader))
        {
            return null;
        }

        using (reader)
        {
            return ReadFrom(reader);
        }
    }

    /// <summary>
    /// Bit values match the OpenType OS/2 fsSelection flags, so a stored value can combine several,
    /// such as 33 for ITALIC and BOLD.
    /// </summary>
    internal enum FontSelectionFlags : ushort
    {
        ITALIC = 1,
        UNDERSCORE = 2,
        NEGATIVE = 4,
        OUTLINED = 8,
        STRIKEOUT = 16,
        BOLD = 32,
        REGULAR = 64,
        USE_TYPO_METRICS = 128,
        WWS = 256,
        OBLIQUE = 512,
    }
}

internal abstract class ResourceOwner
{
    internal readonly ByteBuffer ownedPrimary;
    internal readonly ByteBuffer ownedSecondary;
    /// <summary>
    /// Each dispose flag decides whether ReleaseOwned releases the matching buffer.
    /// </summary>
    internal readonly bool disposePrimary;
    internal readonly bool disposeSecondary;
    internal readonly bool isEnabledFirst;
    internal readonly bool isEnabledSecond;
    internal readonly bool isEnabledThird;

    internal ResourceOwner(ByteBuffer primary, ByteBuffer secondary, bool disposePrimary, bool disposeSecondary, bool enabledFirst, bool enabledSecond, bool enabledThird, EventHandler<ResourceEventArgs>? changed) : base()
    {
        ownedPrimary = primary;
        ownedSecondary = secondary;
        this.disposePrimary = disposePrimary;
        this.disposeSecondary = disposeSecondary;
        isEnabledFirst = enabledFirst;
        isEnabledSecond = enabledSecond;
        isEnabledThird = enabledThird;
        Changed = changed;
    }

    public event EventHandler<ResourceEventArgs>? Changed;

    internal void RaiseChanged(object? sender, ResourceEventArgs e)
    {
        // The null-conditional call makes raising with no subscribers a no-op; sender is passed
        // through as given rather than fixed to this.
        Changed?.Invoke(sender, e);
    }

    /// <summary>
    /// Calls tza on each buffer whose flag is set; when both fields hold the same object, the
    /// secondary call is skipped. Example: one buffer passed as both with both flags true gets a
    /// single tza call.
    /// </summary>
    internal void ReleaseOwned()
    {
        if (disposePrimary)
        {
            ownedPrimary.tza();
        }

        if (disposeSecondary && (!ReferenceEquals(ownedSecondary, ownedPrimary)))
        {
            ownedSecondary.tza();
        }
    }
}

/// <summary>
/// T must be the derived class itself; Self casts this to T, which throws InvalidCastException if a
/// class names another type as T.
/// </summary>
internal abstract class SelfBase<T> : ObservableBase<T>, erj<T> where T : SelfBase<T>
{
    protected SelfBase() : base() { }

    public T Self
    {
        get => (T)this;
        // The setter always throws InvalidOperationException, so Self can only be read.
        set => throw new InvalidOperationException();
    }

    public void Apply(Action<T> action)
    {
        action(Self);
    }

    /// <summary>
    /// Stores the selector's result and returns true when it is not null, using the is { } pattern.
    /// Example: a selector returning null gives false with result null; for a non-nullable value
    /// type the test is always true.
    /// </summary>
    public bool TryGet<TResult>(Func<T, TResult> selector, [NotNullWhen(true)] out TResult? result)
    {
        return (result = selector(Self)) is { };
    }
}
