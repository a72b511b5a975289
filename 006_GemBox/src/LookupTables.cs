/*
 * Groups five fixed-size value blocks and a few private static tables in one struct. Each nested
 * Sized struct declares a single field but sets its total size through StructLayout. As a result,
 * each block takes fixed inline storage inside LookupTables instead of living in a separate array.
 * MultiplyBy512 is a private shift helper kept alongside the tables.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal struct LookupTables
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public SizedUShortRecord RecordUShort;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public SizedUShortBlock BlockUShort;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public SizedUIntRecord RecordUInt;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public SizedUIntBlock BlockUInt;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public SizedShortBlock BlockShort;

	/// <summary>
	/// Size 0x20 reserves 32 bytes for one declared ushort, which is room for sixteen ushort
	/// values. The 0x40 structs likewise reserve 64 bytes, or sixteen uint values.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 0x20)]
	[UnsafeValueType]
	public struct SizedUShortBlock
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public ushort Value;
	}

	[StructLayout(LayoutKind.Sequential, Size = 0x40)]
	[UnsafeValueType]
	public struct SizedUIntBlock
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public uint Value;
	}

	[StructLayout(LayoutKind.Sequential, Size = 0x20)]
	[UnsafeValueType]
	public struct SizedUShortRecord
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public ushort Value;
	}

	[StructLayout(LayoutKind.Sequential, Size = 0x40)]
	[UnsafeValueType]
	public struct SizedUIntRecord
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public uint Value;
	}

	[StructLayout(LayoutKind.Sequential, Size = 0x20)]
	[UnsafeValueType]
	public struct SizedShortBlock
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public short Value;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly int[][] Ranges = { new int[] { 96, 110 }, new int[] { 96, 108 }, new int[] { 110, 115 } };
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly byte[] Levels = new byte[16]
	{
			0x00, 0x1E, 0x3C, 0x5A,
			0x1E, 0x3C, 0x5A, 0x5A,
			0x3C, 0x5A, 0x5A, 0x5A,
			0x5A, 0x5A, 0x5A, 0x5A
	};

	/// <summary>
	/// Shifting left by 9 multiplies by 512, so 3 becomes 1536. Inputs from 4194304 upward overflow
	/// and wrap negative, because no checked context is used.
	/// </summary>
	private static int MultiplyBy512(int value)
	{
		return value << 9;
	}
}
