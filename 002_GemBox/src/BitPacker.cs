using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal static class BitPacker
{
    /// <summary>
    /// Packs each sample, divided by factor and rounded, into the top bits first. It needs
    /// bitsPerComponent between 1 and 8, and bits above the mask are dropped. Example: 4 bits,
    /// samples 1 and 2 with factor 1 give 0x12.
    /// </summary>
    public static void PackBits(ReadOnlySpan<byte> source, Span<byte> destination, int bitsPerComponent, float factor)
    {
        ref byte dataReference = ref MemoryMarshal.GetReference(source);
        ref byte reference = ref MemoryMarshal.GetReference(destination);
        int num = 8 - bitsPerComponent;
        byte b = (byte)(byte.MaxValue >> num);
        byte b2 = (byte)num;
        int num2 = 0;
        int num3 = 0;
        for (int i = 0; i < source.Length; i++)
        {
            int num4 = (int)MathF.Round(Unsafe.Add(ref dataReference, i) / factor) & b;
            num2 |= num4 << num;
            if (num == 0)
            {
                num = b2;
                Unsafe.Add(ref reference, num3) = (byte)num2;
                num3++;
                num2 = 0;
            }
            else
            {
                num -= bitsPerComponent;
            }
        }

        // A partly filled last byte is still written, with its low bits zero.
        if (num != b2)
        {
            Unsafe.Add(ref reference, num3) = (byte)num2;
        }
    }
}
