/// <summary>
/// Tells a traversal to return a node, skip it, or return its children.
/// </summary>
internal enum TraversalAction
{
	Return,
	Skip,
	ReturnChildren
}
