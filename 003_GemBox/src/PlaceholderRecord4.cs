using System.Linq;

internal sealed class PlaceholderRecord4 : RecordBase4
{
	public PlaceholderRecord4(BinaryRecordReader reader)
	{
	}

	public PlaceholderRecord4()
	{
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override int GetRecordId()
	{
		return 164;
	}
}
