using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GemBox.Document
{
    /// <summary>
    /// Packed with no padding so the struct can be copied byte for byte to and from spans: 4
    /// ushorts and 1 byte make 9 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal readonly struct RecordHeader2
    {
        public RecordHeader2(ushort a, ushort b, ushort c, ushort d, byte e)
        {
            field1 = a;
            field2 = b;
            field3 = c;
            field4 = d;
            flags = e;
        }

        public ushort GetField1() { return field1; }
        public ushort GetField2() { return field2; }
        public ushort GetField3() { return field3; }
        public ushort GetField4() { return field4; }
        public byte GetFlags() { return flags; }
        public bool IsFlagSetHigh() { return ((GetFlags() & 128) >> 7) == 1; }
        /// <summary>
        /// Low three bits give an exponent; a value of 3 yields 2 &lt;&lt; 3 = 16.
        /// </summary>
        public int GetShiftWidth() { return 2 << (GetFlags() & 7); }
        public bool IsFlagSetMiddle() { return ((GetFlags() & 64) >> 6) == 1; }
        /// <summary>
        /// Needs at least 10 bytes: a leading 44 marker byte, then the 9-byte packed struct.
        /// </summary>
        public void WriteTo(Span<byte> destination)
        {
            destination[0] = 44;
            Unsafe.As<byte, RecordHeader2>(ref MemoryMarshal.GetReference(destination.Slice(1))) = this;
        }

        /// <summary>
        /// Expects the span to start at the struct, after any marker byte, and hold at least 9
        /// bytes.
        /// </summary>
        public static RecordHeader2 ReadFrom(ReadOnlySpan<byte> source)
        {
            return MemoryMarshal.Cast<byte, RecordHeader2>(source)[0];
        }

        /// <summary>
        /// The low value is ORed in unchecked, so values above 31 spill into the flag bits.
        /// </summary>
        public static byte BuildFlags(bool bit7, bool bit6, bool bit5, int lowBits)
        {
            byte bits = 0;
            if (bit7) bits |= 0b_1000_0000;
            if (bit6) bits |= 0b_0100_0000;
            if (bit5) bits |= 0b_0010_0000;
            bits |= (byte)lowBits;
            return bits;
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ushort field1;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ushort field2;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ushort field3;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ushort field4;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly byte flags;
    }
}
