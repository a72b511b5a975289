/// <summary>
/// Execute casts its object argument to T0, applies the wrapped function and keeps the value in
/// result, which Evaluate returns after calling Run.
/// </summary>
internal sealed class FuncAdapter<T0, T1> : ComputeBase {
    private readonly System.Func<T0, T1> func;
    private T1 result;

    public FuncAdapter(System.Func<T0, T1> a) {
        func = a;
    }

    public T1 Evaluate(T0 a, bool b) {
        Run(a, b);
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override System.Delegate GetDelegate() {
        return func;
    }

    protected override void Execute(object a) {
        result = func((T0)a);
    }
}
