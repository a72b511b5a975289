/*
 * Reads a segment table from a byte reader. It seeks to an absolute offset, reads a format number
 * there and hands off to the reader for format 1 or format 2; any other format throws, with the
 * format value in the message.
 */
using System.IO;
using GemBox.Pdf;

#pragma warning disable
abstract class ImageSegment
{
    public static ImageSegment Read(ByteReader a, long b)
    {
        // The offset is measured from the start of the data, whatever the reader's current
        // position.
        a.lag(b, System.IO.SeekOrigin.Begin);
        var format = a.lar();

        switch (format)
        {
            case 1:
                return RangeCharacterMap.ReadFrom(a);

            case 2:
                return CodeRangeMap2.Read(a);

            default:
                throw new RemoteSigningException(ResourceStrings.ResolveString(1898420613) + format + ResourceStrings.ResolveString(1898420700));
        }
    }

    public abstract int GetKind(ushort a);
}
