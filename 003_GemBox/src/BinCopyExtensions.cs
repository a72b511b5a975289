/// <summary>
/// Copies the eight elements of an Octet between its byte and uint forms through ref parameters, so
/// the target struct is changed where it lives and neither struct is copied. Both overloads share
/// one name and differ only in direction.
/// </summary>
internal static class BinCopyExtensions
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void CopyToBytes(this ref Octet<uint> target, ref Octet<byte> source)
    {
        // Each byte widens to uint with its value kept, so 0..255 stays 0..255.
        target.element1 = source.element1;
        target.element2 = source.element2;
        target.element3 = source.element3;
        target.element4 = source.element4;
        target.element5 = source.element5;
        target.element6 = source.element6;
        target.element7 = source.element7;
        target.element8 = source.element8;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void CopyToBytes(this ref Octet<byte> target, ref Octet<uint> source)
    {
        // The cast keeps only the low eight bits in the default unchecked context: 300 becomes 44
        // and 256 becomes 0.
        target.element1 = (byte)source.element1;
        target.element2 = (byte)source.element2;
        target.element3 = (byte)source.element3;
        target.element4 = (byte)source.element4;
        target.element5 = (byte)source.element5;
        target.element6 = (byte)source.element6;
        target.element7 = (byte)source.element7;
        target.element8 = (byte)source.element8;
    }
}
