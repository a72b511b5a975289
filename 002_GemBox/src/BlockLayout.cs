/*
 * Describes a fixed-size memory layout: five padded blocks in declaration order, each holding one
 * integer field at its start, plus two static lookup tables and a shift helper. Each nested block
 * takes its size from StructLayout rather than from its field, so the single field sits at offset
 * 0 and the rest of the block is padding.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Sequential layout places PartA at offset 0, PartB at 32, PartC at 64, PartD at 128 and PartE at
/// 192, for 224 bytes in total, because each declared block size is already a multiple of its
/// field's alignment.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct BlockLayout
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public UnsignedShortBlockB PartA;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public UnsignedShortBlockA PartB;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public UnsignedWideBlockB PartC;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public UnsignedWideBlockA PartD;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public SignedShortBlock PartE;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly int[][] RangePairs =
	{
		new int[] { 96, 110 },
		new int[] { 96, 108 },
		new int[] { 110, 115 }
	};

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly byte[] Levels =
	{
		 0,  30,  60,  90,
		30,  60,  90,  90,  60,  90,  90,
		90,  90,  90,  90,  90
	};

	/// <summary>
	/// Subtraction binds tighter than shift, so this computes a &lt;&lt; 9; for example, Scale(3)
	/// returns 1536.
	/// </summary>
	private static int Scale(int a) => a << 12 - 3;

	/// <summary>
	/// Size = 64 pads the 4-byte Bits field out to 64 bytes, and the 32-byte blocks below pad their
	/// 2-byte fields the same way.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 64)]
	[UnsafeValueType]
	public struct UnsignedWideBlockA
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public uint Bits;
	}

	[StructLayout(LayoutKind.Sequential, Size = 32)]
	[UnsafeValueType]
	public struct UnsignedShortBlockA
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public ushort Bits;
	}

	[StructLayout(LayoutKind.Sequential, Size = 64)]
	[UnsafeValueType]
	public struct UnsignedWideBlockB
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public uint Bits;
	}

	[StructLayout(LayoutKind.Sequential, Size = 32)]
	[UnsafeValueType]
	public struct UnsignedShortBlockB
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public ushort Bits;
	}

	[StructLayout(LayoutKind.Sequential, Size = 32)]
	[UnsafeValueType]
	public struct SignedShortBlock
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public short Bits;
	}
}
