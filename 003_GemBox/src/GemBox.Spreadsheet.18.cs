/*
 * Adapts a five-argument action to a dispatcher that works with single objects: Enqueue packs the
 * arguments into one boxed tuple for the base class, and Dispatch unpacks such an object to call
 * the action.
 */
using System;

internal sealed class ActionRelay<T0, T1, T2, T3, T4> : DelegateDispatcher
{
    private Action<T0, T1, T2, T3, T4> action;

    public ActionRelay(Action<T0, T1, T2, T3, T4> a)
    {
        action = a;
    }

    public void Enqueue(T0 a, T1 b, T2 c, T3 d, T4 e, bool f)
    {
        xwt((object)new System.ValueTuple<T0, T1, T2, T3, T4>(a, b, c, d, e), f);
    }

    protected override Delegate Handler
    {
        get
        {
            return action;
        }
    }

    protected override void Dispatch(object a)
    {
        // The unboxing cast throws InvalidCastException unless the object is a tuple of exactly
        // these five types, as Enqueue builds.
        System.ValueTuple<T0, T1, T2, T3, T4> g = (System.ValueTuple<T0, T1, T2, T3, T4>)a;
        T0 b = g.Item1;
        T1 c = g.Item2;
        T2 d = g.Item3;
        T3 e = g.Item4;
        T4 f = g.Item5;
        action(b, c, d, e, f);
    }
}
