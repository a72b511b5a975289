#pragma warning disable

namespace External.Drawing
{
	/// <summary>
	/// Specifies how the end of the line is drawn.
	/// </summary>
	internal enum XLineCap
	{
		/// <summary>
		/// Specifies a flat line cap.
		/// </summary>
		Flat,

		/// <summary>
		/// Specifies a round line cap.
		/// </summary>
		Round,

		/// <summary>
		/// Specifies a square line cap.
		/// </summary>
		Square,
	}
}
