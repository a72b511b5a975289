/// <summary>
/// Marks the WMF META_EOF record, declared with size 3 and holding no fields.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_EOF, Size = 3)]
internal sealed class EndOfFileRecord : WmfRecord2
{
    public EndOfFileRecord()
        : base()
    { }
}
