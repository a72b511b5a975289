/// <summary>
/// Collects CID-to-base-CID byte sequences in a dictionary and turns them into a CmapSubtable whose
/// parent is the table returned by slw. The dictionary only exists after ResetState, so ResetState
/// must run before CreateTable or SelectRangeTemplate.
/// </summary>
sealed class CmapSubtableBuilder : SubtableWriterBase
{
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Collections.Generic.Dictionary <ByteSequence, ByteSequence> mapOfCidToBaseCid;

    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    int readBytesStart = -1;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    int readBitsCount = -1;
    [System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
    int readBytesCountTotal = -1;

    internal CmapSubtableBuilder (System.IO.Stream input, CmapSubtable cmap, PdfDocument enumerator) : base (input, cmap, enumerator)
    {
    }

    protected override bool IsLongFormat ()
    {
        return false;
    }

    protected override void ResetState ()
    {
        base.ResetState ();

        mapOfCidToBaseCid = new System.Collections.Generic.Dictionary <ByteSequence, ByteSequence> ();
    }

    protected override SubtableBase CreateTable ()
    {
        // Keys and values are converted through GetSegment; ToDictionary throws if two keys give
        // equal segments.
        return new CmapSubtable ((CmapSubtable) slw (), SelectRangeTemplate (), System.Linq.Enumerable.ToDictionary (mapOfCidToBaseCid,
            pair => pair.Key.GetSegment (),
            pair => pair.Value.GetSegment ()));
    }

    protected override BoundsRange [] SelectRangeTemplate ()
    {
        var result = base.SelectRangeTemplate ();

        // Applies only when the base picks no ranges and there is no parent. The length of the
        // first key in enumeration order decides: 2, which is also the default for an empty
        // dictionary, gives chbd, and any other length gives chbc.
        if (result == null && slw () == null)
        {
            var firstCidEncodingSize = 2;

            foreach (var cid in mapOfCidToBaseCid.Keys)
            {
                firstCidEncodingSize = cid.GetLength ();
                break;
            }

            result = firstCidEncodingSize == 2 ? RangeTemplates.chbd () : RangeTemplates.chbc ();
        }

        return result;
    }
}
