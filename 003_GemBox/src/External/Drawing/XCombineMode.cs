#pragma warning disable

namespace External.Drawing
{
	/// <summary>
	/// Specifies how to combine two geometries.
	/// </summary>
	internal enum XCombineMode
	{
		/// <summary>
		/// The geometries are replaced with each another.
		/// </summary>
		Replace,

		/// <summary>
		/// Combines the two selected geometries into a single selection, by selecting only the areas in which the two geometries overlap.
		/// </summary>
		Intersect,

		/// <summary>
		/// Combines the two selected geometries into a single selection, by selecting all areas contained in either or both of the two geometries.
		/// </summary>
		Union,

		/// <summary>
		/// Combines the two selected geometries into a single selection, by selecting all the area in either selection that does not overlap with the selection in the other.
		/// </summary>
		Xor,

		/// <summary>
		/// Combines the two selected geometries into a single selection, by selecting all the area of the original selection that is not in the new selection.
		/// </summary>
		Exclude,

		/// <summary>
		/// Combines the two selected geometries into a single selection, by selecting all the area of the new selection that is not in the original selection.
		/// </summary>
		Complement
	}
}
