/// <summary>Join style of drawn lines connected at a shared endpoint.</summary>
internal enum LineJoin2
{
	/// <summary>Produces a surface pinched to a point at the connecting line junction.</summary>
	Miter,
	/// <summary>Cuts the corner formed by the intersecting stroked lines so that the inside rectangle stroke coincides with the line flow; fills remaining triangle between lines with the connection fill color.</summary>
	Bevel,
	/// <summary>Rounds the corner at the connecting line junction.</summary>
	Round,
	/// <summary>Clipped miter join.</summary>
	MiterClipped
}
