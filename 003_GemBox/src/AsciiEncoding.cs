/*
 * Encodes and decodes 7-bit ASCII as a single-byte encoding exposed through one shared instance.
 * Each char maps to exactly one byte, so byte counts equal char counts. Values above 127 are
 * passed to the fallback handler in either direction and then written as '?'.
 */
using System;
using System.Diagnostics;

#region AsciiEncoding

internal sealed class AsciiEncoding : EncodingProvider
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly AsciiEncoding Instance = new AsciiEncoding();

    private AsciiEncoding() { }

    #region Properties

    private protected override bool IsSingleByte => true;

    #endregion

    private protected override int GetMaxByteCount(int a) => a;

    private protected override int GetByteCount(ReadOnlySpan<char> a) => a.Length;

    /// <summary>
    /// Writes a.Length bytes starting at b[c], so the caller must size b so that c + a.Length fits;
    /// byte 63 is ASCII '?'.
    /// </summary>
    private protected override int EncodeChars(ReadOnlySpan<char> a, byte[] b, int c)
    {
        for (int j = 0; j < a.Length; j++)
        {
            char ch = a[j];
            
            if (ch <= 127)
            {
                b[c + j] = (byte)ch;
            }
            else
            {
                EncodingErrors.OnEncoderFallback(this, '\0', ch, j);
                b[c + j] = 63;
            }
        }
        return a.Length;
    }

    private protected override string GetString(byte[] a, int b, int c)
    {
        // An empty range returns at once without allocating a char array.
        if (c == 0)
            return "";

        char[] array = new char[c];

        for (int i = 0; i < array.Length; i++)
        {
            byte by = a[b + i];
            
            if (by <= 127)
            {
                array[i] = (char)by;
            }
            else
            {
                EncodingErrors.OnDecoderFallback(this, a, i + b);
                array[i] = '?';
            }
        }

        return new string(array);
    }

    public override string ToString() => StringTable.GetLabel(-535536514);
}
#endregion
