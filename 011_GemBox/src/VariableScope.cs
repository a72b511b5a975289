/*
 * Two variable scopes, Global at 0 as the default and Local at 1.
 */
#nullable disable

enum VariableScope : int
{
	Global = 0,
	Local = 1,
}
