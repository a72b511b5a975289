/*
 * Fixed-size inline buffers grouped in one struct, so the whole set lives wherever the struct
 * lives, such as on the stack, with no heap arrays. Each nested struct names only its first
 * element and takes its full size from StructLayout, so the rest of that size is unnamed space
 * after it. The five fields add up to 988 bytes: three of 256, one of 144 and one of 76.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

internal struct ScratchBuffers
{
    #region Fields

    /// <summary>
    /// Hides each field from debugger views, where the named first element would show only one slot
    /// of the buffer.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Buffer256A Primary;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Buffer144 Frame;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Buffer76 Indices;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Buffer256C Secondary;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Buffer256B Tertiary;

    #endregion

    #region Nested Types

    /// <summary>
    /// 144 bytes, room for 18 UInt64 values (144 / 8); the UInt64 first element gives the struct
    /// UInt64 alignment.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 144)]
    public struct Buffer144
    {
        #region Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public UInt64 FirstElement;

        #endregion
    }

    /// <summary>
    /// 256 bytes of byte storage; Buffer256A, B and C share this layout and differ only by type,
    /// which keeps the three fields distinct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 256)]
    public struct Buffer256B
    {
        #region Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Byte FirstElement;

        #endregion
    }

    [StructLayout(LayoutKind.Sequential, Size = 256)]
    public struct Buffer256C
    {
        #region Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Byte FirstElement;

        #endregion
    }

    [StructLayout(LayoutKind.Sequential, Size = 256)]
    public struct Buffer256A
    {
        #region Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Byte FirstElement;

        #endregion
    }

    /// <summary>
    /// 76 bytes, room for 19 Int32 values (76 / 4).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 76)]
    public struct Buffer76
    {
        #region Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Int32 FirstElement;

        #endregion
    }

    #endregion
}
