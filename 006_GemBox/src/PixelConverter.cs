/*
 * Turns raw bytes into a frame and back into a pooled byte buffer, with the byte layout chosen by
 * the current DecodeOptions key. A static table shared by all instances maps each supported
 * DecodeOptions value to a reader struct, with DecodeHints for some entries, and GetKeyMap hands
 * that table to the base reader. LoadPixels builds the current frame from raw bytes.
 * CreatePixelBuffer then sizes a pooled buffer and writes the frame's data into it. Width and
 * height come from that frame, and Dispose releases it.
 */
using System;
using System.Buffers;

internal sealed class PixelConverter : CachedSegmentReader<IVector4Range>, IDisposable
{
    /// <summary>
    /// Built once in the static constructor and returned by GetKeyMap to every instance.
    /// </summary>
    private static readonly ValueDictionary<DecodeOptions, IVector4Range> formatTable;

    private Canvas3 frame;

    public PixelConverter()
    {
    }

    static PixelConverter()
    {
        ValueDictionary<DecodeOptions, IVector4Range> table = new ValueDictionary<DecodeOptions, IVector4Range>();
        table.bduh(DecodeOptions.BlackWhite, default(NormalizedVector4SourceF), DecodeHints.auji);
        table.bduh(DecodeOptions.Gray2, default(NormalizedVector4SourceF), DecodeHints.aujk);
        table.bduh(DecodeOptions.Gray4, default(NormalizedVector4SourceF), DecodeHints.aujl);
        // Entries without a hints argument use bduh's two-argument form.
        table.bduh(DecodeOptions.Gray8, default(NormalizedVector4SourceF));
        table.bduh(DecodeOptions.Gray16, default(NormalizedVector4SourceG));
        table.bduh(DecodeOptions.Indexed1, default(NormalizedVector4SourceC), DecodeHints.aujy);
        table.bduh(DecodeOptions.Indexed2, default(NormalizedVector4SourceC), DecodeHints.aukb);
        table.bduh(DecodeOptions.Indexed4, default(NormalizedVector4SourceC), DecodeHints.aukd);
        table.bduh(DecodeOptions.Indexed8, default(NormalizedVector4SourceC), DecodeHints.auke);
        table.bduh(DecodeOptions.Rgb24, default(NormalizedVector4SourceJ));
        table.bduh(DecodeOptions.Bgra32, default(NormalizedVector4SourceC));
        table.bduh(DecodeOptions.Pbgra32, default(NormalizedVector4SourceC), DecodeHints.auko);
        table.bduh(DecodeOptions.Rgb48, default(NormalizedVector4SourceK));
        table.bduh(DecodeOptions.Rgba64, default(NormalizedVector4SourceL));
        table.bduh(DecodeOptions.Prgba64, default(NormalizedVector4SourceL), DecodeHints.aukx);
        // Cmyk32 is the only entry with two hints, combined through DecodeHints.aulv.
        table.bduh(DecodeOptions.Cmyk32, default(ColorSample), DecodeHints.aulv(DecodeHints.auky, DecodeHints.aula));
        formatTable = table;
    }

    protected override ValueDictionary<DecodeOptions, IVector4Range> GetKeyMap()
    {
        return formatTable;
    }

    /// <summary>
    /// GetWidth and GetHeight read the current frame, so LoadPixels or SetFrame must have set one
    /// first; with no frame, GetFrame() returns null.
    /// </summary>
    public override int GetWidth()
    {
        return this.GetFrame().GetWidth();
    }

    public override int GetHeight()
    {
        return this.GetFrame().GetHeight();
    }

    public Canvas3 GetFrame()
    {
        return this.frame;
    }

    public void SetFrame(Canvas3 value)
    {
        this.frame = value;
    }

    protected override ISequenceWriter<byte> CreatePixelBuffer(ArrayPool<byte> pool, int minimumLength)
    {
        // Length is the larger of SizeHelper.apjr(key, width) times height and minimumLength; for
        // example 40 * 10 = 400 against a minimum of 256 gives 400, so the buffer is never shorter
        // than minimumLength.
        ISequenceWriter<byte> buffer = PixelBufferFactory2<byte>.azae(Math.Max(SizeHelper.apjr(this.GetCurrentKey(), this.GetWidth()) * this.GetHeight(), minimumLength), pool, false);
        // Writes the frame's data into the buffer's cynm span before the filled buffer goes back
        // to the caller.
        kbg.chxv(this.GetFrame()).__n8604d2e6f1069bcea0c4ce31(this.GetFrame().aszz().bvvy(), (Span<byte>)buffer.cynm, default(ConversionOptions));
        return buffer;
    }

    protected override bool LoadPixels(ImageFrame2 imageFrame, ArraySegment<byte> data, int offset)
    {
        // The new frame takes the current key's format and imageFrame's dimensions, and the method
        // reports success unconditionally.
        this.SetFrame(kbg.chxw(this.GetCurrentKey(), (ReadOnlySpan<byte>)data, imageFrame.GetWidth(), imageFrame.GetHeight()));
        return true;
    }

    public void Dispose()
    {
        // Does nothing when no frame has been set.
        this.GetFrame()?.Dispose();
    }
}
