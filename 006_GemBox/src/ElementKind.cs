internal enum ElementKind
{
	/// <summary>
	/// Rule is 0, and Group 1 and Instruction 2 follow by order.
	/// </summary>
	Rule,
	/// <summary>
	/// A group.
	/// </summary>
	Group,
	Instruction
}
