/*
 * Describes two PDF content-stream operators and an abstract block header. Each operator class
 * reports a fixed category, group and numeric code, parses its operands through OperandParser, and
 * on writing calls one method on the IGraphicsContext it is given. BlockHeader holds a block type,
 * version, header size and data length. It serializes these fields in that order and pads with
 * zero bytes up to the header size. It also gives value equality, a hash code keyed on a per-type
 * key, a debug string and deconstruction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class PathPaintingOperation : IRenderContext
{
    public PdfOperator GetCategory()
    {
        return PdfOperator.F;
    }

    public OperatorGroup GetGroup()
    {
        return OperatorGroup.PathPainting;
    }

    public int GetCode()
    {
        return 143;
    }

    /// <summary>
    /// Ignores the operands and only calls SaveState on the writer.
    /// </summary>
    public void WriteOperands(OperandList operands, IGraphicsContext writer)
    {
        writer.SaveState();
    }

    public OperationResult ParseOperand(OperandList operands)
    {
        return OperandParser.ParseNone((IRenderContext)this, operands);
    }
}

internal sealed class TextStateOperation : IRenderContext
{
    public PdfOperator GetCategory()
    {
        return PdfOperator.Tr;
    }

    public OperatorGroup GetGroup()
    {
        return OperatorGroup.TextState;
    }

    public int GetCode()
    {
        return 252;
    }

    /// <summary>
    /// Expects operands[0] to be a PdfInteger; any other operand type makes the cast throw
    /// InvalidCastException.
    /// </summary>
    public void WriteOperands(OperandList operands, IGraphicsContext writer)
    {
        writer.SetBlendMode(((PdfInteger)operands[0]).GetValue());
    }

    public OperationResult ParseOperand(OperandList operands)
    {
        return OperandParser.ParseInteger(this, operands);
    }
}

/// <summary>
/// Only the block type is fixed after construction; version, header size and data length can be
/// changed through the setters.
/// </summary>
internal abstract class BlockHeader : IEquatable<BlockHeader>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ElementType _blockType;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort _version;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint _headerSize;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint _dataLength;

    protected BlockHeader(ElementType blockType, ushort version, uint headerSize, uint dataLength)
    {
        _blockType = blockType;
        _version = version;
        _headerSize = headerSize;
        _dataLength = dataLength;
    }

    /// <summary>
    /// Copy constructor used by derived CloneBlock implementations; it copies all four header
    /// fields.
    /// </summary>
    protected BlockHeader(BlockHeader source)
    {
        _blockType = source._blockType;
        _version = source._version;
        _headerSize = source._headerSize;
        _dataLength = source._dataLength;
    }

    /// <summary>
    /// Derived types can return their own type here, so Equals and GetHashCode tell them apart from
    /// a base header that has the same field values.
    /// </summary>
    protected virtual Type GetTypeKey()
    {
        return typeof(BlockHeader);
    }

    public ElementType BlockType()
    {
        return _blockType;
    }

    public ushort Version()
    {
        return _version;
    }

    /// <summary>
    /// The hash code depends on this value, so changing it while the header is a key in a hash set
    /// or dictionary leaves it unfindable.
    /// </summary>
    public void SetVersion(ushort value)
    {
        _version = value;
    }

    public uint HeaderSize()
    {
        return _headerSize;
    }

    public void SetHeaderSize(uint value)
    {
        _headerSize = value;
    }

    public uint DataLength()
    {
        return _dataLength;
    }

    public void SetDataLength(uint value)
    {
        _dataLength = value;
    }

    public abstract BlockHeader CloneBlock();

    public virtual void Accept(RecordBase visitor)
    {
    }

    /// <summary>
    /// HeaderSize is written as stored and not recomputed, so it must already match the intended
    /// layout before this runs.
    /// </summary>
    public virtual void WriteTo(Stream output)
    {
        BinaryIO.WriteStruct<ElementType>(output, BlockType());
        BinaryIO.WriteUInt16(output, Version());
        BinaryIO.WriteUInt32(output, HeaderSize());
        BinaryIO.WriteUInt32(output, DataLength());
        // Sizes of 12 or less add no padding, so the header is just the four fields.
        if (HeaderSize() > 12U)
        {
            WritePadding(output);
        }
    }

    /// <summary>
    /// Writes HeaderSize - 12 zero bytes in chunks of at most 1024 from a cleared stack buffer; for
    /// example a header size of 2060 gives 2048 bytes as two 1024-byte writes.
    /// </summary>
    protected virtual void WritePadding(Stream a)
    {
        Int32 azSize = (Int32)HeaderSize() - 12;
        Span<byte> buffer = stackalloc byte[1024];
        buffer.Clear();
        while (azSize > 0)
        {
            Int32 sliceLength = Math.Min(azSize, buffer.Length);
            a.Write(buffer.Slice(0, sliceLength));
            azSize -= sliceLength;
        }
    }

    // Formats the object for debugging purposes.
    public override string ToString()
    {
        // AppendFields returning true adds a space before the closing brace; an override can
        // return false to leave it out.
        StringBuilder info = new StringBuilder("{");
        info.Append("AzRectangleBounds = ");
        if (AppendFields(info))
        {
            info.Append(' ');
        }
        info.Append('}');
        return info.ToString();
    }

    protected virtual Boolean AppendFields(StringBuilder a)
    {
        // Throws InsufficientExecutionStackException when the stack is nearly used up, which
        // guards overrides that format nested values recursively.
        RuntimeHelpers.EnsureSufficientExecutionStack();
        a.Append("RectangleBounds = ");
        a.Append(BlockType().ToString());
        a.Append(", AzSampleCount = ");
        a.Append(Version().ToString());
        a.Append(", AzSize = ");
        a.Append(HeaderSize().ToString());
        a.Append(", Result = ");
        a.Append(DataLength().ToString());
        return true;
    }

    public static Boolean operator !=(BlockHeader a, BlockHeader b)
    {
        return !(a == b);
    }

    /// <summary>
    /// Two null references are equal; otherwise a non-null left side decides through Equals, which
    /// returns false for a null right side.
    /// </summary>
    public static Boolean operator ==(BlockHeader a, BlockHeader b)
    {
        return (Object?)a == (Object?)b ||
               (Object?)a is not null && a.Equals(b);
    }

    /// <summary>
    /// Mixes the type key and the four fields with the constant -1521134295, letting overflow wrap.
    /// It uses the same members as Equals, so equal headers hash alike.
    /// </summary>
    public override Int32 GetHashCode()
    {
        var hashCode = EqualityComparer<Type>.Default.GetHashCode(GetTypeKey());
        hashCode = hashCode * -1521134295 + EqualityComparer<ElementType>.Default.GetHashCode(_blockType);
        hashCode = hashCode * -1521134295 + EqualityComparer<ushort>.Default.GetHashCode(_version);
        hashCode = hashCode * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(_headerSize);
        hashCode = hashCode * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(_dataLength);
        return hashCode;
    }

    public override Boolean Equals(Object? a)
    {
        return Equals(a as BlockHeader);
    }

    /// <summary>
    /// Headers are equal only when their type keys match, so a derived header never equals a base
    /// one even when all four fields agree.
    /// </summary>
    public virtual Boolean Equals(BlockHeader? a)
    {
        return (Object?)this == (Object?)a ||
               (Object?)a != null &&
               GetTypeKey() == a.GetTypeKey() &&
               EqualityComparer<ElementType>.Default.Equals(_blockType, a._blockType) &&
               EqualityComparer<ushort>.Default.Equals(_version, a._version) &&
               EqualityComparer<uint>.Default.Equals(_headerSize, a._headerSize) &&
               EqualityComparer<uint>.Default.Equals(_dataLength, a._dataLength);
    }

    public void Deconstruct(out ElementType a, out ushort b, out uint c, out uint d)
    {
        a = BlockType();
        b = Version();
        c = HeaderSize();
        d = DataLength();
    }

    /// <summary>
    /// Each delegate takes the stream and the four header values already read and returns a header.
    /// As static fields they hold null until assigned.
    /// </summary>
    private static class Factories
    {
        public static Func<Stream, ElementType, ushort, uint, uint, BlockHeader> ReaderFactory1;
        public static Func<Stream, ElementType, ushort, uint, uint, BlockHeader> ReaderFactory2;
        public static Func<Stream, ElementType, ushort, uint, uint, BlockHeader> ReaderFactory3;
        public static Func<Stream, ElementType, ushort, uint, uint, BlockHeader> ReaderFactory4;
        public static Func<Stream, ElementType, ushort, uint, uint, BlockHeader> ReaderFactory5;
        public static Func<Stream, ElementType, ushort, uint, uint, BlockHeader> ReaderFactory6;
        public static Func<Stream, ElementType, ushort, uint, uint, BlockHeader> ReaderFactory7;
        public static Func<Stream, ElementType, ushort, uint, uint, BlockHeader> ReaderFactory8;
        public static Func<Stream, ElementType, ushort, uint, uint, BlockHeader> ReaderFactory9;
        public static Func<Stream, ElementType, ushort, uint, uint, BlockHeader> ReaderFactory10;
        public static Func<Stream, ElementType, ushort, uint, uint, BlockHeader> ReaderFactory11;
        public static Func<Stream, ElementType, ushort, uint, uint, BlockHeader> ReaderFactory12;
        public static Func<Stream, ElementType, ushort, uint, uint, BlockHeader> ReaderFactory13;
    }
}
