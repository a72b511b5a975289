internal abstract partial class ProviderBase : StateBase<ProviderBase>
{
    private protected ProviderBase() { }

    public StateData GetData() => tlj;

    private protected sealed override StateInfo __ndd7e089cfed7d7b9d56bc646() => tlj;
    private protected sealed override ObjectRef<ProviderBase> StateReference => tlj;

    /// <summary>
    /// Overwrites the one field that GetData and both overrides above return, so all three then
    /// yield the new value.
    /// </summary>
    internal void SetData(StateData data) => tlj = data;
}
