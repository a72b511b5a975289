/// <summary>
/// Holds shared encodings, name lists, a lookup from BorderSpec keys to byte arrays, and three
/// fixed byte sequences returned as read-only spans of 8, 11 and 17 bytes.
/// </summary>
internal static class Signatures
{
    /// <summary>
    /// The encoding name comes from StringTable; if GetEncoding cannot supply it, the static
    /// initializer fails and every later use of the class throws TypeInitializationException.
    /// </summary>
    public static readonly System.Text.Encoding ansiEncoding = System.Text.Encoding.GetEncoding(StringTable.GetLabel(-535600736));

    public static readonly System.Text.Encoding asciiEncoding = System.Text.Encoding.ASCII;

    public static readonly System.Text.Encoding utf8Encoding = System.Text.Encoding.UTF8;

    public static readonly System.Collections.Generic.IEnumerable<string> iccProfileNames = new string[] { StringTable.GetLabel(-535588256) };

    public static readonly System.Collections.Generic.IEnumerable<string> xmpNames = new string[] { StringTable.GetLabel(-535587440) };

    /// <summary>
    /// Only keys 0, 2, 3, 4 and 6 are present; indexing with any other BorderSpec throws
    /// KeyNotFoundException.
    /// </summary>
    public static readonly System.Collections.Generic.Dictionary<BorderSpec, byte[]> bitDepthTable = new System.Collections.Generic.Dictionary<BorderSpec, byte[]>() { [(BorderSpec)0] = new byte[] { 1, 2, 4, 8, 16 }, [(BorderSpec)2] = new byte[] { 8, 16 }, [(BorderSpec)3] = new byte[] { 1, 2, 4, 8 }, [(BorderSpec)4] = new byte[] { 8, 16 }, [(BorderSpec)6] = new byte[] { 8, 16 } };

    public static System.ReadOnlySpan<byte> GetPngSignature()
    {
        return new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 };
    }

    public static System.ReadOnlySpan<byte> GetIccSignature()
    {
        return new byte[] { 73, 67, 67, 32, 80, 114, 111, 102, 105, 108, 101 };
    }

    public static System.ReadOnlySpan<byte> GetXmpSignature()
    {
        return new byte[] { 88, 77, 76, 58, 99, 111, 109, 46, 97, 100, 111, 98, 101, 46, 120, 109, 112 };
    }
}
