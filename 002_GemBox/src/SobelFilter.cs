/// <summary>
/// Optional versioned font table with a fixed tag; Create returns a new instance typed as
/// FontTable.
/// </summary>
internal sealed class SobelFilter : VersionedSegment
{
	public SobelFilter()
	{
	}

	internal static FontTable Create()
	{
		return new SobelFilter();
	}

	public override uint GetTag()
	{
		return 0x70726570;
	}

	protected override bool IsOptional()
	{
		return true;
	}
}
