/*
 * Specializes Jpeg2000ReaderBase by answering whether more items remain and whether the current
 * position is an end marker, both from the base's aqp* queries. It adds nothing on initialization
 * and one aqqb call on reinitialization.
 */
using System.IO;

internal sealed class Jpeg2000Reader : Jpeg2000ReaderBase
{
    public Jpeg2000Reader(Stream stream, DecoderSettings settings, int length, MemoryPool pool)
        : base(stream, settings, length, pool, false)
    {
    }

    public override bool HasMoreItems()
    {
        int kind = aqpn();
        // If aqpp() returns 0, the subtraction gives -1, which wraps to the largest ulong, so the
        // first test passes for any smaller aqpq().
        return aqpq() < (ulong)(aqpp() - 1L) || (kind >= 1 && kind <= 6);
    }

    public override bool IsEndMarker()
    {
        // There are two end cases: aqpt() set with aqpl() 12 and aqpj() 1, or aqpl() 11 with
        // aqpj() 0 whatever aqpt() returns.
        if (aqpt() && aqpl() == 12 && aqpj() == 1u)
            return true;

        if (aqpl() == 11 && aqpj() == 0u)
            return true;

        return false;
    }

    public override void Reinitialize()
    {
        base.Reinitialize();
        // aqqb runs only after the base state has been reset.
        aqqb();
    }

    protected override void OnInitialize()
    {
    }
}
