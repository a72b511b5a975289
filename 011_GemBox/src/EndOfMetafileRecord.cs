/// <summary>
/// WMF end-of-file record: type META_EOF, size 3, no fields.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_EOF, Size = 3u)]
internal sealed class EndOfMetafileRecord : WmfRecordBase
{
}
