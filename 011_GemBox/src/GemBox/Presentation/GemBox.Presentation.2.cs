using System;

namespace GemBox.Presentation;

internal static class ColorMath
{
    /// <summary>
    /// Packs red, green and blue as an opaque color with alpha 255.
    /// </summary>
    public static int Pack(int a, int b, int c)
    {
        return Pack(255, a, b, c);
    }

    public static int Pack(int a, int b, int c, int d)
    {
        // Each component is masked to 8 bits, so out-of-range inputs wrap instead of spilling into
        // the next byte. Pack(255, 16, 32, 48) gives 0xFF102030, which is negative as an int
        // because alpha fills the top byte.
        return ((a & 255) << 24 | (b & 255) << 16 | (c & 255) << 8 | d & 255);
    }

    // Alpha
    public static int GetAlpha(int a)
    {
        // The shift is arithmetic, so the mask is needed to drop the sign bits a negative packed
        // value carries down.
        return a >> 24 & 255;
    }

    // Red
    public static int GetRed(int a)
    {
        return a >> 16 & 255;
    }

    // Green
    public static int GetGreen(int a)
    {
        return a >> 8 & 255;
    }

    // Blue
    public static int GetBlue(int a)
    {
        return a & 255;
    }

    /// <summary>
    /// Outputs are alpha, red, green and blue in that order; the public overload leaves alpha out.
    /// </summary>
    private static void Split(int a, out int b, out int c, out int d, out int e)
    {
        b = GetAlpha(a);
        c = GetRed(a);
        d = GetGreen(a);
        e = GetBlue(a);
    }

    public static void Split(int a, out int b, out int c, out int d)
    {
        b = GetRed(a);
        c = GetGreen(a);
        d = GetBlue(a);
    }

    /// <summary>
    /// b is clamped to [-1, 1]; -1 gives black and 1 gives white. A zero b returns a untouched,
    /// skipping the rounding of the HSL round trip. Alpha is kept.
    /// </summary>
    public static int AdjustLightness(int a, double b)
    {
        if (b == 0)
            return a;

        Split(a, out int c, out int d, out int e, out int f);
        b = System.Math.Max(-1d, System.Math.Min(1d, b));
        AdjustLightness(ref d, ref e, ref f, b);
        return Pack(c, d, e, f);
    }

    /// <summary>
    /// Negative d scales lightness toward 0, and positive d moves it toward 1 by the same fraction.
    /// With lightness 0.6, d = -0.5 gives 0.3 and d = 0.5 gives 0.8.
    /// </summary>
    private static void AdjustLightness(ref int a, ref int b, ref int c, double d)
    {
        // RGB -> HSL.
        RgbToHsl(ToUnit(a), ToUnit(b), ToUnit(c), out double e, out double f, out double g);

        // Calculate lightness adjustment.
        if (d < 0)
            g *= 1d + d;
        else
            g = g * (1d - d) + d;

        // HSL -> RGB.
        HslToRgb(e, f, g, out double i, out double j, out double k);
        a = ToByte(i);
        b = ToByte(j);
        c = ToByte(k);
    }

    // Removes the gamma correction from a color value.
    public static double SrgbToLinear(double a)
    {
        // Negative and NaN inputs give 0, and inputs of 1 or more give 1. Up to 0.04045 the curve
        // is linear; 0.5 maps to about 0.214.
        if (!(a > 0d))
            return 0d;

        if (a <= 0.04045)
            return a / 12.92;

        if (a < 1.0)
            return System.Math.Pow((a + 0.055) / 1.055, 2.4);

        return 1d;
    }

    // Applies the gamma correction to a color value.
    public static double LinearToSrgb(double a)
    {
        if (!(a > 0d))
            return 0d;

        if (a <= 0.0031308)
            return a * 12.92;

        // 0.4166... is 1/2.4, the inverse of the exponent in SrgbToLinear, so 0.214 maps back to
        // about 0.5.
        if (a < 1.0)
            return 1.055 * System.Math.Pow(a, 0.4166666666666667) - 0.055;

        return 1d;
    }

    /// <summary>
    /// Hue a is a fraction of a turn in [0, 1) and is scaled to six sectors; g is the chroma and h
    /// the middle component. Hue 0, saturation 1 and lightness 0.5 give g = 1 and h = 0, which is
    /// red (1, 0, 0). A hue of 1 or more falls into the last sector.
    /// </summary>
    public static void HslToRgb(double a, double b, double c, out double d, out double e, out double f)
    {
        // Calculate RGB.
        a *= 6d;
        double g = b * (1d - System.Math.Abs(2d * c - 1d));
        double h = g * (1d - System.Math.Abs(a % 2d - 1d));
        d = e = f = 0d;
        if (a < 1d)
        {
            d = g;
            e = h;
            f = 0d;
        }
        else if (a < 2d)
        {
            d = h;
            e = g;
            f = 0d;
        }
        else if (a < 3d)
        {
            d = 0d;
            e = g;
            f = h;
        }
        else if (a < 4d)
        {
            d = 0d;
            e = h;
            f = g;
        }
        else if (a < 5.0)
        {
            d = h;
            e = 0d;
            f = g;
        }
        else
        {
            d = g;
            e = 0d;
            f = h;
        }

        // Add lightness.
        double h2 = c - g / 2d;
        // Adding c - g/2 to every channel centres the result on the lightness. In the red example
        // this offset is 0.5 - 0.5 = 0.
        d = d + h2;
        e = e + h2;
        f = f + h2;
    }

    /// <summary>
    /// The HSL is first converted to gamma-encoded RGB and then linearised.
    /// </summary>
    public static void HslToLinearRgb(double a, double b, double c, out double d, out double e, out double f)
    {
        HslToRgb(a, b, c, out d, out e, out f);

        // Removes the gamma correction:
        d = SrgbToLinear(d);
        e = SrgbToLinear(e);
        f = SrgbToLinear(f);
    }

    // Converts an RGB value to HSL. The alpha is not included.
    public static void RgbToHsl(double a, double b, double c, out double d, out double e, out double f)
    {
        // Calculates the max and min of color values from RGB.
        double g = a, h = a;
        if (b > g) g = b;
        if (c > g) g = c;
        if (b < h) h = b;
        if (c < h) h = c;
        // i is the chroma and j is twice the lightness. i is zero only for gray, which the hue
        // step handles before dividing. Saturation divides by 1 - |j - 1|, which is zero only at
        // lightness 0 or 1, and both of those get saturation 0. Red (1, 0, 0) gives lightness 0.5
        // and saturation 1.
        double i = g - h;
        double j = g + h;

        // Hue.
        if (a == b && b == c)
            d = 0;
        else if (a == g)
            d = (b - c) / i;
        else if (b == g)
            d = (c - a) / i + 2;
        else
            d = (a - b) / i + 4;

        // A negative hue comes from the red sector with blue above green, and it wraps by adding
        // 1. (1, 0, 0.5) gives -0.5 / 6 + 1, about 0.917.
        d = d / 6.0;
        if (d < 0)
            d = d + 1;

        // Lightness.
        f = j / 2;

        // Saturation.
        e = f == 0 || f == 1 ? 0 : i / (1d - System.Math.Abs(j - 1d));
    }

    // Applies the gamma correction and converts to HSL. The alpha is not included.
    public static void SrgbToHsl(double a, double b, double c, out double d, out double e, out double f) => RgbToHsl(LinearToSrgb(a), LinearToSrgb(b), LinearToSrgb(c), out d, out e, out f);

    /// <summary>
    /// Truncating 255 * a + 0.5 rounds to the nearest byte for a in [0, 1], so 0.5 gives 128.
    /// Inputs outside that range are not clamped.
    /// </summary>
    public static int ToByte(double a) => (int)(255d * a + 0.5);

    public static double ToUnit(int a) => a / 255d;
}

/// <summary>
/// Values are written in the host's native byte order, because both branches pick the order
/// BitConverter reports. Output from little- and big-endian hosts therefore differs.
/// </summary>
internal sealed class ByteWriter : System.IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.IO.Stream stream;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly byte[] padding = new byte[4];

    /// <summary>
    /// There is one scratch buffer per instance, so calls on the same instance must not overlap.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] buffer = new byte[4];

    public ByteWriter(System.IO.Stream a)
    {
        stream = a;
    }

    public bool IsHostLittleEndian() => System.BitConverter.IsLittleEndian;

    public long GetPosition() => GetStream().Position;

    public System.IO.Stream GetStream() => stream;

    /// <summary>
    /// Writes four zero bytes as a placeholder and returns their offset for a later PatchUInt32.
    /// The stream must be seekable.
    /// </summary>
    public long ReserveUInt32()
    {
        long position = GetStream().Position;
        Write3(0u);
        return position;
    }

    public void Write4(byte[] a)
    {
        GetStream().Write(a, 0, a.Length);
    }

    public void Write6(System.ReadOnlySpan<byte> a)
    {
        GetStream().Write(a);
    }

    public void Write5(byte a)
    {
        GetStream().WriteByte(a);
    }

    public void Write2(ushort a)
    {
        if (IsHostLittleEndian())
            System.Buffers.Binary.BinaryPrimitives.WriteUInt16LittleEndian(buffer, a);
        else
            System.Buffers.Binary.BinaryPrimitives.WriteUInt16BigEndian(buffer, a);

        GetStream().Write(buffer.AsSpan(0, 2));
    }

    public void Write3(uint a)
    {
        if (IsHostLittleEndian())
            System.Buffers.Binary.BinaryPrimitives.WriteUInt32LittleEndian(buffer, a);
        else
            System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(buffer, a);

        GetStream().Write(buffer.AsSpan(0, 4));
    }

    /// <summary>
    /// Zero bytes pad the data to a multiple of 4. A length of 5 adds 3 bytes; a length of 8 or 0
    /// adds none.
    /// </summary>
    public void WritePadded(System.Span<byte> a)
    {
        GetStream().Write(a);

        // Padding to multiple of 4 bytes
        if (a.Length % 4 is not 0)
            GetStream().Write(padding, 0, 4 - a.Length % 4);
    }

    /// <summary>
    /// Restores the previous position so appending continues where it left off. OverwriteUInt32
    /// instead leaves the position four bytes past a.
    /// </summary>
    public void PatchUInt32(long a, uint b)
    {
        long position = GetStream().Position;
        GetStream().Seek(a, System.IO.SeekOrigin.Begin);
        Write3(b);
        GetStream().Seek(position, System.IO.SeekOrigin.Begin);
    }

    public void OverwriteUInt32(long a, uint b)
    {
        GetStream().Seek(a, System.IO.SeekOrigin.Begin);
        Write3(b);
    }

    /// <summary>
    /// Only flushes. The stream is not closed and stays with whoever supplied it.
    /// </summary>
    public void Dispose()
    {
        GetStream().Flush();
    }
}

internal abstract class PdfWriterBase : ContentWriterBase2
{
    internal PdfWriterBase(IStreamWrapper a, WriterOptions b) : base(a, b)
    {
    }

    protected void WriteReferencedObject(IndirectObject a)
    {
        WriteObject(a.GetValue());
    }

    /// <summary>
    /// The object number, the generation and a closing keyword are each written through WriteToken,
    /// so spacing between them is added as needed.
    /// </summary>
    protected sealed override void WriteReference(ColumnIndex a)
    {
        WriteInt(a.GetNumber());
        WriteInt(a.GetGeneration());
        WriteToken(StringTable.GetString(-1060717377));
    }
}

internal sealed class ValueConverter4 : ResourceListBase<ContentObject2>
{
    internal ValueConverter4(PdfResourceDictionary a) : base(a, PdfResourceDictionary.PatternKey)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override VersionedName GetDefaultName() => PdfResourceDictionary.PatternKey;

    protected override string GetBaseName(ContentObject2 a) => a.GetSignature();

    private protected override ContentObject2 FromValue(PdfValue a) => ContentObject2.FromDictionary(((PdfStream)a).GetDictionary());

    private protected override PdfValue ToValue(ContentObject2 a) => a.GetDictionary().ToPdfValue();

    /// <summary>
    /// Returns null when the entry is acceptable, and otherwise a message. The value must be a
    /// stream, its type, if given, must be XObject, and its subtype must be one of
    /// ContentObject2.AllowedSubtypes.
    /// </summary>
    protected override string? GetNameForIndex(PdfValue a, int b)
    {
        if (a.GetKind() is not ValueKind.Stream)
        {
            return MessageFormatter.FormatQuadLabeled(b, GetDefaultName().GetName(), ValueTypeNames.GetFlagName(a.GetKind()), ValueTypeNames.GetFlagName(ValueKind.Stream));
        }

        PdfDictionary b2 = ((PdfStream)a).GetDictionary();
        PdfObjectType2? b3 = PdfObjectHelper.GetObjectType(b2, false, false, PdfObjectType2.XObject);
        if (b3 is not null and not PdfObjectType2.None and not PdfObjectType2.XObject)
        {
            return MessageFormatter.FormatTagged(b, GetDefaultName().GetName(), PdfObjectType2.XObject);
        }

        b3 = PdfObjectHelper.GetSubtype(b2, true, false, false, ContentObject2.AllowedSubtypes);
        // A subtype equal to the enum default counts as missing.
        if (b3 is null || b3.Value == default(PdfObjectType2))
        {
            return MessageFormatter.FormatSequence(b, GetDefaultName().GetName(), StringTable.GetString(-1060655290), ContentObject2.AllowedSubtypes);
        }

        return null;
    }
}

internal static class SizeCalculator
{
    /// <summary>
    /// Each tag is four bytes packed high byte first, as TagToString reads them back.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly uint[] trueTypeTags =
    {
        1751474532u,
        1651008868u,
        1751672161u,
        1835104368u,
        1330851634u,
        1752003704u,
        1280594760u,
        1447316824u,
        1751412088u,
        1668112752u,
        1718642541u,
        1886545264u,
        1668707360u,
        1819239265u,
        1735162214u,
        1801810542u,
        1851878757u,
        1886352244u,
        1734439792u,
        1346587732u,
        1146308935u
    };

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly uint[] openTypeTags =
    {
        1751474532u,
        1751672161u,
        1835104368u,
        1330851634u,
        1851878757u,
        1668112752u,
        1886352244u,
        1128678944u
    };

    /// <summary>
    /// In these lists the entries flagged true come before those flagged false. This list differs
    /// from trueTypeTagEntries by one extra leading entry.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Collections.Generic.KeyValuePair<uint, bool>[] trueTypeTagEntriesFull =
    {
        new System.Collections.Generic.KeyValuePair<uint, bool>(1668112752u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1735162214u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1751474532u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1751672161u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1752003704u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1819239265u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1835104368u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1668707360u, false),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1718642541u, false),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1886545264u, false),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1330851634u, false)
    };

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Collections.Generic.KeyValuePair<uint, bool>[] trueTypeTagEntries =
    {
        new System.Collections.Generic.KeyValuePair<uint, bool>(1735162214u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1751474532u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1751672161u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1752003704u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1819239265u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1835104368u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1668707360u, false),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1718642541u, false),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1886545264u, false),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1330851634u, false)
    };

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Collections.Generic.KeyValuePair<uint, bool>[] openTypeTagEntries =
    {
        new System.Collections.Generic.KeyValuePair<uint, bool>(1128678944u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1668112752u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1751474532u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1751672161u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1752003704u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1835104368u, true),
        new System.Collections.Generic.KeyValuePair<uint, bool>(1330851634u, false)
    };

    /// <summary>
    /// Bitmap and unknown formats give null, so callers must check before enumerating.
    /// </summary>
    internal static System.Collections.Generic.IEnumerable<uint> GetTags(this FontFormat2 a)
    {
        return a switch
        {
            FontFormat2.TrueType => trueTypeTags,
            FontFormat2.OpenType => openTypeTags,
            FontFormat2.Bitmap or FontFormat2.BitmapApple => null,
            _ => null
        };
    }

    /// <summary>
    /// b selects the full TrueType list and has no effect for OpenType. Other formats give null.
    /// </summary>
    internal static System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<uint, bool>> GetTagEntries(this FontFormat2 a, bool b)
    {
        return a switch
        {
            FontFormat2.TrueType => !b ? trueTypeTagEntries : trueTypeTagEntriesFull,
            FontFormat2.OpenType => openTypeTagEntries,
            _ => null
        };
    }

    /// <summary>
    /// Unknown formats fall back to the TrueType signature.
    /// </summary>
    internal static FontSignature GetSfntVersion(this FontFormat2 a)
    {
        return a switch
        {
            FontFormat2.TrueType => FontSignature._0x00010000,
            FontFormat2.OpenType => FontSignature.OTTO,
            FontFormat2.TrueTypeOpenCollection => FontSignature.ttcf,
            _ => FontSignature._0x00010000
        };
    }

    /// <summary>
    /// In an unchecked context, narrowing keeps only the low bits. ToUInt16(70000) is 4464, and
    /// ToInt32(0x80000000u) is int.MinValue.
    /// </summary>
    internal static ushort ToUInt16(int a)
    {
        return (ushort)a;
    }

    internal static ushort ToUInt16(uint a)
    {
        return (ushort)a;
    }

    internal static int ToInt32(uint a)
    {
        return (int)a;
    }

    internal static int ToInt32(long a)
    {
        return (int)a;
    }

    internal static uint ToUInt32(long a)
    {
        return (uint)a;
    }

    /// <summary>
    /// The high byte becomes the first character, and each byte maps to the char with the same
    /// code, so 0x41424344 gives "ABCD".
    /// </summary>
    internal static string TagToString(uint a)
    {
        return new string(new[] { (char)(byte)(a >> 24), (char)(byte)(a >> 16), (char)(byte)(a >> 8), (char)(byte)a });
    }
}

internal abstract class ContentWriterBase2 : System.IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly WriterOptions options;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private IStreamWrapper source;

    private protected ContentWriterBase2(IStreamWrapper a, WriterOptions b)
    {
        source = a;
        options = b;
    }

    protected abstract void WriteReference(ColumnIndex p0);

    protected abstract void WriteStream(PdfStream p0);

    public WriterOptions GetOptions() => options;

    protected System.IO.Stream GetSourceStream() => source.GetStream();

    /// <summary>
    /// A null source marks the writer as disposed.
    /// </summary>
    protected bool IsDisposed() => source == null;

    protected virtual void WritePrefix(DataNode2 a)
    {
        a.ResetDepth();
    }

    internal long GetSourceLength()
    {
        return source.GetLength();
    }

    protected int GetSourceFirstInt()
    {
        return source.ReadInt32();
    }

    /// <summary>
    /// Reads a 16-bit value widened to int.
    /// </summary>
    protected int GetSourceSecondInt()
    {
        return source.ReadInt16();
    }

    /// <summary>
    /// The old source is disposed, because the writer owns whichever source it holds.
    /// </summary>
    protected void ReplaceSource(IStreamWrapper a)
    {
        source?.Dispose();
        source = a;
    }

    protected void SetSourcePosition(long a)
    {
        source.SetPosition(a);
    }

    /// <summary>
    /// EnsureEol and the spacing helpers decide on separators from this byte.
    /// </summary>
    private byte ReadLastByte() => source.ReadByte();

    protected void WriteByte(byte a)
    {
        source.WriteByte(a);
    }

    protected void WriteSpace()
    {
        WriteByte(32);
    }

    protected void WriteSpaces(int a)
    {
        for (int i = 0; i < a; i++)
        {
            WriteSpace();
        }
    }

    protected void WriteEol()
    {
        // NewLine must hold at least one byte, and only its first two are used.
        byte[] qly = options.NewLine;
        WriteByte(qly[0]);
        if (qly.Length > 1) WriteByte(qly[1]);
    }

    /// <summary>
    /// A one-byte NewLine is replaced by the first byte of ByteClassifier.DefaultEol. A NewLine of
    /// any length other than 1 or 2 writes nothing.
    /// </summary>
    protected void WriteLineBreak()
    {
        byte[] qly = options.NewLine;
        switch (qly.Length)
        {
            case 1:
                WriteByte(ByteClassifier.DefaultEol[0]);
                break;
            case 2:
                WriteByte(qly[0]);
                WriteByte(qly[1]);
                break;
        }
    }

    /// <summary>
    /// A one-byte newline gets a leading space, so the break is two bytes long in both cases. A
    /// NewLine of any other length writes nothing.
    /// </summary>
    protected void WriteLineBreakWithSpace()
    {
        byte[] qly = options.NewLine;
        switch (qly.Length)
        {
            case 1:
                WriteByte(32);
                WriteByte(qly[0]);
                break;
            case 2:
                WriteByte(qly[0]);
                WriteByte(qly[1]);
                break;
        }
    }

    protected void WriteComment(string? a)
    {
        WriteComment(a, (CodecKind)EncodingBase.GetDefault(), false);
    }

    /// <summary>
    /// Writes "%" and the encoded text, and nothing at all for null or empty text. When a3 is true,
    /// CR and LF are written as \r and \n so the comment stays on one line. Otherwise each break
    /// starts a new line with a fresh "%". EnsureEol at the end keeps what follows out of the
    /// comment.
    /// </summary>
    protected void WriteComment(string? a, CodecKind a2, bool a3)
    {
        if (!string.IsNullOrEmpty(a))
        {
            WriteByte(37);
            byte[] b2 = EncodingExtensions.ToBytes(a2, a.AsSpan());
            int b3 = b2.Length;
            for (int i = 0; i < b3; i++)
            {
                byte b6 = b2[i];
                switch (b6)
                {
                    case 10:
                        if (a3)
                        {
                            WriteByte(92);
                            WriteByte(110);
                            continue;
                        }

                        WriteEol();
                        WriteByte(37);
                        continue;
                    case 13:
                        if (a3)
                        {
                            WriteByte(92);
                            WriteByte(114);
                        }
                        else
                        {
                            WriteEol();
                            WriteByte(37);
                        }

                        int b7 = i + 1;
                        if (b7 < b3)
                        {
                            if (b2[b7] == 10)
                            {
                                if (a3)
                                {
                                    WriteByte(92);
                                    WriteByte(110);
                                }
                                else
                                {
                                    // Skips the LF of a CR LF pair, so the pair yields one line
                                    // break and one new "%".
                                    i = b7;
                                }
                            }
                        }

                        continue;
                    default:
                        WriteByte(b6);

                        continue;
                }
            }

            EnsureEol();
        }
    }

    /// <summary>
    /// A space is added only after a regular byte, so two adjacent tokens do not merge. After
    /// whitespace or a delimiter none is added.
    /// </summary>
    protected void WriteSpaceIfNeeded()
    {
        if (ByteClassifier.IsRegular(ReadLastByte()))
            WriteSpace();
    }

    protected void WriteSpaceIfNotDelimiter()
    {
        if (!ByteClassifier.IsDelimiter(ReadLastByte()))
            WriteSpace();
    }

    /// <summary>
    /// A line break is written only when the byte read is neither LF nor CR, so repeated calls do
    /// not add blank lines.
    /// </summary>
    internal void EnsureEol()
    {
        switch (ReadLastByte())
        {
            case 10:
            case 13:
                break;
            default:
                WriteEol();
                break;
        }
    }

    protected void WriteToken(string a)
    {
        WriteToken(a.AsSpan());
    }

    protected void WriteToken(System.ReadOnlySpan<char> a)
    {
        WriteSpaceIfNeeded();
        WriteChars(a);
    }

    protected void WriteLiteral(string a)
    {
        WriteLiteral(a.AsSpan());
    }

    protected void WriteLiteral(System.ReadOnlySpan<char> a)
    {
        EnsureEol();
        WriteChars(a);
    }

    /// <summary>
    /// Each char is narrowed to its low 8 bits, so only characters up to U+00FF are written
    /// unchanged.
    /// </summary>
    private void WriteChars(System.ReadOnlySpan<char> a)
    {
        for (int i = 0; i < a.Length; ++i)
        {
            char char0 = a[i];
            WriteByte((byte)char0);
        }
    }

    private void WriteNull()
    {
        WriteToken(StringTable.GetString(-1060889662));
    }

    protected void WriteBoolean(BooleanValue a)
    {
        WriteToken(a.GetBoolValue() ? StringTable.GetString(-1060646232) : StringTable.GetString(-1060646218));
    }

    protected void WriteNumber(NumericValue a)
    {
        if (a.IsInteger())
        {
            WriteNumeric((PdfInteger)a);
        }
        else
        {
            WriteNumber(a.GetDouble());
        }
    }

    protected void WriteNumber(double a)
    {
        // The value is rounded to NumberPrecision digits, with midpoints going away from zero. It
        // is then written as an int, a long or a formatted double, whichever first holds it
        // exactly. With precision 2, 3.9999 becomes 4 and is written as "4", while 2.499 becomes
        // 2.5.
        double b2 = System.Math.Round(a, options.NumberPrecision, System.MidpointRounding.AwayFromZero);
        int b3 = (int)b2;
        if (b2 == b3)
        {
            WriteInt(b3);
        }
        else
        {
            long b4 = (long)b2;
            if (b2 == b4) WriteLong(b4);
            else
            {
                WriteDouble(b2);
            }
        }
    }

    protected void WriteNumeric(PdfInteger a)
    {
        if (a.IsLong())
        {
            WriteLong(a.GetLong());
        }
        else
        {
            WriteInt(a.GetInt());
        }
    }

    internal void WriteInt(int a)
    {
        WriteInt(a, null);
    }

    protected void WriteInt(int a, string? b)
    {
        System.Span<char> buffer = stackalloc char[32];
        // 32 characters cover any int or long in the default format; the longest is the 20 of
        // long.MinValue. A custom format b that needs more throws InvalidDataException.
        if (!a.TryFormat(buffer, out int charsWritten, b.AsSpan(), System.Globalization.NumberFormatInfo.InvariantInfo)) throw new System.IO.InvalidDataException();
        buffer = buffer.Slice(0, charsWritten);
        WriteToken(buffer);
    }

    internal void WriteLong(long a)
    {
        WriteLong(a, null);
    }

    protected void WriteLong(long a, string? b)
    {
        System.Span<char> buffer = stackalloc char[32];
        if (!a.TryFormat(buffer, out int charsWritten, b.AsSpan(), System.Globalization.NumberFormatInfo.InvariantInfo)) throw new System.IO.InvalidDataException();
        buffer = buffer.Slice(0, charsWritten);
        WriteToken(buffer);
    }

    private void WriteDouble(double a)
    {
        System.Span<char> buffer = stackalloc char[32];
        if (!a.TryFormat(buffer, out int charsWritten, options.NumberFormat.AsSpan(), System.Globalization.NumberFormatInfo.InvariantInfo)) throw new System.IO.InvalidDataException();
        buffer = buffer.Slice(0, charsWritten);
        WriteToken(buffer);

        // A fixed suffix is appended when a double beyond the long range was formatted as 19 or
        // more characters with no decimal point. It follows the digits directly, with no spacing.
        if (buffer.Length >= 19 && buffer.LastIndexOf('.') < 0)
        {
            if (a > long.MaxValue || a < long.MinValue)
            {
                WriteChars(StringTable.GetString(-1061131621));
            }
        }
    }

    /// <summary>
    /// Writes "/" and then the name bytes. Whitespace, delimiters, NUL and "#" itself always become
    /// "#" plus two hex digits, so a space becomes #20. Other bytes outside 33 to 126 are escaped
    /// only when EscapeNonAsciiNames is set. An empty name writes "/" and a space.
    /// </summary>
    protected void WriteName(BinarySequence a)
    {
        WriteByte(47);
        ByteSegment b2 = a.GetSegment();
        if (b2.Start == b2.End)
        {
            WriteSpace();
            return;
        }

        for (int b3 = b2.Start; b3 < b2.End; ++b3)
        {
            byte b4 = b2.Bytes[b3];
            switch (b4)
            {
                case 0:
                case 9:
                case 10:
                case 12:
                case 13:
                case 32:
                case 35:
                case 37:
                case 40:
                case 41:
                case 47:
                case 60:
                case 62:
                case 91:
                case 93:
                case 123:
                case 125:
                    WriteEscapedNameByte(b4);
                    break;
                default:
                    if (b4 is >= 33 and <= 126)
                    {
                        WriteByte(b4);
                    }
                    else if (options.EscapeNonAsciiNames())
                    {
                        WriteEscapedNameByte(b4);
                    }
                    else
                    {
                        WriteByte(b4);
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// The high nibble comes first, so 0x2F becomes "#2F" or "#2f" depending on UseUpperCaseHex.
    /// </summary>
    private void WriteEscapedNameByte(byte a)
    {
        WriteByte(35);
        WriteByte(ByteClassifier.ToHexDigit(a >> 4, options.UseUpperCaseHex()));
        WriteByte(ByteClassifier.ToHexDigit(a & 15, options.UseUpperCaseHex()));
    }

    /// <summary>
    /// Encodings other than Literal and Hexadecimal write nothing.
    /// </summary>
    protected void WriteString(PdfString a)
    {
        ByteSegment b2 = a.GetSegment();
        b2 = TransformStringBytes(b2);
        switch (a.GetEncoding())
        {
            case StringEncoding.Literal:
                WriteLiteralString(b2);
                break;
            case StringEncoding.Hexadecimal:
                WriteHexString(b2, options.UseUpperCaseHex(), false);
                break;
        }
    }

    protected virtual ByteSegment TransformStringBytes(ByteSegment a)
    {
        return a;
    }

    /// <summary>
    /// Backslashes are always doubled and CR is written as \r. Other bytes outside 32 to 126 go out
    /// raw unless EscapeNonPrintableChars is set. In that case LF, TAB, BS and FF get letter
    /// escapes and the rest get octal escapes.
    /// </summary>
    private void WriteLiteralString(ByteSegment a)
    {
        WriteByte(40);
        for (int i = a.Start; i < a.End; ++i)
        {
            byte b2 = a.Bytes[i];
            switch (b2)
            {
                case 40:
                    // An opening parenthesis stays unescaped only when a later closing one
                    // balances it. For "(a)" both stay bare, while a lone "(" becomes \(.
                    if (HasMatchingClose(a, i))
                    {
                        WriteByte(b2);
                    }
                    else
                    {
                        WriteByte(92);
                        WriteByte(b2);
                    }

                    break;
                case 41:
                    // A closing parenthesis stays bare only if an earlier opening one balances it.
                    if (HasMatchingOpen(a, i))
                    {
                        WriteByte(b2);
                    }
                    else
                    {
                        WriteByte(92);
                        WriteByte(b2);
                    }

                    break;
                case 92:
                    WriteByte(92);
                    WriteByte(b2);
                    break;
                case 13:
                    WriteByte(92);
                    WriteByte(114);
                    break;
                default:
                    if (b2 is >= 32 and <= 126)
                    {
                        WriteByte(b2);
                    }
                    else
                    {
                        if (options.EscapeNonPrintableChars())
                        {
                            WriteByte(92);
                            switch (b2)
                            {
                                case 10:
                                    WriteByte(110);
                                    continue;
                                case 9:
                                    WriteByte(116);
                                    continue;
                                case 8:
                                    WriteByte(98);
                                    continue;
                                case 12:
                                    WriteByte(102);
                                    continue;
                                default:
                                    int b3 = b2 & 7;
                                    if (b3 > 0)
                                    {
                                        int b4 = b2 >> 3, b5 = b4 & 7;
                                        if (b5 > 0)
                                        {
                                            int b6 = b4 >> 3, b7 = b6 & 7;
                                            if (b7 > 0)
                                            {
                                                WriteByte(((byte)(b7 + 48)));
                                                WriteByte(((byte)(b5 + 48)));
                                                WriteByte(((byte)(b3 + 48)));
                                            }
                                            else
                                            {
                                                // A leading zero is added when the next byte is an
                                                // octal digit, so a reader does not take that digit
                                                // as part of this escape. Byte 0x0B followed by "5"
                                                // gives \0135; followed by "x" it gives \13x.
                                                if (IsOctalDigitAt(a, i + 1))
                                                {
                                                    WriteByte(48);
                                                }

                                                WriteByte(((byte)(b5 + 48)));
                                                WriteByte(((byte)(b3 + 48)));
                                            }
                                        }
                                        else
                                        {
                                            if (IsOctalDigitAt(a, i + 1))
                                            {
                                                WriteByte(48);
                                                WriteByte(48);
                                            }

                                            WriteByte(((byte)(b3 + 48)));
                                        }
                                    }
                                    else
                                    {
                                        if (IsOctalDigitAt(a, i + 1))
                                        {
                                            WriteByte(48);
                                            WriteByte(48);
                                        }

                                        WriteByte(48);
                                    }

                                    break;
                            }
                        }
                        else
                        {
                            WriteByte(b2);
                        }
                    }

                    continue;
            }
        }

        WriteByte(41);
    }

    private static bool HasMatchingClose(ByteSegment a, int b)
    {
        // The scan starts on the opening parenthesis itself, so depth returns to 0 only at its
        // balancing closer. False means it never closes before the segment end.
        int a2 = 0;
        for (int i = b; i < a.End; ++i)
        {
            switch (a.Bytes[i])
            {
                case 40:
                    ++a2;
                    break;
                case 41:
                    if (--a2 == 0)
                    {
                        return true;
                    }

                    break;
            }
        }

        return false;
    }

    private static bool HasMatchingOpen(ByteSegment a, int b)
    {
        int a2 = 0;
        // The scan starts on the closing parenthesis itself, so depth begins at 1 and reaches 0 at
        // the matching opener.
        for (int i = b; i >= a.Start; --i)
        {
            byte b2 = a.Bytes[i];
            if (b2 != 40)
            {
                if (b2 == 41)
                {
                    ++a2;
                }
            }
            else if (--a2 == 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True only for the bytes "0" to "7" inside the segment.
    /// </summary>
    private static bool IsOctalDigitAt(ByteSegment a, int b)
    {
        if (b < a.End)
        {
            byte b2 = a.Bytes[b];
            return b2 is >= 48 and not > 55;
        }

        return false;
    }

    internal void WriteHexString(ByteSegment a, bool b, bool c)
    {
        WriteByte(60);
        int i, j = a.End - 1;
        i = a.Start;
        for (; i < j; ++i)
        {
            byte b2 = a.Bytes[i];
            WriteByte(ByteClassifier.ToHexDigit(b2 >> 4, b));
            WriteByte(ByteClassifier.ToHexDigit(b2 & 15, b));
        }

        // The last byte is handled apart so that a zero low nibble can be left off, since a
        // missing final digit is read as 0. With padding off, bytes 12 30 give <123>; with
        // PadHexStrings or c set they give <1230>. An empty segment writes <>.
        if (i == a.End - 1)
        {
            byte b3 = a.Bytes[i];
            WriteByte(ByteClassifier.ToHexDigit(b3 >> 4, b));
            int b4 = b3 & 15;
            if (b4 == 0)
            {
                if (options.PadHexStrings || c)
                {
                    WriteByte(ByteClassifier.ToHexDigit(b4, b));
                }
            }
            else
            {
                WriteByte(ByteClassifier.ToHexDigit(b4, b));
            }
        }

        WriteByte(62);
    }

    /// <summary>
    /// No separators are written between elements here.
    /// </summary>
    protected void WriteArray(PdfArray a)
    {
        WritePrefix(a);
        WriteByte(91);
        for (int i = 0; i < a.Count; ++i)
        {
            WriteObject(a[i]);
        }

        WriteByte(93);
    }

    protected virtual void WriteDictionary(PdfDictionary a)
    {
        WritePrefix(a);
        WriteByte(60);
        WriteByte(60);
        using (PdfDictionary.AttributeEnumerator b2 = a.GetEnumerator())
        {
            while (b2.MoveNext())
            {
                NamedValue b3 = b2.Current;
                WriteDictionaryEntry(b3);
            }
        }

        WriteByte(62);
        WriteByte(62);
    }

    protected void WriteDictionaryEntry(NamedValue a)
    {
        WriteName(a.GetName());
        WriteObject(a.GetValue());
    }

    /// <summary>
    /// Indirect objects are written as references, not as their values. Kinds not listed write
    /// nothing.
    /// </summary>
    protected void WriteObject(PdfValue a)
    {
        switch (a.GetKind())
        {
            case ValueKind.Null:
                WriteNull();
                break;
            case ValueKind.Boolean:
                WriteBoolean((BooleanValue)a);
                break;
            case ValueKind.Number:
                WriteNumber((NumericValue)a);
                break;
            case ValueKind.Name:
                WriteName((BinarySequence)a);
                break;
            case ValueKind.String:
                WriteString((PdfString)a);
                break;
            case ValueKind.Array:
                WriteArray((PdfArray)a);
                break;
            case ValueKind.Dictionary:
                WriteDictionary((PdfDictionary)a);
                break;
            case ValueKind.Stream:
                WriteStream((PdfStream)a);
                break;
            case ValueKind.IndirectObject:
                WriteReference(((IndirectObject)a).GetFlags());
                break;
        }
    }

    /// <summary>
    /// The null check makes repeated disposal a no-op.
    /// </summary>
    protected virtual void Dispose4(bool a)
    {
        if (a)
        {
            if (!IsDisposed())
            {
                source.Dispose();
                source = null;
            }
        }
    }

    public void Dispose()
    {
        Dispose4(true);
        System.GC.SuppressFinalize(this);
    }
}
