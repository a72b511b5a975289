#pragma warning disable

namespace External.Drawing
{
	/// <summary>
	/// Specifies the dash style of a pen.
	/// </summary>
	internal enum XDashStyle
	{
		/// <summary>
		/// Specifies a solid line.
		/// </summary>
		Solid,

		/// <summary>
		/// Specifies a dashed line.
		/// </summary>
		Dash,

		/// <summary>
		/// Specifies a dotted line.
		/// </summary>
		Dot,

		/// <summary>
		/// Specifies a dash-dot line.
		/// </summary>
		DashDot,

		/// <summary>
		/// Specifies a dash-dot-dot line.
		/// </summary>
		DashDotDot,

		/// <summary>
		/// Specifies a double line.
		/// </summary>
		Double = 6,

		/// <summary>
		/// Not supported.
		/// </summary>
		Custom = 5,
	}
}
