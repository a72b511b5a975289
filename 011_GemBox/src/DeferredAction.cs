/*
 * Enqueue packs the five arguments into one value tuple and passes it, with the clean flag, to the
 * base qav; the override casts the object back to that exact tuple type and calls the stored
 * delegate.
 */
using System;

internal sealed partial class DeferredAction<T1, T2, T3, T4, T5> : zo
{
    public DeferredAction(Action<T1, T2, T3, T4, T5> action)
    {
        this.atcp = action;
    }

    public void Enqueue(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, bool clean)
    {
        this.qav((arg1, arg2, arg3, arg4, arg5), clean);
    }

    protected override Delegate Handler => this.atcp;

    protected override void __n4a416fbde2c7324d401b8a7a(object data)
    {
        var (arg1, arg2, arg3, arg4, arg5) = ((T1, T2, T3, T4, T5))data;
        this.atcp(arg1, arg2, arg3, arg4, arg5);
    }
}
