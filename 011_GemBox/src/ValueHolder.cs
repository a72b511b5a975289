internal abstract partial class ValueHolder<T0> : HolderBase where T0 : ContextBase {
    /// <summary>
    /// Stores the same context handed to the base constructor, so GetValue returns it right after
    /// construction.
    /// </summary>
    protected ValueHolder(T0 context, HolderOptions options) : base(context, options) {
        SetValue(context);
    }
    public T0 GetValue() {
        return mgw;
    }
    private void SetValue(T0 value) {
        mgw = value;
    }
    /// <summary>
    /// Satisfies the base-class hook by returning that stored context, widened to ContextBase.
    /// </summary>
    protected override ContextBase ResolveHeldValue() {
        return GetValue();
    }
}
