/*
 * Runs a two-argument action through ThreadedInvoker. Post packs both arguments into one
 * ValueTuple for RunOnThread and passes the wait flag through, and Execute unpacks the tuple and
 * calls the action.
 */
using System;

internal sealed class DeferredAction<T1, T2> : ThreadedInvoker
{
	private readonly Action<T1, T2> action;

	public DeferredAction(Action<T1, T2> action)
	{
		this.action = action;
	}

	public void Post(T1 first, T2 second, bool wait)
	{
		RunOnThread(new ValueTuple<T1, T2>(first, second), wait);
	}

	protected override Delegate GetTargetDelegate()
	{
		return action;
	}

	protected override void Execute(object state)
	{
		ValueTuple<T1, T2> arguments = (ValueTuple<T1, T2>)state;
		T1 first = arguments.Item1;
		T2 second = arguments.Item2;
		action(first, second);
	}
}
