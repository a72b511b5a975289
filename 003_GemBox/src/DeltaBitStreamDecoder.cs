/*
 * Reads rows of packed samples from the stream and reverses horizontal differencing. Within a row,
 * every sample after the first pixel holds the difference from the same channel of the pixel to
 * its left, so it is rebuilt by adding that neighbour and wrapping modulo 2 to the power of
 * bitsPerSample. Each call to the override fills the reused row buffer, decodes it in place and
 * passes it to aure. At end of data it passes a default segment and returns false. For each
 * handled bit depth, the previous array carries the last decoded value per channel along the row
 * and is reseeded from the first pixel of every row.
 */
using System;
using System.IO;

internal sealed class DeltaBitStreamDecoder : StreamDecoderBase
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int samplesPerPixel;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int bitsPerSample;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int width;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] row;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int[] previous;

    public DeltaBitStreamDecoder(int samplesPerPixel, int bitsPerSample, int width, System.IO.Stream stream, bool leaveOpen = false) : base(stream, leaveOpen)
    {
        this.samplesPerPixel = samplesPerPixel;
        this.bitsPerSample = bitsPerSample;
        this.width = width;
        // Row length is rounded up to whole bytes: 3 samples of 4 bits over 5 pixels is 60 bits,
        // so (60 + 7) / 8 = 8 bytes.
        this.row = new byte[(samplesPerPixel * bitsPerSample * width + 7) / 8];
        this.previous = new int[samplesPerPixel];
    }

    protected override bool __n4fe6b48be19af13fee99edcc()
    {
        // Read may return fewer bytes than asked, so the loop keeps reading until the row is full
        // or a read returns 0. After the loop, count is reused to hold each decoded sample.
        int read = 0, count;
        do {
            count = this.bazh().Read(this.row, read, this.row.Length - read);
            read += count;
        } while (count > 0 && read < this.row.Length);

        // Reading nothing at all marks the end of the stream: aure gets a default segment, and
        // false tells the caller no row follows.
        if (read == 0) {
            this.aure(default(ArraySegment<byte>));
            return false;
        }

        // The buffer is shared across calls, so a short final row is zero-padded; otherwise
        // leftover bytes from the previous row would be decoded.
        if (read < this.row.Length)
            Array.Clear(this.row, read, this.row.Length - read);

        switch (this.bitsPerSample) {
            case 1:
                // The first pixel's samples are kept as stored and only seed previous.
                var e1 = new BitCursor(this.row, 0, 7);
                for (int i = 0; i < this.samplesPerPixel; i++) {
                    this.previous[i] = e1.Bit();
                    e1.MoveForward();
                }

                for (int j = 1; j < this.width; j++) {
                    for (int i = 0; i < this.samplesPerPixel; i++) {
                        // With 1-bit samples the sum wraps modulo 2, so a stored 1 flips the
                        // channel's previous bit and a stored 0 repeats it.
                        this.previous[i] = count = (e1.Bit() + this.previous[i]) % 2;
                        e1.SetBit(count);
                        e1.MoveForward();
                    }
                }
                break;

            case 2:
                var e2 = new BitCursor2(this.row, 0, 6);
                for (int i = 0; i < this.samplesPerPixel; i++) {
                    this.previous[i] = e2.GetValue();
                    e2.Advance();
                }

                for (int j = 1; j < this.width; j++) {
                    for (int i = 0; i < this.samplesPerPixel; i++) {
                        this.previous[i] = count = (e2.GetValue() + this.previous[i]) % 4;
                        e2.SetValue(count);
                        e2.Advance();
                    }
                }
                break;

            case 4:
                var e4 = new BitCursor4(this.row, 0, 4);
                for (int i = 0; i < this.samplesPerPixel; i++) {
                    // This case seeds and wraps the same way as the cases above, with 4-bit values
                    // taken modulo 16 through BitCursor4's members.
                    this.previous[i] = e4.__n2ecafb1f5192388f8011f5c3();
                    e4.__ne2d509a46c27ae751426d549();
                }

                for (int j = 1; j < this.width; j++) {
                    for (int i = 0; i < this.samplesPerPixel; i++) {
                        this.previous[i] = count = (e4.__n2ecafb1f5192388f8011f5c3() + this.previous[i]) % 16;
                        e4.__n72f1779b07f9ca89501f89fe(count);
                        e4.__ne2d509a46c27ae751426d549();
                    }
                }
                break;

            case 8:
                var e8 = new OctetCursor(this.row, 0);
                for (int i = 0; i < this.samplesPerPixel; i++) {
                    this.previous[i] = e8.bfho();
                    e8.__ne2d509a46c27ae751426d549();
                }

                for (int j = 1; j < this.width; j++) {
                    for (int i = 0; i < this.samplesPerPixel; i++) {
                        // Worked example with one sample per pixel: stored bytes 10, 5, 250 decode
                        // to 10, then 15, then (250 + 15) % 256 = 9.
                        this.previous[i] = count = (e8.bfho() + this.previous[i]) % 256;
                        e8.bfhp((byte) count);
                        e8.__ne2d509a46c27ae751426d549();
                    }
                }
                break;

            case 16:
                var e16 = new WordCursor(this.row, 0);
                for (int i = 0; i < this.samplesPerPixel; i++) {
                    this.previous[i] = e16.__n2ecafb1f5192388f8011f5c3();
                    e16.__ne2d509a46c27ae751426d549();
                }

                for (int j = 1; j < this.width; j++) {
                    for (int i = 0; i < this.samplesPerPixel; i++) {
                        // Sixteen-bit values wrap modulo 65536.
                        this.previous[i] = count = (e16.__n2ecafb1f5192388f8011f5c3() + this.previous[i]) % 65536;
                        e16.__n72f1779b07f9ca89501f89fe(count);
                        e16.__ne2d509a46c27ae751426d549();
                    }
                }
                break;

            // A bitsPerSample of 3, or any value without a case, leaves the row as read before it
            // is passed on.
            case 3:
                break;
        }

        // The segment wraps the whole shared buffer, which the next call overwrites.
        this.aure(new ArraySegment<byte>(this.row));
        return true;
    }
}
