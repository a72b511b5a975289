/*
 * Internal helpers for the spreadsheet library, mostly independent of one another. They cover
 * character classification against static code-point sets, stream and byte helpers, and a
 * serializer for mixed-type value arrays in two tag layouts. They also cover a read-only layered
 * border view, run handling for a Group 4 fax stream, a fixed-layout text record and a bounds
 * extension over sections. NumericFunction carries the main flow: Evaluate(Expression[], row,
 * column) flattens every argument into doubles through CollectValues, CollectArgument and
 * CollectValue, and hands them to the subclass's Evaluate(double[]). A CodedException raised
 * anywhere in that path becomes the returned error value, and a NaN or infinite result becomes
 * ErrorValue.umy.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using GemBox.Spreadsheet;

/// <summary>
/// Static lookups over code-point sets. Each string or StringBuilder query reads one UTF-16 unit
/// through CharCodeAt and tests membership, so the sets must be filled before the first call or the
/// lookup throws NullReferenceException.
/// </summary>
internal static class BidiDetector
{
    /// <summary>
    /// Code-point sets tested by the queries below; GetSetByName maps a one- to three-letter name
    /// onto one of them.
    /// </summary>
    private static HashSet<int> lSet;

    private static HashSet<int> rSet;

    private static HashSet<int> a2Set1;

    private static HashSet<int> e2Set1;

    private static HashSet<int> e2Set2;

    private static HashSet<int> e2Set3;

    private static HashSet<int> a2Set2;

    private static HashSet<int> c2Set;

    private static HashSet<int> n3Set;

    private static HashSet<int> b2Set;

    private static HashSet<int> bSet;

    private static HashSet<int> sSet;

    private static HashSet<int> w2Set;

    private static HashSet<int> o2Set;

    private static HashSet<int> l3Set1;

    private static HashSet<int> l3Set2;

    private static HashSet<int> r3Set1;

    private static HashSet<int> r3Set2;

    private static HashSet<int> p3Set1;

    private static HashSet<int> l3Set3;

    private static HashSet<int> r3Set3;

    private static HashSet<int> f3Set;

    private static HashSet<int> p3Set2;

    private static IDictionary<string, HashSet<int>> setsByName;

    /// <summary>
    /// GetCharClass walks this in enumeration order and returns the class of the first set holding
    /// the code, so for a code in several sets the first entry enumerated decides.
    /// </summary>
    private static IDictionary<HashSet<int>, BidiClass> classesBySet;

    /// <summary>
    /// Read by IsInLetterSet, IsInSymbolSet and MapChar respectively.
    /// </summary>
    private static HashSet<int> letterSet;

    private static HashSet<int> symbolSet;

    private static Dictionary<int, int> charMap;

    /// <summary>
    /// Dispatches on name length, then on the first character, then compares the whole name with
    /// labels from StringTable. One-letter names need no table lookup. An empty name, a name longer
    /// than three characters, or any unmatched name falls through to the InvalidOperationException
    /// at the end.
    /// </summary>
    private static HashSet<int> GetSetByName(ReadOnlySpan<char> name)
    {
        switch (name.Length)
        {
            case 1:
                switch (name[0])
                {
                    case 'B':
                        return bSet;
                    case 'L':
                        return lSet;
                    case 'R':
                        return rSet;
                    case 'S':
                        return sSet;
                }
                break;
            case 2:
                switch (name[0])
                {
                    case 'A':
                        // When a first letter has several candidates they are compared in order
                        // and the first full match wins.
                        if (name.SequenceEqual(StringTable.GetLabel(-535785508).AsSpan()))
                        {
                            return a2Set1;
                        }
                        if (name.SequenceEqual(StringTable.GetLabel(-535785488).AsSpan()))
                        {
                            return a2Set2;
                        }
                        break;
                    case 'B':
                        if (name.SequenceEqual(StringTable.GetLabel(-535785501).AsSpan()))
                        {
                            return b2Set;
                        }
                        break;
                    case 'C':
                        if (name.SequenceEqual(StringTable.GetLabel(-535592257).AsSpan()))
                        {
                            return c2Set;
                        }
                        break;
                    case 'E':
                        if (name.SequenceEqual(StringTable.GetLabel(-535785515).AsSpan()))
                        {
                            return e2Set1;
                        }
                        if (name.SequenceEqual(StringTable.GetLabel(-535785522).AsSpan()))
                        {
                            return e2Set2;
                        }
                        if (name.SequenceEqual(StringTable.GetLabel(-535785529).AsSpan()))
                        {
                            return e2Set3;
                        }
                        break;
                    case 'O':
                        if (name.SequenceEqual(StringTable.GetLabel(-535566459).AsSpan()))
                        {
                            return o2Set;
                        }
                        break;
                    case 'W':
                        if (name.SequenceEqual(StringTable.GetLabel(-535785700).AsSpan()))
                        {
                            return w2Set;
                        }
                        break;
                }
                break;
            case 3:
                switch (name[0])
                {
                    case 'F':
                        if (name.SequenceEqual(StringTable.GetLabel(-535785653).AsSpan()))
                        {
                            return f3Set;
                        }
                        break;
                    case 'L':
                        if (name.SequenceEqual(StringTable.GetLabel(-535785707).AsSpan()))
                        {
                            return l3Set1;
                        }
                        if (name.SequenceEqual(StringTable.GetLabel(-535785713).AsSpan()))
                        {
                            return l3Set2;
                        }
                        if (name.SequenceEqual(StringTable.GetLabel(-535785689).AsSpan()))
                        {
                            return l3Set3;
                        }
                        break;
                    case 'N':
                        if (name.SequenceEqual(StringTable.GetLabel(-535785495).AsSpan()))
                        {
                            return n3Set;
                        }
                        break;
                    case 'P':
                        if (name.SequenceEqual(StringTable.GetLabel(-535785683).AsSpan()))
                        {
                            return p3Set1;
                        }
                        if (name.SequenceEqual(StringTable.GetLabel(-535785659).AsSpan()))
                        {
                            return p3Set2;
                        }
                        break;
                    case 'R':
                        if (name.SequenceEqual(StringTable.GetLabel(-535785671).AsSpan()))
                        {
                            return r3Set1;
                        }
                        if (name.SequenceEqual(StringTable.GetLabel(-535785677).AsSpan()))
                        {
                            return r3Set2;
                        }
                        if (name.SequenceEqual(StringTable.GetLabel(-535785647).AsSpan()))
                        {
                            return r3Set3;
                        }
                        break;
                }
                break;
        }
        throw new InvalidOperationException();
    }

    /// <summary>
    /// True when the unit is in a2Set1 (the full-width test) or in rSet (the half-width test); the
    /// int overload below checks the same two sets.
    /// </summary>
    public static bool IsEastAsian(string text, int index)
    {
        if (!IsFullWidth(text, index))
        {
            return IsHalfWidth(text, index);
        }
        return true;
    }

    public static bool IsEastAsian(int code)
    {
        if (!a2Set1.Contains(code))
        {
            return rSet.Contains(code);
        }
        return true;
    }

    public static bool IsHalfWidth(string text, int index)
    {
        int item = CharCodeAt(text, index);
        return rSet.Contains(item);
    }

    public static bool IsFullWidth(string text, int index)
    {
        int item = CharCodeAt(text, index);
        return a2Set1.Contains(item);
    }

    public static bool IsAmbiguous(string text, int index)
    {
        int item = CharCodeAt(text, index);
        return n3Set.Contains(item);
    }

    /// <summary>
    /// Accepts 19968 through 19968 + 20991 = 40959 inclusive (0x4E00 to 0x9FFF); for example 19967
    /// gives false and 40959 gives true.
    /// </summary>
    public static bool IsCjkIdeograph(string text, int index)
    {
        int code = CharCodeAt(text, index);
        if (code >= 19968)
        {
            return code <= 40959;
        }
        return false;
    }

    /// <summary>
    /// Returns OtherNeutral when no set in classesBySet holds the code.
    /// </summary>
    public static BidiClass GetCharClass(string text, int index)
    {
        int code = CharCodeAt(text, index);
        foreach (KeyValuePair<HashSet<int>, BidiClass> item in classesBySet)
        {
            if (item.Key.Contains(code))
            {
                return item.Value;
            }
        }
        return BidiClass.OtherNeutral;
    }

    /// <summary>
    /// Yields a single UTF-16 code unit, so a character outside the Basic Multilingual Plane is
    /// seen as two surrogate values, each tested on its own. An out-of-range index throws from the
    /// string indexer.
    /// </summary>
    private static int CharCodeAt(string text, int index)
    {
        return text[index];
    }

    /// <summary>
    /// StringBuilder overloads mirror the string ones exactly and test the same sets.
    /// </summary>
    public static bool IsEastAsian(StringBuilder text, int index)
    {
        if (!IsFullWidth(text, index))
        {
            return IsHalfWidth(text, index);
        }
        return true;
    }

    public static bool IsHalfWidth(StringBuilder text, int index)
    {
        int item = CharCodeAt(text, index);
        return rSet.Contains(item);
    }

    public static bool IsFullWidth(StringBuilder text, int index)
    {
        int item = CharCodeAt(text, index);
        return a2Set1.Contains(item);
    }

    public static bool IsAmbiguous(StringBuilder text, int index)
    {
        int item = CharCodeAt(text, index);
        return n3Set.Contains(item);
    }

    public static BidiClass GetCharClass(StringBuilder text, int index)
    {
        int code = CharCodeAt(text, index);
        foreach (KeyValuePair<HashSet<int>, BidiClass> item in classesBySet)
        {
            if (item.Key.Contains(code))
            {
                return item.Value;
            }
        }
        return BidiClass.OtherNeutral;
    }

    private static int CharCodeAt(StringBuilder text, int index)
    {
        return text[index];
    }

    public static bool IsInLetterSet(char ch)
    {
        return letterSet.Contains(ch);
    }

    public static bool IsInSymbolSet(char ch)
    {
        return symbolSet.Contains(ch);
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for a character with no entry; the mapped
    /// int is cast back to char.
    /// </summary>
    public static char MapChar(char ch)
    {
        return (char)charMap[ch];
    }
}
/// <summary>
/// Static stream and byte helpers; none of them keeps state between calls.
/// </summary>
internal sealed class StreamIO
{
    public StreamIO()
    {
    }

    /// <summary>
    /// Sizes the buffer from stream.Length, so the stream must report a length. Reading starts at
    /// the current position and stops when the buffer is full or Read returns 0. Any bytes left
    /// unread stay zero, so a stream positioned at 10 of 100 yields 90 data bytes followed by 10
    /// zeros.
    /// </summary>
    public static byte[] ReadAllBytes(Stream stream)
    {
        byte[] array = new byte[stream.Length];
        for (int offset = 0, read; offset < array.Length && (read = stream.Read(array, offset, array.Length - offset)) > 0;)
            offset += read;
        return array;
    }

    /// <summary>
    /// Hands back the block's own array from agvj when agvl() holds and agvk() is 0; otherwise it
    /// copies into a fresh array of the requested length through agvd.
    /// </summary>
    public static byte[] ReadBytes(Block block, int length)
    {
        byte[] array;
        if (block.agvl() && block.agvk() == 0)
        {
            array = block.agvj();
        }
        else
        {
            array = new byte[length];
            block.agvd(array);
        }
        return array;
    }

    public static int ReadFully(Stream stream, byte[] buffer)
    {
        return ReadFully(stream, buffer, 0, buffer.Length);
    }

    /// <summary>
    /// Repeats Read until the stream position reaches its length or count bytes have arrived. It
    /// returns the total read, which is below count when the end comes first. Position and Length
    /// are both used, so the stream must support seeking.
    /// </summary>
    public static int ReadFully(Stream stream, byte[] buffer, int offset, int count)
    {
        int total = 0;
        int read;
        while (true)
        {
            read = stream.Read(buffer, offset + total, count - total);
            total += read;
            if (stream.Position == stream.Length)
            {
                break;
            }
            if (total == count)
            {
                break;
            }
        }
        return total;
    }

    public static void CopyStreamTo(Stream source, Stream target)
    {
        byte[] array = new byte[4096];
        // Rewinding means the whole source is copied whatever its position was, so the source must
        // be seekable; data moves in 4096-byte chunks until Read returns 0.
        source.Position = 0L;
        for (int read = source.Read(array, 0, array.Length); read > 0; read = source.Read(array, 0, array.Length))
        {
            target.Write(array, 0, read);
        }
    }

    /// <summary>
    /// Returns whatever Crc32Calculator.ComputeCrc yields for the data; no length is measured here.
    /// </summary>
    public static long GetLength(byte[] data)
    {
        return new Crc32Calculator().ComputeCrc(ref data);
    }

    /// <summary>
    /// A null argument is ignored, and any exception thrown by Close is swallowed so the caller
    /// always continues.
    /// </summary>
    public static void SafeClose(ICloseable closeable)
    {
        if (closeable == null)
        {
            return;
        }
        try
        {
            closeable.Close();
        }
        catch (Exception)
        {
        }
    }
}
/// <summary>
/// TypefaceBase variant that reports keyed lookup support and adds two glyph-key dictionaries to
/// the base state.
/// </summary>
internal sealed class EncodingBuilder : TypefaceBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<GlyphKey, int> primaryGlyphs;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<GlyphKey, int> secondaryGlyphs;

    /// <summary>
    /// These four slots all start at -1.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int firstSlot = -1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int secondSlot = -1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int thirdSlot = -1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int fourthSlot = -1;

    internal EncodingBuilder(Stream stream, Encoding2 encoding, dje_zX6YKES8R2ND7PS7GHYMBN9ESV4QLPXBH277LX8BB_ejd options)
        : base(stream, encoding, options)
    {
    }

    [SpecialName]
    protected override bool SupportsKeyedLookup()
    {
        return true;
    }

    protected override void InitializeState()
    {
        // The base state is set up first; both dictionaries are then replaced with empty ones, so
        // repeating initialization drops earlier entries.
        base.InitializeState();
        primaryGlyphs = new Dictionary<GlyphKey, int>();
        secondaryGlyphs = new Dictionary<GlyphKey, int>();
    }

    protected override ByteRange[] __n01ddadda252e7c4e2ed799f3()
    {
        return base.__n01ddadda252e7c4e2ed799f3();
    }
}
/// <summary>
/// Style value whose base receives StyleFactory.HueRotate(value), while the raw float is kept and
/// returned by GetValue.
/// </summary>
internal sealed class FloatValue2 : StyleBase
{
    private readonly float value;

    public FloatValue2(float value)
        : base(StyleFactory.HueRotate(value))
    {
        this.value = value;
    }

    public float GetValue()
    {
        return value;
    }
}
/// <summary>
/// Serializes arrays of null, bool, double, string and StringFormattable values as a type tag byte
/// followed by a payload. The current layout uses tags 0, 4, 1, 2 and 16 with mostly 8-byte
/// payloads. The legacy layout uses tags 0, 1, 2 and 4 with shorter payloads. Each reader must be
/// paired with the writer of the same layout.
/// </summary>
internal sealed class BinaryIo
{
    private BinaryIo()
    {
    }

    /// <summary>
    /// Reads exactly count tagged values in order; any unknown tag aborts the whole read with an
    /// exception.
    /// </summary>
    public static object[] ReadObjects(IBinaryReader reader, int count)
    {
        object[] array = new object[count];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = ReadObject(reader);
        }
        return array;
    }

    private static object ReadObject(IBinaryReader reader)
    {
        byte type = (byte)reader.ReadByte();
        switch (type)
        {
            // A null still carries an 8-byte payload, which is consumed and dropped to keep the
            // reader aligned with the next tag.
            case 0:
                reader.ReadLong();
                return null;
            case 2:
                return ByteConverter.mwv(reader);
            case 4:
                return ReadBoolean(reader);
            // The 8 payload bytes are read as a 16-bit code, then 16 and 32 bits that are
            // discarded, so only the code survives.
            case 16:
            {
                int code = reader.ReadUShort();
                reader.ReadUShort();
                reader.ReadInt();
                return StringFormattable.FromCode(code);
            }
            case 1:
                return reader.ReadDouble();
            default:
                throw new Exception(StringTable.GetLabel(-535701489) + type + StringTable.GetLabel(-535621368));
        }
    }

    /// <summary>
    /// The 8-byte payload is read as a long and truncated to a byte, and only 0 or 1 is accepted. A
    /// stored 256 truncates to 0 and reads as false, while 2 throws.
    /// </summary>
    private static object ReadBoolean(IBinaryReader reader)
    {
        byte value = (byte)reader.ReadLong();
        switch (value)
        {
            case 0:
                return false;
            case 1:
                return true;
            default:
                throw new Exception(StringTable.GetLabel(-535701461) + value + StringTable.GetLabel(-535621368));
        }
    }

    /// <summary>
    /// Counts one tag byte per item plus each item's payload size. For example, [null, true, 2.5]
    /// gives 3 + 8 + 8 + 8 = 27.
    /// </summary>
    public static int GetSerializedSize(Array values)
    {
        int size = values.Length;
        for (int i = 0; i < values.Length; i++)
        {
            size += GetItemSize(values.GetValue(i));
        }
        return size;
    }

    /// <summary>
    /// Null, bool, double and StringFormattable all take 8 bytes. Anything else is cast to string,
    /// so any other type throws InvalidCastException here.
    /// </summary>
    private static int GetItemSize(object value)
    {
        if (value == null)
        {
            return 8;
        }
        Type type = value.GetType();
        if (type == typeof(bool) || type == typeof(double) || type == typeof(StringFormattable))
        {
            return 8;
        }
        return ByteConverter.mwy((string)value);
    }

    public static void WriteObjects(BiffWriter writer, Array values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            WriteObject(writer, values.GetValue(i));
        }
    }

    /// <summary>
    /// Writes the tag matching the runtime type, then the payload: a zero long for null, 1 or 0 as
    /// a long for bool, the raw double, the ByteConverter string form, or the code as a long for
    /// StringFormattable. Other types throw.
    /// </summary>
    private static void WriteObject(BiffWriter writer, object value)
    {
        if (value == null)
        {
            writer.WriteByte(0);
            writer.WriteLong(0L);
            return;
        }
        if (value is bool)
        {
            bool flag = (bool)value;
            writer.WriteByte(4);
            long longValue = (flag ? 1 : 0);
            writer.WriteLong(longValue);
            return;
        }
        if (value is double)
        {
            double doubleValue = (double)value;
            writer.WriteByte(1);
            writer.WriteDouble(doubleValue);
            return;
        }
        if (value is string)
        {
            string s = (string)value;
            writer.WriteByte(2);
            ByteConverter.mww(writer, s);
            return;
        }
        if (value is StringFormattable)
        {
            StringFormattable formattable = (StringFormattable)value;
            writer.WriteByte(16);
            long code = formattable.GetCode();
            writer.WriteLong(code);
            return;
        }
        throw new Exception(StringTable.GetLabel(-535701428) + value.GetType().Name + StringTable.GetLabel(-535606213));
    }

    public static object[] ReadObjectsLegacy(IBinaryReader reader, int count)
    {
        object[] array = new object[count];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = ReadObjectLegacy(reader);
        }
        return array;
    }

    /// <summary>
    /// In this layout 0 is a double, 1 is a string prefixed by a 16-bit length, 2 is a bool byte
    /// where any non-zero value is true, and 4 is a StringFormattable code byte followed by three
    /// ignored bytes.
    /// </summary>
    private static object ReadObjectLegacy(IBinaryReader reader)
    {
        byte type = (byte)reader.ReadByte();
        switch (type)
        {
            case 0:
                return reader.ReadDouble();
            case 1:
            {
                int length = reader.ReadUShort();
                return ByteConverter.mxc(reader, length);
            }
            case 2:
                return reader.ReadByte() > 0;
            case 4:
            {
                int code = reader.ReadByte();
                reader.ReadByte();
                reader.ReadUShort();
                return StringFormattable.FromCode(code);
            }
            default:
                throw new Exception(StringTable.GetLabel(-535701489) + type + StringTable.GetLabel(-535621368));
        }
    }

    public static void WriteObjectsLegacy(BiffWriter writer, Array values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            WriteObjectLegacy(writer, values.GetValue(i));
        }
    }

    /// <summary>
    /// Legacy writer. A null value emits no bytes at all, not even a tag.
    /// </summary>
    private static void WriteObjectLegacy(BiffWriter writer, object value)
    {
        if (value == null)
        {
            return;
        }
        if (value is bool)
        {
            bool flag = (bool)value;
            writer.WriteByte(2);
            int intValue = (flag ? 1 : 0);
            writer.WriteByte((byte)intValue);
            return;
        }
        if (value is double)
        {
            double doubleValue = (double)value;
            writer.WriteByte(0);
            writer.WriteDouble(doubleValue);
            return;
        }
        if (value is string)
        {
            string s = (string)value;
            writer.WriteByte(1);
            ByteConverter.mxd(writer, s);
            return;
        }
        if (value is StringFormattable)
        {
            StringFormattable formattable = (StringFormattable)value;
            // Tag, code byte, then one zero byte and a zero short, giving the four payload bytes
            // the legacy reader consumes.
            writer.WriteByte(4);
            writer.WriteByte(formattable.GetCode());
            writer.WriteByte(0);
            writer.WriteShort(0);
            return;
        }
        throw new Exception(StringTable.GetLabel(-535701428) + value.GetType().Name + StringTable.GetLabel(-535606213));
    }
}
/// <summary>
/// Read-only border view that layers an ordered list of overrides over a base provider. Lookups
/// consult overrides first in list order and fall back to the base; every setter throws
/// NotSupportedException.
/// </summary>
internal sealed class LayeredStyleProvider : IBorderProvider, IAnnotationHolder
{
    private readonly IBorderProvider baseProvider;

    private readonly List<StyleOverrides> overrides;

    public LayeredStyleProvider(List<StyleOverrides> overrides, IBorderProvider baseProvider)
    {
        this.baseProvider = baseProvider;
        this.overrides = overrides;
    }

    [SpecialName]
    public bool __nedf172dad52a98d60e914024()
    {
        return baseProvider.__nedf172dad52a98d60e914024();
    }

    [SpecialName]
    public SpreadsheetColorScheme GetAppearance()
    {
        return baseProvider.GetAppearance();
    }

    /// <summary>
    /// The first non-null override decides and its GetAlignment result is returned as is, even when
    /// that result is null. Only when every entry is null does the base answer.
    /// </summary>
    public CellBorders2 GetValue()
    {
        foreach (StyleOverrides item in overrides)
        {
            if (item != null)
            {
                return item.GetAlignment();
            }
        }
        return baseProvider.GetValue();
    }

    public void SetValue(CellBorders2 value)
    {
        throw new NotSupportedException(StringTable.GetLabel(-535163125));
    }

    /// <summary>
    /// For the requested side, the first override whose borders exist and hold a value for that
    /// side wins; otherwise the base provider's GetIndividualBorder answers.
    /// </summary>
    public CellBorder2? GetIndividualBorder(IndividualBorder border)
    {
        foreach (StyleOverrides item in overrides)
        {
            CellBorders2 borders = item.GetAlignment();
            CellBorder2? result = borders?[border];
            if (result.HasValue)
            {
                return result;
            }
        }
        return baseProvider.GetIndividualBorder(border);
    }

    /// <summary>
    /// Same layering as GetIndividualBorder, but the fallback goes to the base provider's
    /// GetIndividualBorderValue instead.
    /// </summary>
    public CellBorder2? GetIndividualBorderValue(IndividualBorder border)
    {
        foreach (StyleOverrides item in overrides)
        {
            CellBorders2 borders = item.GetAlignment();
            CellBorder2? result = borders?[border];
            if (result.HasValue)
            {
                return result;
            }
        }
        return baseProvider.GetIndividualBorderValue(border);
    }

    public void SetIndividualBorder(IndividualBorder border, CellBorder2? value)
    {
        throw new NotSupportedException(StringTable.GetLabel(-535163125));
    }

    public void SetMultipleBorders(MultipleBorders borders, CellBorder2? value)
    {
        throw new NotSupportedException(StringTable.GetLabel(-535163125));
    }
}
/// <summary>
/// Stream reporting CCITT Group 4 fax compression; it finds pixel runs in a row and writes run
/// lengths as codes.
/// </summary>
internal sealed class FaxDecoderStream : eud
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IMemoryOwner<byte> rowBuffer;

    public FaxDecoderStream(Stream stream, MemoryAllocator allocator, int width, int height)
        : base(stream, allocator, width, height)
    {
    }

    [SpecialName]
    public override Codec Compression()
    {
        return Codec.CcittGroup4Fax;
    }

    protected override void __nddda35425d93136445f748a1(bool disposing)
    {
        // The row buffer is disposed only if one was assigned, and the base disposal always runs
        // afterwards.
        IMemoryOwner<byte> memoryOwner = rowBuffer;
        memoryOwner?.Dispose();
        base.__nddda35425d93136445f748a1(disposing);
    }

    /// <summary>
    /// Returns the index of the first byte after start that differs from color, or from row[start]
    /// when color is null. It returns row.Length when start is past the end or the run reaches the
    /// end. For row [0,0,1] with start 0 and no color the result is 2.
    /// </summary>
    private uint FindRunEnd(Span<byte> row, uint start, byte? color)
    {
        if ((long)start >= row.Length)
        {
            return (uint)row.Length;
        }
        byte value = color ?? row[(int)start];
        for (int i = (int)start; i < row.Length; i++)
        {
            if (row[i] != value)
            {
                return (uint)i;
            }
        }
        return (uint)row.Length;
    }

    /// <summary>
    /// Seven pairs whose first components run 7, 6, 3, 1, 3, 6, 7, mirrored around the fourth
    /// entry.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly (uint, uint)[] modeCodes = new (uint, uint)[]
    {
        (7u, 3u),
        (6u, 3u),
        (3u, 3u),
        (1u, 1u),
        (3u, 2u),
        (6u, 2u),
        (7u, 2u)
    };

    /// <summary>
    /// Lengths above 63 are emitted as repeated make-up chunks: aybp picks the chunk, aybr gives
    /// its code and bit count, and aybt writes it. The remainder, at most 63, is then written as
    /// one final code from aybq. The white flag selects the colour's code set in both lookups.
    /// </summary>
    private void WriteRunLength(uint length, bool white, Span<byte> output)
    {
        while (length > 63)
        {
            uint makeUp = aybp(length);
            uint codeLength;
            uint code = aybr(makeUp, out codeLength, white);
            aybt(codeLength, code, output);
            length -= makeUp;
        }
        uint lastCodeLength;
        uint lastCode = aybq(length, out lastCodeLength, white);
        aybt(lastCodeLength, lastCode, output);
    }
}
/// <summary>
/// Record whose type must equal 13, holding a text value followed by a zero uint and a zero ushort;
/// its declared length is kept at 10 plus the text length.
/// </summary>
internal sealed class TextRecord8 : PacketBase<TextRecord8>, fep
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string text;

    public TextRecord8()
        : base(typeConstraint, lengthConstraint)
    {
    }

    /// <summary>
    /// The type field must equal 13 and the length field may take any value; both reserved fields
    /// must be zero.
    /// </summary>
    private static readonly Constraint<ushort>.EqualsConstraint typeConstraint = new Constraint<ushort>.EqualsConstraint(StringTable.GetLabel(-535780343), (ushort)13);

    private static readonly Constraint<uint>.AnyConstraint lengthConstraint = new Constraint<uint>.AnyConstraint(StringTable.GetLabel(-535362227));

    private static readonly Constraint<uint>.EqualsConstraint reservedConstraint1 = new Constraint<uint>.EqualsConstraint(StringTable.GetLabel(-535150320), 0u);

    private static readonly Constraint<ushort>.EqualsConstraint reservedConstraint2 = new Constraint<ushort>.EqualsConstraint(StringTable.GetLabel(-535150336), (ushort)0);

    public string GetText()
    {
        return text;
    }

    /// <summary>
    /// Stores the text and sets the declared length to 10 + value.Length, so "abc" gives 13. A null
    /// value throws NullReferenceException after the text field has already been assigned.
    /// </summary>
    public void SetText(string value)
    {
        text = value;
        __nf6f16cca7407e502e28fede7((uint)(10 + value.Length));
    }

    protected override void WriteBody(BinaryStringWriter writer)
    {
        // Text first, then the zero uint and zero ushort from the reserved constraints, in that
        // fixed order.
        writer.agrt(GetText(), null, true, false, 1);
        writer.Write(reservedConstraint1.GetValue());
        writer.Write(reservedConstraint2.GetValue());
    }

    public static TextRecord8 Create(string value)
    {
        TextRecord8 record = new TextRecord8();
        record.__ndccf301c81e3155bfbf81659(typeConstraint.GetValue());
        record.SetText(value);
        return record;
    }

    /// <summary>
    /// The explicit length of 10 is immediately set again by SetText with an empty string, which
    /// also yields 10.
    /// </summary>
    public static TextRecord8 CreateEmpty()
    {
        TextRecord8 record = new TextRecord8();
        record.__ndccf301c81e3155bfbf81659(typeConstraint.GetValue());
        record.__nf6f16cca7407e502e28fede7(10u);
        record.SetText(string.Empty);
        return record;
    }

    /// <summary>
    /// Copies the type and length, but SetText then recomputes the length from the text, so the
    /// clone always ends with 10 plus the text length.
    /// </summary>
    public override TextRecord8 Clone()
    {
        TextRecord8 record = new TextRecord8();
        record.__ndccf301c81e3155bfbf81659(__na48369a01a62622a60d906ce());
        record.__nf6f16cca7407e502e28fede7(__nd7d57639a29264d22e2aadb4());
        record.SetText(GetText());
        return record;
    }
}
internal static class BoundsExtensions2
{
    /// <summary>
    /// Takes the minimum and maximum of each section's xtg and xth values and passes them as (minX,
    /// minY, maxX, maxY). Sections at (2,5) and (7,1) give (2,1,7,5). An empty list passes
    /// int.MaxValue and int.MinValue unchanged.
    /// </summary>
    public static RectL ComputeBounds(this IReadOnlyList<DataSection> sections)
    {
        int minX = int.MaxValue;
        int maxX = int.MinValue;
        int minY = int.MaxValue;
        int maxY = int.MinValue;
        foreach (DataSection item in sections)
        {
            if (minX > item.xtg())
            {
                minX = item.xtg();
            }
            if (maxX < item.xtg())
            {
                maxX = item.xtg();
            }
            if (minY > item.xth())
            {
                minY = item.xth();
            }
            if (maxY < item.xth())
            {
                maxY = item.xth();
            }
        }
        return RectL.cdhl(minX, minY, maxX, maxY);
    }
}
internal sealed class ArrayFunction3 : ArrayFunctionBase
{
    public ArrayFunction3()
    {
    }

    /// <summary>
    /// With no values it throws a CodedException carrying ErrorValue.umu instead of calling ausf on
    /// an empty array.
    /// </summary>
    protected internal override double Evaluate(double[] values)
    {
        if (values.Length < 1)
        {
            throw new CodedException(ErrorValue.umu);
        }
        return MathFunctions2.ausf(values);
    }
}
/// <summary>
/// Base for formula functions that work on a flat list of doubles. The two constructor flags decide
/// whether booleans reached through references are counted and whether blank cells count as zero.
/// </summary>
internal abstract class NumericFunction : CalcFunctionBase
{
    private bool countReferencedBooleans;

    private bool blanksAsZero;

    /// <summary>
    /// Up to 30 arguments are accepted by default; CollectValues throws
    /// CodedException.CreateDefault() when a call passes more.
    /// </summary>
    protected virtual int GetMaxArgs()
    {
        return 30;
    }

    /// <summary>
    /// When this returns true, which is the default, cells flagged by the range predicate are
    /// collected too; subclasses return false to skip them.
    /// </summary>
    public virtual bool IncludesHiddenCells()
    {
        return true;
    }

    /// <summary>
    /// Flattens one argument into the collector. Types are tested in a fixed order: ICellPosition,
    /// then IRange, then ReferenceValue, then any other expression. An argument matching an earlier
    /// test is never handled by a later branch, and only the last branch marks values as direct
    /// rather than referenced.
    /// </summary>
    private void CollectArgument(Expression argument, ValueCollector collector)
    {
        if (argument is ICellPosition)
        {
            ICellPosition position = (ICellPosition)argument;
            int sheet = position.__n288796d7040b67276feb6dcf();
            // Walks sheets from the first to the last index inclusive and, within each sheet,
            // every column then every row, so values arrive column by column.
            while (sheet <= position.__nbef96e6da5696cfa652c7ed4())
            {
                int rowCount = position.__n8f46ca9a91c880aa6d72f76f();
                int columnCount = position.__nc0b8d37c6f2aec5ff772d7c5();
                for (int i = 0; i < columnCount; i++)
                {
                    for (int j = 0; j < rowCount; j++)
                    {
                        Expression cell = position.__n17a28318c0858191f221a22d(sheet, i, j);
                        // Without hidden cells, positions for which the predicate returns true are
                        // left out.
                        if (IncludesHiddenCells() || !position.__n06e26b84b64a26cb4a3118c2(i, j))
                        {
                            CollectValue(cell, true, collector);
                        }
                    }
                }
                sheet++;
            }
            return;
        }
        if (argument is IRange)
        {
            IRange range = (IRange)argument;
            int rowCount = range.GetRowCount();
            int columnCount = range.GetColumnCount();
            for (int k = 0; k < columnCount; k++)
            {
                for (int l = 0; l < rowCount; l++)
                {
                    Expression cell = range.GetCell(k, l);
                    if (IncludesHiddenCells() || !range.IsSet(k, l))
                    {
                        CollectValue(cell, true, collector);
                    }
                }
            }
        }
        else if (argument is ReferenceValue)
        {
            ReferenceValue reference = (ReferenceValue)argument;
            for (int m = reference.FirstIndex(); m <= reference.__nbef96e6da5696cfa652c7ed4(); m++)
            {
                CollectValue(reference.GetItem(m), true, collector);
            }
        }
        else
        {
            // A value given directly is collected with fromReference false, which lets booleans
            // and numeric strings count.
            CollectValue(argument, false, collector);
        }
    }

    /// <summary>
    /// Adds zero or one double for a single value. A null value throws ArgumentException. An error
    /// value throws a CodedException carrying it, and an unexpected type throws
    /// InvalidOperationException, which Evaluate does not catch.
    /// </summary>
    private void CollectValue(Expression value, bool fromReference, ValueCollector collector)
    {
        if (value == null)
        {
            throw new ArgumentException(StringTable.GetLabel(-535693156));
        }
        // Booleans given directly always count; booleans from references count only when
        // countReferencedBooleans is set.
        if (value is BooleanOperand)
        {
            if (!fromReference || countReferencedBooleans)
            {
                BooleanOperand operand = (BooleanOperand)value;
                collector.Add(operand.ToDouble());
            }
            return;
        }
        if (value is NumberValue)
        {
            NumberValue number = (NumberValue)value;
            collector.Add(number.__nc44a2bf926abe932e012c31d());
            return;
        }
        // Strings count only when given directly. They are parsed, and a NaN parse result throws a
        // CodedException carrying ErrorValue.umv, while strings reached through references are
        // skipped silently.
        if (value is StringPtg)
        {
            if (!fromReference)
            {
                StringPtg text = (StringPtg)value;
                double parsed = ValueConverter3.ParseDouble(text.GetName());
                if (double.IsNaN(parsed))
                {
                    throw new CodedException(ErrorValue.umv);
                }
                collector.Add(parsed);
            }
            return;
        }
        if (value is ErrorValue)
        {
            throw new CodedException((ErrorValue)value);
        }
        // Compared by reference with the shared blank value: it adds 0.0 only when blanksAsZero is
        // set and is skipped otherwise.
        if (value == BlankCellValue.bolx)
        {
            if (blanksAsZero)
            {
                collector.Add(0.0);
            }
            return;
        }
        throw new InvalidOperationException(StringTable.GetLabel(-535697113) + value.GetType() + StringTable.GetLabel(-535621368));
    }

    protected double[] CollectValues(Expression[] arguments)
    {
        if (arguments.Length > GetMaxArgs())
        {
            throw CodedException.CreateDefault();
        }
        ValueCollector collector = new ValueCollector();
        int i = 0;
        for (int count = arguments.Length; i < count; i++)
        {
            CollectArgument(arguments[i], collector);
        }
        return collector.ToArray();
    }

    /// <summary>
    /// Null or empty input counts as rectangular. A null first row, any later null row or any row
    /// of different length gives false, so [[1,2],[3]] is false and [[1,2],[3,4]] is true.
    /// </summary>
    protected static bool AreRectangular(double[][] rows)
    {
        if (rows == null || rows.Length < 1)
        {
            return true;
        }
        if (rows[0] == null)
        {
            return false;
        }
        int rowCount = rows.Length;
        int width = rows[0].Length;
        for (int i = 1; i < rowCount; i++)
        {
            double[] array = rows[i];
            if (array == null)
            {
                return false;
            }
            if (width != array.Length)
            {
                return false;
            }
        }
        return true;
    }

    protected NumericFunction(bool countReferencedBooleans, bool blanksAsZero)
    {
        this.countReferencedBooleans = countReferencedBooleans;
        this.blanksAsZero = blanksAsZero;
    }

    /// <summary>
    /// Shared zero-length result returned whenever nothing was collected.
    /// </summary>
    private static double[] emptyValues = new double[0];

    /// <summary>
    /// Collects all argument values and runs the subclass's calculation on them. A CodedException
    /// from either step is turned into its error value and returned. A NaN or infinite result
    /// becomes ErrorValue.umy; anything else is wrapped in a NumberValue.
    /// </summary>
    public Expression Evaluate(Expression[] arguments, int row, int column)
    {
        double result;
        try
        {
            double[] values = CollectValues(arguments);
            result = Evaluate(values);
        }
        catch (CodedException exception)
        {
            return exception.Error();
        }
        if (double.IsNaN(result) || double.IsInfinity(result))
        {
            return ErrorValue.umy;
        }
        return new NumberValue(result);
    }

    protected internal abstract double Evaluate(double[] values);

    /// <summary>
    /// Growable double buffer. It starts with room for 8, and ToArray returns an exact-length copy
    /// or the shared empty array when nothing was added.
    /// </summary>
    private sealed class ValueCollector
    {
        private double[] items;

        private int count;

        public ValueCollector()
        {
            items = new double[8];
            count = 0;
        }

        public double[] ToArray()
        {
            if (count < 1)
            {
                return NumericFunction.emptyValues;
            }
            double[] array = new double[count];
            Array.Copy(items, 0, array, 0, count);
            return array;
        }

        public void AddRange(double[] values)
        {
            int length = values.Length;
            EnsureCapacity(count + length);
            Array.Copy(values, 0, items, count, length);
            count += length;
        }

        /// <summary>
        /// Grows to 1.5 times the needed size rather than the current size. Adding the ninth value
        /// needs 9 and grows to 13; adding 10 values to 8 needs 18 and grows to 27.
        /// </summary>
        private void EnsureCapacity(int capacity)
        {
            if (capacity > items.Length)
            {
                double[] array = new double[capacity * 3 / 2];
                Array.Copy(items, 0, array, 0, count);
                items = array;
            }
        }

        public void Add(double value)
        {
            EnsureCapacity(count + 1);
            items[count] = value;
            count++;
        }
    }
}
