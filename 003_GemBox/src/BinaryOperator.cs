/*
 * Record with identifier 143 that has no fields; its reader constructor takes nothing from the
 * reader.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

#nullable enable

internal sealed class BinaryOperator : RecordBase4
{
	[SpecialName]
	public override int GetRecordId()
	{
		return 143;
	}

	public BinaryOperator(BinaryRecordReader reader)
	{
	}

	public BinaryOperator()
	{
	}
}
