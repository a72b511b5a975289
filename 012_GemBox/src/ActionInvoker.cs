/*
 * Lets a two-argument callback be queued as one object: Post packs both arguments into a
 * ValueTuple and hands it to ixv with the trySynchronously choice, and the override below unpacks
 * the tuple and calls the callback.
 */
using System;

internal sealed class ActionInvoker<T0, T1> : DelegateBase
{
	private readonly Action<T0, T1> callback;

	public ActionInvoker(Action<T0, T1> f)
	{
		this.callback = f;
	}

	public void Post(T0 value, T1 state, bool trySynchronously)
	{
		this.ixv(new ValueTuple<T0, T1>(value, state), trySynchronously);
	}

	protected override Delegate __n2367001cec32d62eea3d9e94()
	{
		return callback;
	}

	protected override void __n9e9ee02b0e3138f48dbd4653(object parameter)
	{
		ValueTuple<T0, T1> valueTuple = (ValueTuple<T0, T1>)parameter;
		T0 item = valueTuple.Item1;
		T1 item2 = valueTuple.Item2;
		callback(item, item2);
	}
}
