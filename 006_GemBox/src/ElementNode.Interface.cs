/// <summary>
/// Single-method contract for nodes that can report whether they are available.
/// </summary>
internal interface ElementNode
{
	bool IsAvailable();
}
