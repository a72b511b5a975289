/*
 * Reads or writes a Vector4 component by index: 0 for X, 1 for Y, 2 for Z and 3 for W. Any other
 * index throws IndexOutOfRangeException.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal static class Vector4Extensions
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float GetComponent(this Vector4 vector, int index)
	{
		return index switch
		{
			0 => vector.X, 
			1 => vector.Y, 
			2 => vector.Z, 
			3 => vector.W, 
			_ => throw new IndexOutOfRangeException(), 
		};
	}

	/// <summary>
	/// Takes the vector by ref, so the caller's vector changes. SetComponent(ref v, 2, 5f) sets v.Z
	/// to 5.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void SetComponent(this ref Vector4 vector, int index, float value)
	{
		switch (index)
		{
		case 0:
			vector.X = value;
			break;
		case 1:
			vector.Y = value;
			break;
		case 2:
			vector.Z = value;
			break;
		case 3:
			vector.W = value;
			break;
		default:
			throw new IndexOutOfRangeException();
		}
	}
}
