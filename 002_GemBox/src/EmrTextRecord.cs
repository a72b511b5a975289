/*
 * Holds the fixed fields, text and spacing values of a text-output record, and writes them to a
 * stream in record layout. Create works out the byte positions: the text starts right after the
 * fixed fields, counted from a given offset, and the spacing values start at the next 4-byte
 * boundary after the text. GetRecordSize and WriteTo size and write the text at one byte per
 * character for the A record types and two for the W types, and throw for any other type.
 * Instances never change after construction, and equality, hashing and Clone all work over the
 * same eight fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class EmrTextRecord : IEquatable<EmrTextRecord>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly BoundedItem bounds;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly uint charCount;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly uint stringOffset;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly RecordOptions options;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IntRect? transform;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly uint bitsOffset;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string text;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly uint[] spacing;

    private EmrTextRecord(BoundedItem bounds, uint charCount, uint stringOffset, RecordOptions options, IntRect? transform, uint bitsOffset, string text, uint[] spacing)
    {
        this.bounds = bounds;
        this.charCount = charCount;
        this.stringOffset = stringOffset;
        this.options = options;
        this.transform = transform;
        this.bitsOffset = bitsOffset;
        this.text = text;
        this.spacing = spacing;
    }

    /// <summary>
    /// Copies field references only, so a copy shares the spacing array with its source.
    /// </summary>
    protected EmrTextRecord(EmrTextRecord original)
    {
        bounds = original.bounds;
        charCount = original.charCount;
        stringOffset = original.stringOffset;
        options = original.options;
        transform = original.transform;
        bitsOffset = original.bitsOffset;
        text = original.text;
        spacing = original.spacing;
    }

    /// <summary>
    /// Equals and GetHashCode compare and hash this type first.
    /// </summary>
    protected Type GetRecordType()
    {
        return typeof(EmrTextRecord);
    }

    public BoundedItem GetBounds()
    {
        return this.bounds;
    }

    public uint GetCharCount()
    {
        return this.charCount;
    }

    public uint GetStringOffset()
    {
        return this.stringOffset;
    }

    public RecordOptions GetOptions()
    {
        return this.options;
    }

    public IntRect? GetTransform()
    {
        return this.transform;
    }

    public uint GetBitsOffset()
    {
        return this.bitsOffset;
    }

    public string GetText()
    {
        return this.text;
    }

    public uint[] GetSpacing()
    {
        return this.spacing;
    }

    /// <summary>
    /// Byte count of the header fields that WriteTo writes before the text, summed in the same
    /// order. Create and GetRecordSize both build on it, so it must track any change to that
    /// header.
    /// </summary>
    private static int GetFixedSize()
    {
        return Unsafe.SizeOf<BoundedItem>() + Unsafe.SizeOf<uint>() + Unsafe.SizeOf<uint>() + Unsafe.SizeOf<RecordOptions>() + Unsafe.SizeOf<IntRect>() + Unsafe.SizeOf<uint>();
    }

    /// <summary>
    /// A types take one byte per character and W types take two, so "abc" gives 3 or 6 bytes. Any
    /// other record type throws DocumentException, just as WriteTo does.
    /// </summary>
    private static int GetTextByteSize(string text, ResourceContext2 type)
    {
        int size2;

        switch (type)
        {
            case ResourceContext2.EMR_EXTTEXTOUTA:
            case ResourceContext2.EMR_POLYTEXTOUTA:
                size2 = text.Length;
                break;
            case ResourceContext2.EMR_EXTTEXTOUTW:
            case ResourceContext2.EMR_POLYTEXTOUTW:
                size2 = text.Length * 2;
                break;
            default:
                throw new DocumentException(ResourceStrings.ResolveString(1898437087));
        }

        return size2;
    }

    /// <summary>
    /// Rounds up to the next multiple of 4: 6 becomes 8, while 8 and 0 stay as they are.
    /// </summary>
    private static int AlignTo4(int size)
    {
        if (size % 4 == 0)
        {
            return size;
        }
        else
        {
            return ((size / 4) + 1) * 4;
        }
    }

    /// <summary>
    /// Adds the header, the text size rounded up to 4, and 4 bytes per spacing value, matching the
    /// layout WriteTo emits. For "Hi" as an A type with two spacing values, the total is header + 4
    /// + 8.
    /// </summary>
    public uint GetRecordSize(ResourceContext2 type)
    {
        int implSize = GetFixedSize();
        int strSize = AlignTo4(GetTextByteSize(GetText(), type));
        int backupSize = GetSpacing().Length * 4;
        return (uint)(implSize + strSize + backupSize);
    }

    /// <summary>
    /// offset is where the fixed fields start, so both stored positions share the origin of offset.
    /// With offset 0 and a 3-character W text, the text starts at the header size and the spacing
    /// starts 8 bytes later (6 rounded up).
    /// </summary>
    public static EmrTextRecord Create(string text, BoundedItem bounds, ResourceContext2 type, int offset, RecordOptions options, uint[] spacing)
    {
        int implSize = GetFixedSize();
        int dataPos = offset + implSize;
        int strSize = GetTextByteSize(text, type);
        int reservePos = dataPos + AlignTo4(strSize);
        // A null spacing argument becomes an empty array.
        return new EmrTextRecord(bounds, (uint)text.Length, (uint)dataPos, options, IntRect.Create(0, 0, 0, 0), (uint)reservePos, text, spacing ?? []);
    }

    /// <summary>
    /// Writes the header in the order GetFixedSize counts it, then the text, zero padding and
    /// spacing. type must match the one given to Create so that the text size agrees with the
    /// stored offsets.
    /// </summary>
    public void WriteTo(Stream stream, ResourceContext2 type)
    {
        BoundedItem recordBounds = GetBounds();
        recordBounds.anhu(stream);
        StreamExtensions5.WriteUInt32(stream, GetCharCount());
        StreamExtensions5.WriteUInt32(stream, GetStringOffset());
        StreamExtensions5.mpl(stream, GetOptions());
        IntRect? recordTransform = GetTransform();
        (recordTransform ?? IntRect.Create(0, 0, 0, 0)).Write(stream);
        StreamExtensions5.WriteUInt32(stream, GetBitsOffset());
        // Position after the header, used below to measure how many text bytes were written. The
        // stream must support reading Position.
        long pos = stream.Position;

        switch (type)
        {
            case ResourceContext2.EMR_EXTTEXTOUTA:
            case ResourceContext2.EMR_POLYTEXTOUTA:
                StreamExtensions5.WriteAsciiString(stream, GetText());
                break;
            case ResourceContext2.EMR_EXTTEXTOUTW:
            case ResourceContext2.EMR_POLYTEXTOUTW:
                StreamExtensions5.WriteUnicodeString(stream, GetText());
                break;
            default:
                throw new DocumentException(ResourceStrings.ResolveString(1898437087));
        }

        // Bytes still needed to reach bitsOffset: the span reserved for text (bitsOffset -
        // stringOffset) minus the bytes the text write produced. If 8 bytes were reserved and 6
        // were written, 2 zero bytes follow.
        long padding = GetBitsOffset() - GetStringOffset() - stream.Position + pos;

        // A zero or negative count writes no padding.
        for (int i = 0; i < padding; i++)
        {
            stream.WriteByte(default);
        }

        StreamExtensions5.WriteUInt32Array(stream, GetSpacing());
    }

    /// <summary>
    /// Wraps the field list from AppendFields in resolved prefix text and a closing brace.
    /// AppendFields returns true here, so a space always comes before the brace.
    /// </summary>
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder(ResourceStrings.ResolveString(1898437115));
        builder.Append(ResourceStrings.ResolveString(1898437097));

        if (this.AppendFields(builder))
        {
            builder.Append(' ');
        }

        builder.Append('}');
        return builder.ToString();
    }

    /// <summary>
    /// EnsureSufficientExecutionStack throws InsufficientExecutionStackException when the stack is
    /// nearly used up, instead of overflowing while nested values format themselves. The spacing
    /// array is appended as an object, so its type name appears rather than its values.
    /// </summary>
    protected bool AppendFields(StringBuilder builder)
    {
        RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append(ResourceStrings.ResolveString(1898437091));
        builder.Append(GetBounds().ToString());
        builder.Append(ResourceStrings.ResolveString(1898438158));
        builder.Append(GetCharCount().ToString());
        builder.Append(ResourceStrings.ResolveString(1898438207));
        builder.Append(GetStringOffset().ToString());
        builder.Append(ResourceStrings.ResolveString(1898438180));
        builder.Append(GetOptions().ToString());
        builder.Append(ResourceStrings.ResolveString(1898438231));
        builder.Append(GetTransform().ToString());
        builder.Append(ResourceStrings.ResolveString(1898438268));
        builder.Append(GetBitsOffset().ToString());
        builder.Append(ResourceStrings.ResolveString(1898438253));
        builder.Append(GetText());
        builder.Append(ResourceStrings.ResolveString(1898438293));
        builder.Append((object)GetSpacing());
        return true;
    }

    public static bool operator !=(EmrTextRecord left, EmrTextRecord right)
    {
        return !(left == right);
    }

    /// <summary>
    /// The reference check covers two nulls. A null left with a non-null right is unequal, and
    /// otherwise Equals decides.
    /// </summary>
    public static bool operator ==(EmrTextRecord left, EmrTextRecord right)
    {
        return (object)left == (object)right || ((object)left != null && left.Equals(right));
    }

    /// <summary>
    /// Hashes the record type and then each field in the same order Equals compares them,
    /// multiplying the running value by a fixed constant at each step. The default comparer hashes
    /// the spacing array by reference, consistent with Equals.
    /// </summary>
    public override int GetHashCode()
    {
        return
        (((((((EqualityComparer<Type>.Default.GetHashCode(this.GetRecordType()) * -1521134295 +
               EqualityComparer<BoundedItem>.Default.GetHashCode(this.bounds)) * -1521134295 +
              EqualityComparer<uint>.Default.GetHashCode(this.charCount)) * -1521134295 +
             EqualityComparer<uint>.Default.GetHashCode(this.stringOffset)) * -1521134295 +
            EqualityComparer<RecordOptions>.Default.GetHashCode(this.options)) * -1521134295 +
           EqualityComparer<IntRect?>.Default.GetHashCode(this.transform)) * -1521134295 +
          EqualityComparer<uint>.Default.GetHashCode(this.bitsOffset)) * -1521134295 +
         EqualityComparer<string>.Default.GetHashCode(this.text)) * -1521134295 +
        EqualityComparer<uint[]>.Default.GetHashCode(this.spacing);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as EmrTextRecord);
    }

    /// <summary>
    /// Compares field by field. The default comparer for uint[] compares array references, so two
    /// records whose spacing arrays hold equal values in different array instances are unequal.
    /// </summary>
    public bool Equals(EmrTextRecord other)
    {
        return (object)this == (object)other
        || ((object)other != null
        && this.GetRecordType() == other.GetRecordType()
        && EqualityComparer<BoundedItem>.Default.Equals(this.bounds, other.bounds)
        && EqualityComparer<uint>.Default.Equals(this.charCount, other.charCount)
        && EqualityComparer<uint>.Default.Equals(this.stringOffset, other.stringOffset)
        && EqualityComparer<RecordOptions>.Default.Equals(this.options, other.options)
        && EqualityComparer<IntRect?>.Default.Equals(this.transform, other.transform)
        && EqualityComparer<uint>.Default.Equals(this.bitsOffset, other.bitsOffset)
        && EqualityComparer<string>.Default.Equals(this.text, other.text)
        && EqualityComparer<uint[]>.Default.Equals(this.spacing, other.spacing));
    }

    /// <summary>
    /// Makes a shallow copy through the copy constructor, so the spacing array is shared.
    /// </summary>
    public EmrTextRecord Clone()
    {
        return new EmrTextRecord(this);
    }
}
