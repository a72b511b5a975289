/// <summary>Specifies how the endpoints of the joined lines are handled when the joins use miter joins.</summary>
internal enum LineCapStyle2
{
	/// <summary>The ends of the lines are squared off at the endpoints.</summary>
	Butt,
	/// <summary>The lines are capped off with semicircular arcs with the diameter equal to the line width.</summary>
	Round,
	/// <summary>The lines are capped off by squaring off the ends of the lines at a distance equal to half the line width.</summary>
	Square,
	/// <summary>The ends of miter joined lines are capped off with a line following the slope at which the lines are joined, ending a distance equal to one-half the line width at both ends.</summary>
	Polygon,
	/// <summary>The ends of the lines are connected by an arc whose diameter is equal to the line width.</summary>
	Joined
}
