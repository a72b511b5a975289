/// <summary>
/// Scope is either Global, which is zero and the default, or Local.
/// </summary>
internal enum ScopeKind2
{
	Global = 0,
	Local = 1,
}
