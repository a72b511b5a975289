/*
 * Index-based get and set for Vector4 components, mapping 0, 1, 2 and 3 to X, Y, Z and W; any
 * other index throws IndexOutOfRangeException.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal static class Vector4Extensions
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float GetComponent(this Vector4 vector, int index) => index switch
    {
        0 => vector.X,
        1 => vector.Y,
        2 => vector.Z,
        3 => vector.W,
        _ => throw new IndexOutOfRangeException(),
    };

    /// <summary>
    /// The vector is passed by ref, so the assignment changes the caller's variable rather than a
    /// copy.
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
