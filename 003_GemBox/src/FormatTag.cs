/*
 * Record with no payload whose identifier is 131; the reader constructor reads nothing.
 */
using System.Runtime.CompilerServices;

internal sealed class FormatTag : RecordBase4
{
	public FormatTag(BinaryRecordReader reader)
	{
	}

	public FormatTag()
	{
	}

	[SpecialName]
	public override int GetRecordId()
	{
		return 131;
	}
}
