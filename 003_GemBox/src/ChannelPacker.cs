/*
 * Converts float channel data into packed bytes band by band, and owns the renderers and pooled
 * buffer it uses. PackAll runs once, guarded by IsDone and MarkDone, and packs every band of
 * totalRows in steps of bandHeight. Finish packs band 0 and then clears each renderer's rows. The
 * private helpers copy one to four float channels into a byte span, interleaving them so each
 * pixel's channels sit side by side.
 */
using System;
using System.Buffers;
using System.Diagnostics;

internal sealed partial class ChannelPacker : Step, IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Configuration configuration;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PixelRenderer[] renderers;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IMemoryOwner<byte> buffer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int bandHeight;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int width;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int stride;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int totalRows;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private float scale;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private float offset;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PackingSettings.ChannelOptions options;

    public ChannelPacker(Configuration configuration, PackingSettings.ChannelOptions options)
    {
        this.configuration = configuration;
        this.options = options;
    }

    public void PackAll()
    {
        if (this.IsDone())
        {
            return;
        }
        // Because it is marked before the loop, a second call returns at once even if a band
        // threw.
        this.MarkDone();
        // Rounds up so a partial last band is still packed: 100 rows with a band height of 32 give
        // 4 bands.
        int bandCount = (int)Math.Ceiling((double)((float)this.totalRows / (float)this.bandHeight));
        for (int band = 0; band < bandCount; band++)
        {
            this.PackBand(band);
        }
    }

    public override void Finish()
    {
        this.PackBand(0);
        foreach (PixelRenderer renderer in this.renderers)
        {
            renderer.ClearRows();
        }
    }

    /// <summary>
    /// Writes one channel into every step-th byte, so step 3 fills indices 0, 3 and 6. The byte
    /// cast drops the fraction, so 12.9 becomes 12.
    /// </summary>
    private void CopyChannel(Span<float> source, Span<byte> destination, int step)
    {
        int sourceIndex = 0;
        int destinationIndex = 0;
        while (sourceIndex < source.Length)
        {
            destination[destinationIndex] = (byte)source[sourceIndex];
            sourceIndex++;
            destinationIndex += step;
        }
    }

    private void PackChannel(Span<byte> destination, Span<float> channel)
    {
        for (int i = 0; i < channel.Length; i++)
        {
            destination[i] = (byte)channel[i];
        }
    }

    /// <summary>
    /// The first span sets the count. The other spans must be at least as long, and destination
    /// must hold twice that many bytes.
    /// </summary>
    private void PackChannels(Span<byte> destination, Span<float> first, Span<float> second)
    {
        int sourceIndex = 0;
        int destinationIndex = 0;
        while (sourceIndex < first.Length)
        {
            destination[destinationIndex] = (byte)first[sourceIndex];
            destination[destinationIndex + 1] = (byte)second[sourceIndex];
            sourceIndex++;
            destinationIndex += 2;
        }
    }

    private void PackChannels(Span<byte> destination, Span<float> first, Span<float> second, Span<float> third)
    {
        int sourceIndex = 0;
        int destinationIndex = 0;
        while (sourceIndex < first.Length)
        {
            destination[destinationIndex] = (byte)first[sourceIndex];
            destination[destinationIndex + 1] = (byte)second[sourceIndex];
            destination[destinationIndex + 2] = (byte)third[sourceIndex];
            sourceIndex++;
            destinationIndex += 3;
        }
    }

    /// <summary>
    /// Each pixel's four channels go to consecutive bytes in first, second, third, fourth order, so
    /// n pixels fill 4n bytes.
    /// </summary>
    private void PackChannels(Span<byte> destination, Span<float> first, Span<float> second, Span<float> third, Span<float> fourth)
    {
        int sourceIndex = 0;
        int destinationIndex = 0;
        while (sourceIndex < first.Length)
        {
            destination[destinationIndex] = (byte)first[sourceIndex];
            destination[destinationIndex + 1] = (byte)second[sourceIndex];
            destination[destinationIndex + 2] = (byte)third[sourceIndex];
            destination[destinationIndex + 3] = (byte)fourth[sourceIndex];
            sourceIndex++;
            destinationIndex += 4;
        }
    }

    /// <summary>
    /// Works even before setup, because null renderers and a null buffer are skipped.
    /// </summary>
    public void Dispose()
    {
        if (this.renderers != null)
        {
            foreach (PixelRenderer renderer in this.renderers)
            {
                renderer.Dispose();
            }
        }
        this.buffer?.Dispose();
    }
}
