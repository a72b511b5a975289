/// <summary>
/// Receives each IndexRange by readonly reference, so implementations cannot reassign the caller's
/// variable.
/// </summary>
internal interface IRangeAction
{
	void Accumulate(in IndexRange range);
}
