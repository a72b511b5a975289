using System;
using System.Runtime.CompilerServices;

internal static class BlockConversionExtensions
{
    /// <summary>
    /// Widening copy: each byte fits in a uint, so values 0 to 255 carry over unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void CopyFromBytes(this ref OctetBuffer<uint>a, ref OctetBuffer<byte>b)
    {
        a.Slot0=b.Slot0;
        a.Slot1=b.Slot1;
        a.Slot2=b.Slot2;
        a.Slot3=b.Slot3;
        a.Slot4=b.Slot4;
        a.Slot5=b.Slot5;
        a.Slot6=b.Slot6;
        a.Slot7=b.Slot7;
    }
    /// <summary>
    /// Narrowing copy: the (byte) cast keeps only the low 8 bits, so 300 becomes 44 with no
    /// overflow check.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void CopyFromBytes(this ref OctetBuffer<byte>a, ref OctetBuffer<uint>b)
    {
        a.Slot0=(byte)b.Slot0;
        a.Slot1=(byte)b.Slot1;
        a.Slot2=(byte)b.Slot2;
        a.Slot3=(byte)b.Slot3;
        a.Slot4=(byte)b.Slot4;
        a.Slot5=(byte)b.Slot5;
        a.Slot6=(byte)b.Slot6;
        a.Slot7=(byte)b.Slot7;
    }
}
