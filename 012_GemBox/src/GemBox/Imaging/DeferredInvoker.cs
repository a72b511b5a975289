/*
 * Packs five arguments into one tuple and passes it, with the pause flag, to the base class's
 * Schedule. InvokeHandler later unpacks the tuple and calls the callback.
 */
using System;

namespace GemBox.Imaging;

internal sealed class DeferredInvoker<T0, T1, T2, T3, T4>(ForwardingAction<T0, T1, T2, T3, T4> callback) : DeferredCallBase
{
	protected override Delegate Handler => callback;

	public void Defer(T0 arg0, T1 arg1, T2 arg2, T3 arg3, T4 arg4, bool pause)
	{
		Schedule(new ValueTuple<T0, T1, T2, T3, T4>(arg0, arg1, arg2, arg3, arg4), pause);
	}

	protected override void InvokeHandler(object? _args)
	{
		// The cast expects the tuple that Defer built.
		ValueTuple<T0, T1, T2, T3, T4> valueTuple = (ValueTuple<T0, T1, T2, T3, T4>)_args;
		T0 item = valueTuple.Item1;
		T1 item2 = valueTuple.Item2;
		T2 item3 = valueTuple.Item3;
		T3 item4 = valueTuple.Item4;
		T4 item5 = valueTuple.Item5;
		callback(item, item2, item3, item4, item5);
	}
}
