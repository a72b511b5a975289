/*
 * A record whose payload handling comes entirely from RawPayloadRecord. It adds only a fixed
 * record id of 501.
 */
using System.Runtime.CompilerServices;

internal sealed class ListRecord : RawPayloadRecord
{
	public ListRecord(BinaryRecordReader reader)
		: base(reader)
	{
	}

	[SpecialName]
	public override int GetRecordId()
	{
		return 501;
	}
}
