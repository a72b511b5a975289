/// <summary>
/// Ways to combine two shapes: none, intersection, union, difference or exclusive-or.
/// </summary>
internal enum BooleanOperation
{
	None,
	Intersection,
	Union,
	Difference,
	Xor
}
