/*
 * Turns decoded image data into output rows, one block at a time. The constructor takes an image
 * cache and color-space options. ProcessBlocks initializes state and walks every row block, Finish
 * reprocesses block 0 and clears each blender's output, and Dispose releases the blenders and the
 * pooled buffer. The Pack helpers interleave per-channel float planes into bytes.
 */
using System;
using System.Buffers;
using System.Diagnostics;

internal sealed partial class FrameWriter : FrameBase, IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ImageCache imageCache;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BufferedSpanBlender[]? blenders;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IMemoryOwner<byte>? buffer;

    /// <summary>
    /// Rows handled per ProcessBlock call; together with height it sets the block count.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int rowsPerBlock;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int width;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int stride;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int height;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private float scaleX;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private float scaleY;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private JpegDecodeOptions.ColorSpaceOptions colorSpaceOptions;

    public FrameWriter(ImageCache source, JpegDecodeOptions.ColorSpaceOptions profile)
    {
        this.imageCache = source;
        this.colorSpaceOptions = profile;
    }

    public void ProcessBlocks()
    {
        // Returns early when the base reports completion, so Initialize is not run again.
        if (this.IsCompleted())
        return;

        this.Initialize();

        // Rounds up so a partial last block is included: height 100 with 16 rows per block gives
        // 6.25, so 7 blocks.
        int total = (int)Math.Ceiling(this.height / (float)this.rowsPerBlock);
        for (int i = 0; i < total; i++)
        {
            this.ProcessBlock(i);
        }
    }

    public override void Finish()
    {
        this.ProcessBlock(0);

        // blenders is dereferenced with the null-forgiving operator, so it must already be
        // assigned; otherwise this throws NullReferenceException.
        foreach (BufferedSpanBlender decoder in this.blenders!)
        {
            decoder.ClearOutput();
        }
    }

    private void PackStrided(Span<float> source, Span<byte> target, int offset)
    {
        // source[i] lands at target[i * offset]. An offset of 4 writes positions 0, 4, 8 and so
        // on, leaving the bytes between them untouched.
        for (int i = 0, j = 0; i < source.Length; i++, j += offset)
        {
            target[j] = (byte)source[i];
        }
    }

    private void Pack(Span<byte> target, Span<float> source)
    {
        for (int i = 0; i < source.Length; i++)
        {
            // The cast drops the fraction (127.9 becomes 127), and nothing here clamps to 0–255.
            target[i] = (byte)source[i];
        }
    }

    private void Pack(Span<byte> target, Span<float> c1, Span<float> c2)
    {
        // The loop length follows c1, so every other plane needs at least c1.Length items and
        // target needs twice that. The 3- and 4-channel forms scale the same way.
        for (int i = 0, j = 0; i < c1.Length; i++, j += 2)
        {
            target[j] = (byte)c1[i];
            target[j + 1] = (byte)c2[i];
        }
    }

    private void Pack(Span<byte> target, Span<float> c1, Span<float> c2, Span<float> c3)
    {
        for (int i = 0, j = 0; i < c1.Length; i++, j += 3)
        {
            target[j] = (byte)c1[i];
            target[j + 1] = (byte)c2[i];
            target[j + 2] = (byte)c3[i];
        }
    }

    private void Pack(Span<byte> target, Span<float> c1, Span<float> c2, Span<float> c3, Span<float> c4)
    {
        for (int i = 0, j = 0; i < c1.Length; i++, j += 4)
        {
            target[j] = (byte)c1[i];
            target[j + 1] = (byte)c2[i];
            target[j + 2] = (byte)c3[i];
            target[j + 3] = (byte)c4[i];
        }
    }

    public void Dispose()
    {
        // Null checks let Dispose run even when no blenders or buffer were created.
        if (this.blenders != null)
        {
            foreach (BufferedSpanBlender decoder in this.blenders)
            {
                decoder.Dispose();
            }
        }

        this.buffer?.Dispose();
    }
}
