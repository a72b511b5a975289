/// <summary>
/// Keeps a position seeded from the context's X and Y; horizontal and vertical adds increase X or
/// Y, while AddCurve subtracts from X and AddArc subtracts from Y.
/// </summary>
internal sealed class TextPositionTracker : PathBuilder
{
	public override void Apply(RenderContext4 context)
	{
		SetX(context.X());
		SetY(context.Y());
	}

	public override void AddHorizontal(double value)
	{
		SetX(GetX() + value);
	}

	public override void AddVertical(double value)
	{
		SetY(GetY() + value);
	}

	public override void AddCurve(double value)
	{
		SetX(GetX() - value);
	}

	public override void AddArc(double value)
	{
		SetY(GetY() - value);
	}
}
