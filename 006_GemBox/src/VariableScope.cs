/// <summary>
/// Marks a variable's scope as global or local.
/// </summary>
internal enum VariableScope
{
	Global,
	Local
}
