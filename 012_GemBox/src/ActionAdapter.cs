/// <summary>
/// Wraps a four-argument Action: Enqueue packs the arguments into one tuple and passes it with a
/// flag to ixv, and InvokeFromState unpacks that tuple and calls the action.
/// </summary>
internal sealed class ActionAdapter<T0, T1, T2, T3> : DelegateBase {
    private readonly Action<T0, T1, T2, T3> action;

    public ActionAdapter(Action<T0, T1, T2, T3> a) {
        action = a;
    }

    public void Enqueue(T0 a, T1 b, T2 c, T3 n, bool o) {
       ixv((a, b, c, n), o);
    }

    protected override Delegate GetDelegate() {
        return action;
    }

    protected override void InvokeFromState(object a) {
        var (b, c, n, o) = ((T0, T1, T2, T3))a;
        action(b, c, n, o);
    }
}
