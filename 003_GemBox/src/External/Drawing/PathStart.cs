#pragma warning disable

namespace External.Drawing
{
	/// <summary>
	/// Specifies interpretation of first point when adding XGraphicsPath data.
	/// </summary>
	internal enum PathStart
	{
		/// <summary>
		/// Add XGraphicsPath object with StartFigure() method call.
		/// </summary>
		MoveTo1st,

		/// <summary>
		/// Add XGraphicsPath object with AddLine() method call.
		/// </summary>
		LineTo1st,

		/// <summary>
		/// Ignore first point of points collection provided when using AddPath.
		/// </summary>
		Ignore1st
	};
}
