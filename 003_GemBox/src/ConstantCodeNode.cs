/*
 * Record type whose id is 49; building it from the reader is left to the base class.
 */
using System.Runtime.CompilerServices;

internal sealed class ConstantCodeNode : RawPayloadRecord
{
	public ConstantCodeNode(BinaryRecordReader os) : base(os)
	{
	}

	[SpecialName]
	public override int GetRecordId()
	{
		return 49;
	}
}
