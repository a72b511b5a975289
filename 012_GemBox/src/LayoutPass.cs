/// <summary>
/// Runs a layout over a range of an entry list in four fixed-order phases supplied by subclasses,
/// which also set the script context and metrics exposed here.
/// </summary>
internal abstract class LayoutPass
{
	private ScriptCode context;

	private MetricsInfo metrics;

	protected abstract void RunSecondPhase(EntryListBase2 entries, int start, int count);

	protected abstract void RunFirstPhase(EntryListBase2 entries, int start, int count);

	protected abstract void RunThirdPhase(EntryListBase2 entries, int start, int count);

	protected abstract void RunFourthPhase(EntryListBase2 entries, int start, int count);

	public abstract System.Collections.Generic.IEnumerable<LayoutItem> GetItems();

	protected LayoutPass()
	{
	}

	public ScriptCode GetContext()
	{
		return context;
	}

	protected void SetContext(ScriptCode value)
	{
		context = value;
	}

	public MetricsInfo GetMetrics()
	{
		return metrics;
	}

	protected void SetMetrics(MetricsInfo value)
	{
		metrics = value;
	}

	/// <summary>
	/// Phases may change the list's size; after each phase the range length is adjusted by that
	/// change, so the next phase covers the grown range.
	/// </summary>
	public void Layout(EntryListBase2 entries, int start, int count)
	{
		int num = entries.GetCount();
		RunFirstPhase(entries, start, count);
		AdjustForGrowth(entries, ref num, ref count);
		RunSecondPhase(entries, start, count);
		AdjustForGrowth(entries, ref num, ref count);
		RunThirdPhase(entries, start, count);
		AdjustForGrowth(entries, ref num, ref count);
		RunFourthPhase(entries, start, count);
	}

	/// <summary>
	/// With a list of 100 and count 10, a phase that adds 3 entries leaves count at 13 and
	/// previousCount at 103, so the next check measures only new growth.
	/// </summary>
	private static void AdjustForGrowth(EntryListBase2 entries, ref int previousCount, ref int count)
	{
		int num = entries.GetCount() - previousCount;
		count += num;
		previousCount += num;
	}
}
