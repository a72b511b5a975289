#pragma warning disable

namespace External.Drawing
{
	/// <summary>
	/// Specifies how the interior of a path is determined.
	/// </summary>
	internal enum XFillMode
	{
		/// <summary>
		/// Specifies the alternate fill mode.
		/// </summary>
		Alternate,

		/// <summary>
		/// Specifies the winding fill mode.
		/// </summary>
		Winding,
	}
}
