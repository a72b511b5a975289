/// <summary>
/// Shape formatting contract: read a paint target and shadow, get or set outline and fill, and
/// clear via Clear2.
/// </summary>
internal interface IShapeFormatting
{
	PaintTarget GetTarget();

	FillMode GetOutline();

	void SetOutline(FillMode mode);

	FillMode GetFill();

	void SetFill(FillMode mode);

	LineCapStyle GetShadow();

	void Clear2();
}
