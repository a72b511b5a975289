/*
 * Tracks the height, width, pixel buffer and format of the frame being converted, and supplies a
 * fixed table pairing each source pixel format with its target format. The table is built once in
 * the static constructor and returned by ConversionMap for every instance. The frame-reading
 * override builds a new ConversionState from the source and the given pixel buffer and makes it
 * current. Height, Width, RentBuffer and Dispose all read whichever state was last set through
 * SetCurrentState.
 */
using System;
using System.Buffers;

internal sealed partial class PixelFormatConverter : bib<bia>, IDisposable
{
    #region Static
    static PixelFormatConverter()
    {
        // Pairs that map a format to itself without a third argument keep it as it is; the rest
        // pass a daf routine, for example BlackWhite, Gray2 and Gray4 into Gray8, and the four
        // indexed formats into Bgra32, while Cmyk32 combines two routines through alqm.
        var imgPixelFormats = new jid<bia, bia>();
        imgPixelFormats.bzzy(bia.BlackWhite, bia.Gray8, daf.alnz);
        imgPixelFormats.bzzy(bia.Gray2, bia.Gray8, daf.alob);
        imgPixelFormats.bzzy(bia.Gray4, bia.Gray8, daf.aloc);
        imgPixelFormats.bzzy(bia.Gray8, bia.Gray8);
        imgPixelFormats.bzzy(bia.Gray16, bia.Gray16);
        imgPixelFormats.bzzy(bia.Indexed1, bia.Bgra32, daf.alop);
        imgPixelFormats.bzzy(bia.Indexed2, bia.Bgra32, daf.alos);
        imgPixelFormats.bzzy(bia.Indexed4, bia.Bgra32, daf.alou);
        imgPixelFormats.bzzy(bia.Indexed8, bia.Bgra32, daf.alov);
        imgPixelFormats.bzzy(bia.Rgb24, bia.Rgb24);
        imgPixelFormats.bzzy(bia.Bgra32, bia.Bgra32);
        imgPixelFormats.bzzy(bia.Pbgra32, bia.Pbgra32, daf.alpf);
        imgPixelFormats.bzzy(bia.Rgb48, bia.Rgb48);
        imgPixelFormats.bzzy(bia.Rgba64, bia.Rgba64);
        imgPixelFormats.bzzy(bia.Prgba64, bia.Prgba64, daf.alpo);
        imgPixelFormats.bzzy(bia.Cmyk32, bia.Cmyk32, daf.alqm(daf.alpp, daf.alpr));

        aswg = imgPixelFormats;
    }
    #endregion

    #region Methods
    protected override jid<bia, bia> ConversionMap => aswg;

    public override int Height => this.CurrentState().GetHeight();
    public override int Width => this.CurrentState().GetWidth();

    public ConversionState CurrentState() => this.aswi;

    public void SetCurrentState(ConversionState state) => this.aswi = state;

    protected override izc<byte> RentBuffer(ArrayPool<byte> arrayPool, int bufferMinimumSize)
    {
        // Wraps the current buffer with the given pool and asks for the larger of its Count and
        // the requested minimum; a Count of 4096 with a minimum of 1000 asks for 4096.
        return eqx<byte>.avuy(this.CurrentState().GetBuffer(), arrayPool, false)
            .__n1cc42647f1edc60947e9fe83(Math.Max(this.CurrentState().GetBuffer().Count, bufferMinimumSize));
    }

    protected override bool __n9b5833bcd4ffedd668b77e27(dgd source, ArraySegment<byte> pixelBuffer, int frameNumber)
    {
        var state = new ConversionState();
        state.SetHeight(source.__nd01de007c832c00ef17cb66e());
        state.SetWidth(source.__n35e42c79db0eaa80af843d00());
        // The pixel buffer is wrapped with the pool returned by awgi, and the cfgq of the result
        // becomes the state's buffer; Dispose later returns that buffer's array to the same awgi
        // pool.
        state.SetBuffer(eqx<byte>.avuy(pixelBuffer, this.awgi(), false).__n1cc42647f1edc60947e9fe83(default(int?)).cfgq);
        // A format from cfmf.beja is used only when beja is not null and the format is not the
        // default bia value; otherwise aacs supplies it.
        state.SetFormat(cfmf.beja != null && cfmf.beja.__n00083b35776e39cc33a315bf() != default(bia)
            ? cfmf.beja.__n00083b35776e39cc33a315bf()
            : this.aacs());
        this.SetCurrentState(state);

        return true;
    }

    public void Dispose()
    {
        // The aswh flag makes every call after the first return early, so the buffer array is
        // handed back to the pool once.
        if (this.aswh) return;
        this.aswh = true;

        this.awgi().Return(this.CurrentState().GetBuffer().Array, false);
    }
    #endregion

    #region Nested Types

    internal sealed partial class ConversionState
    {
        public int GetWidth() => this.aswl;

        public void SetWidth(int width) => this.aswl = width;

        public int GetHeight() => this.aswm;

        public void SetHeight(int height) => this.aswm = height;

        public ArraySegment<byte> GetBuffer() => this.aswn;

        public void SetBuffer(ArraySegment<byte> buffer) => this.aswn = buffer;

        public bia GetFormat() => this.aswo;

        public void SetFormat(bia format) => this.aswo = format;
    }

    #endregion
}
