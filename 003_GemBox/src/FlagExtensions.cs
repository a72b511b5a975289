/// <summary>
/// True when every bit of flagsRight is also set in finalOp.
/// </summary>
internal static class FlagExtensions
{
	public static bool HasFlags(this AllocationMode finalOp, AllocationMode flagsRight)
	{
		return (finalOp & flagsRight) == flagsRight;
	}
}
