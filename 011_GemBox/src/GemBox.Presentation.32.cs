/*
 * Gives two value views and a reader contract. IndirectSpan reads a slice of values through a
 * slice of int positions. SlotAccessor wraps one ValueSlot and forwards every typed get and set to
 * it. ValueReaderBase declares a Read that receives such an accessor, so readers reach the slot
 * only through these typed members.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
#pragma warning disable 693
// Type parameter has the same name as the type parameter from outer type.
#pragma warning disable 108
// Member hides inherited member; missing new keyword.
#pragma warning disable 162
// Unreachable code detected.
#pragma warning disable 168
// Variable is declared but never used.
#pragma warning disable 219
// Variable is assigned but its value is never used.

internal readonly struct IndirectSpan<T0> where T0 : struct {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ArraySlice<T0> values;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ArraySlice<int> indices;
    /// <summary>
    /// Both slice lengths from bipc go to Guard.AtLeast before either field is assigned.
    /// </summary>
    public IndirectSpan(in ArraySlice<T0> values, in ArraySlice<int> indices) {
        Guard.AtLeast(values.bipc(), indices.bipc(), StringTable.bvwc(-1060723049));
        this.values = values;
        this.indices = indices;
    }
    #region Class Methods
    #region Get/Set Methods
    //
    // Get Methods.
    //
    public int Count () {
        // The count is the number of indices, not values. For example, 10 values with indices {3,
        // 3, 7} give a count of 3.
        return indices.bipc();
    }
    //
    // Properties.
    //
    [System.Runtime.CompilerServices.IndexerName("Item")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ref T0 this[int index] {
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.AggressiveInlining)]
        get {
            // This returns a ref, so assigning through the indexer writes into the values slice.
            // Duplicate indices alias one element: with indices {3, 3}, positions 0 and 1 both
            // reach values[3]. Out-of-range positions are left to the two slice indexers.
            return ref values[indices[index]];
        }
    }
    #endregion Get/Set Methods
    #endregion Class Methods
}
internal abstract class ValueReaderBase {
    /// <summary>
    /// Read returns a uint and also sets a nullable uint through result.
    /// </summary>
    internal abstract uint Read(SlotAccessor accessor, out uint? result);
}
internal readonly struct SlotAccessor {
    #region Member Fields
    //
    // Member Fields.
    //
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ValueSlot slot;
    #endregion Member Fields
    #region Class Methods
    #region Get/Set Methods
    internal SlotAccessor (ValueSlot slot) {
        this.slot = slot;
    }
    #endregion Get/Set Methods
    public uint GetLower () {
        return (uint)slot.tvh();
    }
    public void SetLower (uint value) {
        // The value passes through SizeCalculator.brcz before it is stored, and SetUpper does the
        // same.
        slot.tvi(SizeCalculator.brcz(value));
    }
    public uint GetUpper () {
        return (uint)slot.tvj();
    }
    public void SetUpper (uint value) {
        slot.tvk(SizeCalculator.brcz(value));
    }
    public void SetByte (byte value) {
        slot.tvp(value);
    }
    public void SetSByte (sbyte value) {
        // In an unchecked context this cast keeps the bit pattern, so -1 is stored as 255.
        slot.tvp((byte)value);
    }
    public void SetUShort (ushort value) {
        slot.tvr(value);
    }
    public void SetShort (short value) {
        // Here too the bits are kept, so a short -1 is stored as 65535.
        slot.tvr((ushort)value);
    }
    public void SetInt (int value) {
        slot.tvt(value);
    }
    public void SetUIntAsInt (uint value) {
        // An unchecked cast keeps the bits, so 0xFFFFFFFF is stored as -1. The alias and copy int
        // setters below also call tvv, while SetInt calls tvt.
        slot.tvv((int)value);
    }
    public void SetIntAlias (int value) {
        slot.tvv(value);
    }
    public void SetIntCopy (int value) {
        slot.tvv(value);
    }
    public void SetShortCopy (short value) {
        slot.tvr((ushort)value);
    }
    public void SetUShortCopy (ushort value) {
        slot.tvr(value);
    }
    public void SetShortAlias (short value) {
        slot.tvr((ushort)value);
    }
    public void SetLong (long value) {
        slot.tvx(value);
    }
    public void SetUShortAlias (ushort value) {
        slot.tvr(value);
    }
    public void SetUIntAlias (uint value) {
        slot.tvv((int)value);
    }
    public void SetUIntCopy (uint value) {
        slot.tvv((int)value);
    }
    public void WriteBuffer (byte[] buffer, int offset, int count) {
        slot.tvz(buffer, offset, count);
    }
    public int CopyFromStream (Stream stream, int count) {
        // The slot's int result is returned unchanged.
        return slot.tvz(stream, count);
    }
    public override string ToString() {
        // The lower and upper values are both formatted with a format string from StringTable,
        // using a null format provider.
        return string.Format((IFormatProvider)null, StringTable.bvwc(-1061013936), GetLower(), GetUpper());
    }
    #endregion Class Methods
}
