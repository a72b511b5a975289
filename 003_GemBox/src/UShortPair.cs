/*
 * Read-only pair of ushort values with a bulk reader.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct UShortPair
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort first;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort second;

	public UShortPair(ushort columnIndex, ushort argIndex)
	{
		first = columnIndex;
		second = argIndex;
	}

	public ushort GetFirstValue()
	{
		return first;
	}

	public ushort GetSecondValue()
	{
		return second;
	}

	/// <summary>
	/// Reads an array of <see cref="UShortPair" /> structures.
	/// </summary>
	public static UShortPair[] ReadArray(ByteReader binaryReader, int count)
	{
		// A count of 0 gives an empty array; a negative count makes the array allocation throw
		// OverflowException.
		UShortPair[] array = new UShortPair[count];
		for (int i = 0; i < array.Length; i++)
		{
			// Arguments are evaluated left to right, so the first ReadUInt16 of each pair fills
			// first and the second fills second.
			array[i] = new UShortPair(binaryReader.ReadUInt16(), binaryReader.ReadUInt16());
		}
		return array;
	}
}
