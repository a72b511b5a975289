/// <summary>
/// Holds two float value references and a reversed flag, fixed at construction and read back
/// through getters, on top of a BindableBase built from the same context, resource and scope.
/// </summary>
internal sealed class DualVectorLink<T0> : BindableBase<T0> where T0 : unmanaged, IEquatableValue<T0> {
    private readonly ValueRef<float> firstEndpoint;
    private readonly ValueRef<float> secondEndpoint;
    private readonly bool reversed;

    public DualVectorLink(RenderContext context, in ValueRef<float> first, in ValueRef<float> second, bool isReversed, ResourceHandle<T0> resource, ExecutionScope scope) : base(context, resource, scope) {
        Descriptor descriptor = first.ammy;
        // Both endpoints must have equal ammy values; Contract.bkuo checks this before any field
        // is assigned.
        Contract.bkuo(descriptor.Equals(second.ammy), Messages.bbuk(-332463458), Messages.bbuk(-332463484));
        firstEndpoint = first;
        secondEndpoint = second;
        // The flag is stored as given and never changed afterwards.
        reversed = isReversed;
    }
    public ValueRef<float> GetFirstEndpoint() {
        return firstEndpoint;
    }
    public ValueRef<float> GetSecondEndpoint() {
        return secondEndpoint;
    }
    public bool IsReversed() {
        return reversed;
    }
}
