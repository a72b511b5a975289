/*
 * Adapts a five-argument callback to the single-object Post of its base: Enqueue boxes the
 * arguments into one value tuple, and CallTargetWithArgument unboxes it and calls the callback
 * with items in order.
 */
using System;

internal sealed class DelegateDispatcher<T0, T1, T2, T3, T4> : DispatchBase
{
    private readonly CallbackDelegate<T0, T1, T2, T3, T4> callback;

    public DelegateDispatcher(CallbackDelegate<T0, T1, T2, T3, T4> callback)
    {
        this.callback = callback;
    }

    public void Enqueue(T0 arg0, T1 arg1, T2 arg2, T3 arg3, T4 arg4, bool flowSuppressed)
    {
        this.Post((object) new ValueTuple<T0, T1, T2, T3, T4>(arg0, arg1, arg2, arg3, arg4), flowSuppressed);
    }
    protected override Delegate Target { get => (Delegate) this.callback; }
    protected override void CallTargetWithArgument(object obj)
    {
        // The cast expects exactly the tuple type Enqueue builds; any other payload throws
        // InvalidCastException.
        ValueTuple<T0, T1, T2, T3, T4> valueTuple = (ValueTuple<T0, T1, T2, T3, T4>) obj;
        T0 arg0 = valueTuple.Item1;
        T1 arg1 = valueTuple.Item2;
        T2 arg2 = valueTuple.Item3;
        T3 arg3 = valueTuple.Item4;
        T4 arg4 = valueTuple.Item5;
        this.callback(arg0, arg1, arg2, arg3, arg4);
    }
}
