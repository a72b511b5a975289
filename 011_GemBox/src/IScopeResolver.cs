/// <summary>
/// Gives a bsc scope and may try to find a composite resolver.
/// </summary>
internal interface IScopeResolver
{
    bsc GetScope();
    bool TryGetComposite(ScopeContext context, out IScopeResolver? composite);
}
