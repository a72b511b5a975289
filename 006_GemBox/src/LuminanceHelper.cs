using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal static class LuminanceHelper {
    private static readonly Vector4 LuminanceWeights = new Vector4(0.2126f, 0.7152f, 0.0722f, 0);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int ComputeBin(ref Vector4 color, int binCount) => (int) Math.Round(Vector4.Dot(color, LuminanceWeights) * (binCount - 1));

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static byte ToLuminance8(byte r, byte g, byte b) => (byte) (r * 0.2126f + g * 0.7152f + b * 0.0722f + 0.5f);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ushort ToLuminance16(ushort r, ushort g, ushort b) => (ushort) (r * 0.2126f + g * 0.7152f + b * 0.0722f + 0.5f);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ushort ToLuminance16(float r, float g, float b) => (ushort) (r * 0.2126f + g * 0.7152f + b * 0.0722f + 0.5f);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static byte ToByte(ushort value) => (byte) ((value * 255 + 32895) >> 16);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ushort ToUShort(byte value) => (ushort) (value * 257);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int GetBitsNeeded(int value) => Math.Max(1, (int) Math.Ceiling(Math.Log(value, 2)));

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int GetPowerOfTwo(int exponent) => 1 << exponent;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void TransformColor(ref Vector4 color, ref Matrix4x5 matrix) {
        // Copy all four components first, because every output component reads all four inputs.
        // The colour is treated as a row vector times the 4x4 part, plus the offset row.
        float x = color.X, y = color.Y, z = color.Z, w = color.W;
        color.X = x * matrix.M11 + y * matrix.M21 + z * matrix.M31 + w * matrix.M41 + matrix.OffsetX;
        color.Y = x * matrix.M12 + y * matrix.M22 + z * matrix.M32 + w * matrix.M42 + matrix.OffsetY;
        color.Z = x * matrix.M13 + y * matrix.M23 + z * matrix.M33 + w * matrix.M43 + matrix.OffsetZ;
        color.W = x * matrix.M14 + y * matrix.M24 + z * matrix.M34 + w * matrix.M44 + matrix.OffsetW;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void TransformColors(Span<Vector4> colors, ref Matrix4x5 matrix) {
        // Walks the span by reference without per-element bounds checks. An empty span
        // dereferences nothing.
        ref Vector4 start = ref MemoryMarshal.GetReference(colors);
        for (int i = 0; i < colors.Length; i++)
            TransformColor(ref Unsafe.Add(ref start, i), ref matrix);
    }
}
