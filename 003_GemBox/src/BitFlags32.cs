using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

/// <summary>
/// Holds bit flags.
/// </summary>
internal struct BitFlags32 : IEquatable<BitFlags32>, IEnumerable<bool>, IEnumerable {
    /// <summary>
    /// Low bits hold values and bit 31 - i marks value i as present; for example, value 3 sits at
    /// bit 3 and its marker at bit 28. Optional bits therefore need indexes 0..15, or a value and a
    /// marker share a bit.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int bits;

    /// <summary>
    /// Creates a BitFlags32 with all flags false.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public BitFlags32() {
        this = default(BitFlags32);
    }

    /// <summary>
    /// Creates a BitFlags32 with the given int value as flags.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public BitFlags32(int value) {
        bits = value;
    }

    /// <summary>
    /// Returns the index of the bit that marks whether the bit at the given index has a value.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int ReverseIndex(int index) {
        return 31 - index;
    }

    /// <summary>
    /// Sets the bit at the given index when the value is true.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetBit(int index, bool value) {
        // Only sets; false leaves the bit as it was.
        if (value) {
            bits |= 1 << index;
        }
    }

    /// <summary>
    /// Marks the bit at the given index as having a value and sets it, when the value is given.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetBit(int index, bool? value) {
        if (value != null) {
            bits |= 1 << ReverseIndex(index);
            SetBit(index, value.GetValueOrDefault());
        }
    }

    /// <summary>
    /// Gets or sets the bit at the given index.
    /// </summary>
    [IndexerName("ddpe")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool this[int index] {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get {
            // C# masks int shift counts to five bits, so index 32 acts as 0; indexes should stay
            // in 0..31.
            return ((bits >> index) & 1) != 0;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        set {
            if (value) {
                bits |= 1 << index;
            } else {
                bits &= ~(1 << index);
            }
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool? GetOptionalBit(int index) {
        if (!this[ReverseIndex(index)]) {
            return null;
        }
        return this[index];
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public BitFlags32 WithOptionalBit(int index, bool? value) {
        // Changes this value and returns a copy of it; null clears both the marker and the value.
        this[ReverseIndex(index)] = value.HasValue;
        this[index] = value.GetValueOrDefault();
        return this;
    }

    public static BitFlags32 Merge(int first, int second, int bitCount) {
        BitFlags32 result = new BitFlags32(first);
        BitFlags32 bitArr = new BitFlags32(second);
        // The first set wins. Each index below bitCount that it leaves unmarked takes its marker
        // and value from the second, if the second marks it.
        for (int i = 0; i < bitCount; i++) {
            int index = ReverseIndex(i);
            if (!result[index] && bitArr[index]) {
                result.bits |= 1 << index;
                result[i] = bitArr[i];
            }
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override bool Equals(object obj) {
        if (obj is BitFlags32) {
            BitFlags32 other = (BitFlags32)obj;
            return Equals(other);
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Equals(BitFlags32 other) {
        return bits == other.bits;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override int GetHashCode() {
        return bits;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override string ToString() {
        // Inserting from the right keeps the earlier positions valid, giving four 8-digit groups.
        return Convert.ToString(bits, 2).PadLeft(32, '0').Insert(24, StringTable.GetLabel(-535622646)).Insert(16, StringTable.GetLabel(-535622646)).Insert(8, StringTable.GetLabel(-535622646));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static implicit operator int(BitFlags32 a) {
        return a.bits;
    }

    IEnumerator<bool> IEnumerable<bool>.GetEnumerator() {
        throw new NotSupportedException(StringTable.GetLabel(-535786897));
    }

    IEnumerator IEnumerable.GetEnumerator() {
        throw new NotSupportedException(StringTable.GetLabel(-535786897));
    }
}
