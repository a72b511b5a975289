/*
 * Copies all eight slots between an Octuple<byte> and an Octuple<uint>: one overload widens bytes
 * to uints, the other narrows uints to bytes.
 */
using System.Runtime.CompilerServices;

internal static class VectorCopyExtensions
{
	#region Methods

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void CopyFrom(this ref Octuple<uint> target, ref Octuple<byte> source)
	{
		// Each byte widens to uint with no loss.
		target.Slot0 = source.Slot0;
		target.apux = source.apux;
		target.apuy = source.apuy;
		target.apuz = source.apuz;
		target.Slot4 = source.Slot4;
		target.Slot5 = source.Slot5;
		target.Slot6 = source.Slot6;
		target.Slot7 = source.Slot7;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void CopyFrom(this ref Octuple<byte> target, ref Octuple<uint> source)
	{
		// In the default unchecked context each cast keeps only the low eight bits, so 300 becomes
		// 44.
		target.Slot0 = (byte)source.Slot0;
		target.apux = (byte)source.apux;
		target.apuy = (byte)source.apuy;
		target.apuz = (byte)source.apuz;
		target.Slot4 = (byte)source.Slot4;
		target.Slot5 = (byte)source.Slot5;
		target.Slot6 = (byte)source.Slot6;
		target.Slot7 = (byte)source.Slot7;
	}

	#endregion
}
