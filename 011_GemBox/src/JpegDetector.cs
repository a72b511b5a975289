/*
 * Recognises JPEG data from its first 11 bytes and returns the shared default format descriptor on
 * a match, or null otherwise. Input shorter than 11 bytes is rejected before any byte is indexed.
 */
using System;

internal sealed class JpegDetector : IBufferParser
{
    public int Length()
    {
        return 11;
    }

    public IDocumentNode ParseRecord(ReadOnlySpan<byte> data)
    {
        if (!IsJpeg(data))
        {
            return null;
        }
        return DefaultFormatDescriptor.GetInstance();
    }

    private bool IsJpeg(ReadOnlySpan<byte> data)
    {
        if (data.Length >= Length())
        {
            // Either identifier at offsets 6 to 10, each ending in a zero byte, is enough on its
            // own. Only when both are absent is the two-byte start-of-image prefix at offset 0
            // checked.
            if (!HasJfifMarker(data) && !HasExifMarker(data))
            {
                return HasStartOfImage(data);
            }
            return true;
        }
        return false;
    }

    private bool HasJfifMarker(ReadOnlySpan<byte> data)
    {
        if (data[6] == 74 && data[7] == 70 && data[8] == 73 && data[9] == 70)
        {
            return data[10] == 0;
        }
        return false;
    }

    private bool HasExifMarker(ReadOnlySpan<byte> data)
    {
        if (data[6] == 69 && data[7] == 120 && data[8] == 105 && data[9] == 102)
        {
            return data[10] == 0;
        }
        return false;
    }

    private bool HasStartOfImage(ReadOnlySpan<byte> data)
    {
        if (data[0] == 255)
        {
            return data[1] == 216;
        }
        return false;
    }
}
