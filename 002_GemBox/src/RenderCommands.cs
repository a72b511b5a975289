/// <summary>
/// Integer-valued render commands: None as the zero default, plus Page and Column.
/// </summary>
internal enum RenderCommands : int
{
	None = 0,
	Page = 1,
	Column = 2,
}
