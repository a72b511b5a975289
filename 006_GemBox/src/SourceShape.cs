/// <summary>Specifies the way regions combine.</summary>
internal enum SourceShape
{
	/// <summary>The region is empty.</summary>
	None,
	/// <summary>The region is the result of intersecting a region with the current region.</summary>
	Intersection,
	/// <summary>The region is the result of uniting a region with the current region.</summary>
	Union,
	/// <summary>The region is the result of the difference resulting from excluding a region from the current region.</summary>
	Difference,
	/// <summary>The region is the result of the difference resulting from combining the current region with a region where the combined areas are excluded.</summary>
	Xor
}
