/*
 * An empty WMF end-of-file record. Its type and a size of 3 come from the attribute.
 */
using System;
using External.Wmf;

[WmfRecord(Type = WmfRecordType.META_EOF, Size = 3u)]
internal sealed class EofRecord : WmfRecord2
{
	public EofRecord()
	{
	}
}
