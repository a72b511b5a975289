using System.Diagnostics;
using System.IO;

/// <summary>
/// Thin wrapper over a ValueSlot that exposes typed reads and writes; every call moves the slot's
/// position, so call order decides which bytes each value comes from.
/// </summary>
readonly struct StreamValueAccessor
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly ValueSlot slot;
    internal StreamValueAccessor(ValueSlot slot) => this.slot = slot;

    /// <summary>
    /// Reads next 4 bytes as an UInt32 value.
    /// </summary>
    public uint ReadUInt32() => (uint)slot.ReadUInt32();

    /// <summary>
    /// Writes a 4-byte UInt32 value.
    /// </summary>
    public void WriteUInt32(uint value)
    {
        // The unsigned value goes through SizeCalculator.ToInt32 before it is written, so the slot
        // only ever receives an Int32.
        slot.WriteInt32(SizeCalculator.ToInt32(value));
    }

    /// <summary>
    /// Reads an offset from the slot and reinterprets it as unsigned; the width read is whatever
    /// the slot's ReadOffset uses.
    /// </summary>
    public uint ReadOffset() => (uint)slot.ReadOffset();

    /// <summary>
    /// Reads a single byte.
    /// </summary>
    public byte ReadByte() => slot.ReadByte();

    /// <summary>
    /// Reads a single signed byte.
    /// </summary>
    public sbyte ReadSByte() => (sbyte)slot.ReadByte();

    /// <summary>
    /// Reads next 2 bytes as an UInt16 value.
    /// </summary>
    public ushort ReadUInt16() => (ushort)slot.ReadInt16();

    /// <summary>
    /// Reads next 2 bytes as an Int16 value.
    /// </summary>
    public short ReadInt16() => (short)slot.ReadInt16();

    /// <summary>
    /// Reads next 4 bytes as an Int32 value.
    /// </summary>
    public int ReadInt32() => slot.ReadInt32();

    /// <summary>
    /// Reads next 4 bytes as an UInt32 value.
    /// </summary>
    public uint ReadTag() => (uint)slot.ReadInt32Value();

    public int ReadFixedInt() => slot.ReadInt32Value();

    /// <summary>
    /// Reads next 4 bytes as an Int32 value.
    /// </summary>
    public int ReadSignedInt() => slot.ReadInt32Value();

    /// <summary>
    /// Reads next 2 bytes as an Int16 value.
    /// </summary>
    public short ReadShortValue() => (short)slot.ReadInt16();

    /// <summary>
    /// Reads next 2 bytes as an UInt16 value.
    /// </summary>
    public ushort ReadUShortValue() => (ushort)slot.ReadInt16();

    /// <summary>
    /// Reads next 2 bytes as an Int16 value.
    /// </summary>
    public short ReadShortAlt() => (short)slot.ReadInt16();

    /// <summary>
    /// Reads next 8 bytes as an Int64 value.
    /// </summary>
    public long ReadInt64() => slot.ReadInt64();

    /// <summary>
    /// Reads next 2 bytes as a UInt16 value.
    /// </summary>
    public ushort ReadUShortAlt() => (ushort)slot.ReadInt16();

    /// <summary>
    /// Reads next 4 bytes as an UInt32 value.
    /// </summary>
    public uint ReadUInt32Alt() => (uint)slot.ReadInt32Value();

    /// <summary>
    /// Reads next 4 bytes as an UInt32 value.
    /// </summary>
    public uint ReadUInt32Tagged() => (uint)slot.ReadInt32Value();

    /// <summary>
    /// Writes an array of bytes.
    /// </summary>
    public void WriteBytes(byte[] array, int offset, int count)
    {
        slot.WriteBytes(array, offset, count);
    }

    /// <summary>
    /// Writes an array of bytes.
    /// </summary>
    public void WriteBytes(Stream stream, int count)
    {
        slot.WriteBytes(stream, count);
    }

    /// <summary>
    /// Returns the slot's result reinterpreted as unsigned.
    /// </summary>
    public uint WriteBoolean(bool newTable)
    {
        return (uint)slot.WriteBoolean(newTable);
    }

    public void WriteUInt32AndFlush(uint value)
    {
        slot.WriteInt32Value(SizeCalculator.ToInt32(value));
        // Flush follows the write so the value reaches the underlying storage before the call
        // returns.
        slot.Flush();
    }

    /// <summary>
    /// Each call to this reads from the slot and advances its position, so viewing it in a debugger
    /// changes the state.
    /// </summary>
    public override string ToString() => $"ScaleX = {ReadUInt32()}, ScaleY = {ReadOffset()}";
}
