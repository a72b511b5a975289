/*
 * Byte-level text helpers: one skips blanks and '#' comments up to a newline, the other reads an
 * unsigned decimal number.
 */
using System.IO;

internal static class ReaderExtensions
{
    public static bool SkipWhitespaceAndComments(this ByteSource source)
    {
        while (true)
        {
            var b = source.ReadByte();
            if (b < 0) return false;
            if (b == '#')
            {
                int c;
                do
                {
                    c = source.ReadByte();
                    if (c < 0) return false;
                }
                while (c != '\n');
                b = c;
            }
            if (b != ' '
                && b != '\t'
                && b != '\r'
                && b != '\n'
                ) break;
        }
        // Steps back one byte so the next read returns the first byte that is neither blank nor
        // comment.
        source.Seek(-1, SeekOrigin.Current);
        return true;
    }

    public static bool ReadDecimal(this ByteSource source, out int result)
    {
        result = 0;
        while (true)
        {
            var cb = source.ReadByte();
            if (cb < 0) return false;
            cb -= '0';
            // The unsigned cast makes bytes below '0' huge, so one test rejects both sides; the
            // ending non-digit is consumed, and end of stream returns false even after digits.
            if ((uint)cb > 9) break;
            result = unchecked((result * 10) + cb);
        }
        return true;
    }
}
