/*
 * Forwards drawing calls to a PathBuilder.Figure. The point, line, rectangle and triangle calls
 * pass their points on with addToPath true and isShadow false, and Pop calls one figure method.
 * Start, end, close, flush and SetBlendMode do nothing. Accept always returns true and
 * GetBlendMode always returns None. The explicit interface members ReceiveItem and ReceiveHeader
 * only call Accept and OnStart.
 */
using System.Numerics;

internal sealed class SurfaceForwarder : DrawingContext2
{
	private readonly PathBuilder.Figure figure;

	public SurfaceForwarder(PathBuilder.Figure figure)
	{
		this.figure = figure;
	}

	public void OnStart(in RectF bounds)
	{
	}

	public void OnEnd()
	{
	}

	public bool Accept(in RectF bounds, in PathState state)
	{
		return true;
	}

	public void OnClose()
	{
	}

	public void Flush()
	{
	}

	public void Pop()
	{
		figure.__nc1aa4e8c2d02a24e065e1115();
	}

	public void __ne7099cedcba0fe113dc23079(Vector2 point)
	{
		figure.__n009f3fd79748a6457983b780(in point, addToPath: true, isShadow: false);
	}

	public void DrawLines(Vector2 point)
	{
		figure.__nb0c926a6880f740b9459881e(in point, addToPath: true, isShadow: false);
	}

	public void DrawRectangle(Vector2 first, Vector2 second)
	{
		figure.__n6104e4e458f30cec63d2181f(in first, in second, addToPath: true, isShadow: false);
	}

	public void DrawTriangle(Vector2 first, Vector2 second, Vector2 third)
	{
		figure.__n0e8689de26058429e4647ebd(in first, in second, in third, addToPath: true, isShadow: false);
	}

	public FillMode4 GetBlendMode()
	{
		return FillMode4.None;
	}

	public void SetBlendMode(FillMode4 mode, Vector2 start, Vector2 end, float value)
	{
	}

	bool DrawingContext2.ReceiveItem(in RectF bounds, in PathState state)
	{
		return Accept(in bounds, in state);
	}

	void DrawingContext2.ReceiveHeader(in RectF bounds)
	{
		OnStart(in bounds);
	}
}
