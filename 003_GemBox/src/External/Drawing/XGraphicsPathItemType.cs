#pragma warning disable

namespace External.Drawing
{
	/// <summary>
	/// Specifies type of path.
	/// </summary>
	internal enum XGraphicsPathItemType
	{
		/// <summary>
		/// Specifies whether the list of XPoints that is passed to DrawLines is a series of zero or more XLines.
		/// </summary>
		Lines,

		/// <summary>
		/// Specifies that the points are a series of zero or more Bezier curves.
		/// </summary>
		Beziers,

		/// <summary>
		/// Specifies a series of cardinal splines. The tension of the curve is provided as a parameter.
		/// </summary>
		Curve,

		/// <summary>
		/// Specifies an arc of an ellipse.
		/// </summary>
		Arc,

		/// <summary>
		/// Specifies a rectangle.
		/// </summary>
		Rectangle,

		/// <summary>
		/// Specifies a rounded rectangle.
		/// </summary>
		RoundedRectangle,

		/// <summary>
		/// Specifies an ellipse.
		/// </summary>
		Ellipse,

		/// <summary>
		/// Specifies a polygon.
		/// </summary>
		Polygon,

		/// <summary>
		/// Ends the current figure.
		/// </summary>
		CloseFigure,

		/// <summary>
		/// Starts a new figure.
		/// </summary>
		StartFigure,
	}
}
