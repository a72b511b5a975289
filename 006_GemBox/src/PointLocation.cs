/// <summary>
///           Specifies the spatial relationship of a point to a path.
///           </summary>
internal enum PointLocation
{
	/// <summary>
	/// Specifies that a specified point falls inside a path.
	/// </summary>
	Inside,
	/// <summary>
	/// Specifies that a specified point does not fall inside a path.
	/// </summary>
	Outside,
	/// <summary>
	/// Specifies that a specified point lies exactly on a path.
	/// </summary>
	OnEdge
}
