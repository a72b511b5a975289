/*
 * Writes a zero into header[0] and copies as much of iccData as fits into the remaining bytes,
 * truncating the rest. An empty header throws.
 */
using System;
using System.Runtime.CompilerServices;

internal static class ScanlineHelper
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void CopyScanline(ReadOnlySpan<byte> iccData, Span<byte> header)
    {
        header[0] = 0;
        header = header.Slice(1);

        iccData.Slice(0, Math.Min(iccData.Length, header.Length))
            .CopyTo(header);
    }
}
