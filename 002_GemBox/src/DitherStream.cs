/*
 * Undoes a running-sum coding on fixed-size rows of packed samples read from an inner stream. Each
 * TryFillSegment call fills the shared buffer with one row and treats it as componentCount
 * consecutive runs of width samples. It adds each sample to the one at the same position in the
 * previous run, modulo 2 to the power of bitsPerComponent. The same buffer array becomes the
 * segment and is overwritten on every call.
 */
using System.Diagnostics;
using System.IO;

/// <summary>
/// Stream object used for decoding sampled PDF images.
/// </summary>
internal sealed class DitherStream : SegmentedStream
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int width, bitsPerComponent, componentCount;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[] buffer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int[] previousValues;

    public DitherStream(int width, int bitsPerComponent, int numberOfComponents, Stream stream, bool leaveOpen = false) : base(stream, leaveOpen)
    {
        this.width = width;
        this.bitsPerComponent = bitsPerComponent;
        this.componentCount = numberOfComponents;

        // One row in bytes, rounded up: width 10, 1 bit and 3 components give 30 bits, so (30 + 7)
        // / 8 = 4 bytes.
        this.buffer = new byte[(width * bitsPerComponent * numberOfComponents + 7) / 8];
        // Holds the last decoded value for each position within a run; the first run of every row
        // refills it.
        this.previousValues = new int[width];
    }

    protected override bool TryFillSegment()
    {
        int bytesTotal = 0;

        // Keeps reading until the buffer is full or the inner stream returns 0, since one Read may
        // deliver fewer bytes than asked.
        while (this.GetInnerStream().Read(buffer, bytesTotal, buffer.Length - bytesTotal) is var bytesRead && bytesRead > 0 && (bytesTotal += bytesRead) < buffer.Length)
        { }

        // No bytes at all means end of input, so the segment is cleared and false ends the stream.
        if (bytesTotal == 0)
        {
            this.SetSegment(default);
            return false;
        }

        // A short final row is padded with zeros so that bytes left from the previous row are not
        // decoded again.
        if (bytesTotal < buffer.Length)
            System.Array.Clear(buffer, bytesTotal, buffer.Length - bytesTotal);

        int val;

        // Bit depths other than 1, 2, 4, 8 or 16 match no case, and the row is passed on as read.
        switch (this.bitsPerComponent)
        {
            case 1:
                var b1reader = new BitCursor2(buffer, 0, 7);

                for (int x = 0; x < width; x++)
                {
                    previousValues[x] = b1reader.GetBit();
                    b1reader.MoveNext();
                }

                // Example at 2 bits, width 1, three runs holding 3, 2, 1: the first stays 3, the
                // second becomes (2 + 3) % 4 = 1, the third (1 + 1) % 4 = 2, and each result is
                // written back in place.
                for (int y = 1; y < componentCount; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        previousValues[x] = val = (b1reader.GetBit() + previousValues[x]) % 2;

                        b1reader.SetCurrent(val);
                        b1reader.MoveNext();
                    }
                }
                break;
            case 2:
                var b2reader = new BitCursor(buffer, 0, 6);

                for (int x = 0; x < width; x++)
                {
                    previousValues[x] = b2reader.CurrentValue();
                    b2reader.MoveNext();
                }

                for (int y = 1; y < componentCount; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        previousValues[x] = val = (b2reader.CurrentValue() + previousValues[x]) % 4;

                        b2reader.SetCurrent(val);
                        b2reader.MoveNext();
                    }
                }
                break;
            case 4:
                var b4reader = new NibbleCursor(buffer, 0, 4);

                for (int x = 0; x < width; x++)
                {
                    previousValues[x] = b4reader.CurrentNibble();
                    b4reader.MoveNext();
                }

                for (int y = 1; y < componentCount; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        previousValues[x] = val = (b4reader.CurrentNibble() + previousValues[x]) % 16;

                        b4reader.SetCurrent(val);
                        b4reader.MoveNext();
                    }
                }
                break;
            case 8:
                var b8reader = new ByteCursor(buffer, 0);

                for (int x = 0; x < width; x++)
                {
                    previousValues[x] = b8reader.GetByte();
                    b8reader.MoveNext();
                }

                for (int y = 1; y < componentCount; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        previousValues[x] = val = (b8reader.GetByte() + previousValues[x]) % 256;

                        b8reader.SetByte((byte)val);
                        b8reader.MoveNext();
                    }
                }
                break;
            case 16:
                var b16reader = new BigEndianCursor(buffer, 0);

                for (int x = 0; x < width; x++)
                {
                    previousValues[x] = b16reader.CurrentValue();
                    b16reader.MoveNext();
                }

                for (int y = 1; y < componentCount; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        previousValues[x] = val = (b16reader.CurrentValue() + previousValues[x]) % 65536;

                        b16reader.SetCurrent(val);
                        b16reader.MoveNext();
                    }
                }
                break;
        }

        // The whole buffer becomes the segment even after a short read, zero padding included.
        SetSegment(new(buffer));
        return true;
    }
}
