/// <summary>
/// Wraps a PayloadItem value holder and stores the given GapInfo in Gap.
/// </summary>
internal sealed class GapWrapper : ValueHolderBase<PayloadItem>
{
	internal GapWrapper(GapInfo gap)
	{
		Gap = gap;
	}
}
