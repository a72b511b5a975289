/// <summary>
/// Cell record of type 4 carrying one boolean byte. Reading treats any nonzero byte as true, and
/// writing emits 1 or 0.
/// </summary>
internal sealed class FlagRecord2 : CellElement
{
	private bool enabled;

	public FlagRecord2(BinaryRecordReader reader)
		: base(reader)
	{
		// This runs after the base constructor has consumed its part of the reader.
		SetEnabled((reader.ReadByte() > 0));
	}

	public FlagRecord2()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetRecordType()
	{
		return 4;
	}

	public bool GetEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	protected override void WriteContent(BinaryBitWriter writer)
	{
		writer.Write((byte)(GetEnabled() ? 1 : 0));
	}
}
