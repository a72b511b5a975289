/// <summary>Specifies the arrow head style.</summary>
internal enum LineEndingStyle2
{
	/// <summary>
	/// Unknown has a null name. Open, Closed, the reverse pair and Round carry explicit names
	/// (OpenArrow, ClosedArrow, ROpenArrow, RClosedArrow, Circle), while None, Butt, Diamond,
	/// Square and Slash have none.
	/// </summary>
	[FieldName(null, false)]
	Unknown,
	/// <summary>No arrow head at this end of the line.</summary>
	None,
	/// <summary>Two short lines meeting in an acute angle as an arrow head.</summary>
	[FieldName("OpenArrow", false)]
	Open,
	/// <summary>Two short lines meeting in an acute angle as an arrow head and connected by a third line to form a triangle which is filled with the annotation's border color.</summary>
	[FieldName("ClosedArrow", false)]
	Closed,
	/// <summary>Mirror image of OpenArrow.</summary>
	[FieldName("ROpenArrow", false)]
	OpenReverse,
	/// <summary>Mirror image of ClosedArrow.</summary>
	[FieldName("RClosedArrow", false)]
	ClosedReverse,
	/// <summary>Short line at the endpoint perpendicular to the line itself.</summary>
	Butt,
	/// <summary>Diamond shape filled with the annotation's border color.</summary>
	Diamond,
	/// <summary>Circle filled with the annotation's border color.</summary>
	[FieldName("Circle", false)]
	Round,
	/// <summary>Square filled with the annotation's border color.</summary>
	Square,
	/// <summary>Short line at the endpoint approximately 30 degrees clockwise from perpendicular to the line itself.</summary>
	Slash
}
