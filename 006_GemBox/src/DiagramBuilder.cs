/// <summary>
/// Builds a header object and header rows, tagging each with enum value 1 or 2 by the same
/// lbs().ome() test, and passes each row built in Populate to lbv.
/// </summary>
internal sealed class DiagramBuilder : ams<bcc, ib, azy>
{
    public DiagramBuilder() : base() { }

    [System.Runtime.CompilerServices.SpecialName]
    public override ajq __ne977e96eaed25c4b4d87f928()
    {
        var header = new ajq();
        header.kpn(lbs().ome() ? (gv)1 : (gv)2);
        return header;
    }

    public override void Populate(cut rowData, azy out_)
    {
        var headerRow = new ib(lbs());
        // The row gets the same enum choice as the header method.
        headerRow.vcf().kpn(lbs().ome() ? (gv)1 : (gv)2);
        // The same rowData value fills both leading cgt arguments.
        headerRow.vcf().kpn((cut)new cgt(rowData.__n5c9c052beacc88fbe4bcbe6b(), rowData.__n5c9c052beacc88fbe4bcbe6b(), 0, 0));
        lbv(headerRow);
    }

    public override void Finish() { }
}
