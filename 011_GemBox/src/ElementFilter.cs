/// <summary>
/// Gives read access to fill, line, shadow and text-body settings, write access only to line and
/// shadow, and a Reset.
/// </summary>
internal interface ElementFilter
{
	FillRule2 GetFill();

	FillMode GetLine();

	void SetLine(FillMode value);

	FillMode GetShadow();

	void SetShadow(FillMode value);

	LineCap2 GetTextBody();

	void Reset();
}
