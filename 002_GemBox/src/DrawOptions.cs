/// <summary>
/// Stroke drawing settings where width and stroke can be set. WithTransform and Clone return
/// DrawOptions, and AppendTo writes the path into a path builder.
/// </summary>
internal interface DrawOptions {
	SubpathState GetSubpathState();
	BoundsF GetBrush();
	FillRule3 GetStroke();
	void SetStroke(FillRule3 stroke);
	float GetWidth();
	void SetWidth(float width);
	System.Collections.Generic.IEnumerable<IEnabledState> GetSegments();
	DrawOptions WithTransform(System.Numerics.Matrix3x2 transform);
	DrawOptions Clone();
	void AppendTo(PathGeometry4.PathBuilder2 builder);
}
