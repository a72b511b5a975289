/// <summary>
/// Global or local scope, with Global as the default 0.
/// </summary>
internal enum ScopeKind
{
    Global,
    Local,
}
