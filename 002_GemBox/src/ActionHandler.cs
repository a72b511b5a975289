/*
 * Adapts an Action<T0> to ThreadedInvoker: Dispatch passes the argument and flag to the inherited
 * RunOnThread, and Execute casts the object back to T0 before calling the action.
 */
using System;

internal sealed class ActionHandler<T0> : ThreadedInvoker
{
    private readonly Action<T0> action;

    public ActionHandler(Action<T0> a)
    {
        this.action = a;
    }

    public void Dispatch(T0 argument, bool flag)
    {
        this.RunOnThread(argument, flag);
    }

    protected override Delegate GetTargetDelegate()
    {
        return this.action;
    }

    protected override void Execute(object k)
    {
        this.action((T0)k);
    }
}
