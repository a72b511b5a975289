internal interface ProviderBase<out T> : INamedResource where T : class {
    T Provide();
}
