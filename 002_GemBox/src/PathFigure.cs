/*
 * Draw options backed by two shared instances, one closed and one open, with no brush, segments or
 * geometry. WithTransform returns the same instance, and AddTo adds nothing to the builder.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

internal sealed class PathFigure : DrawOptions
{
	private readonly SubpathState state;

	private FillRule3 stroke;

	private float width = 1f;

	private PathFigure(SubpathState state)
	{
		this.state = state;
	}

	/// <summary>
	/// Every caller of CreateClosed shares this instance, so SetStroke or SetWidth on it changes
	/// what all of them see.
	/// </summary>
	private static readonly PathFigure closed = new PathFigure(SubpathState.Closed);

	private static readonly PathFigure open = new PathFigure(SubpathState.Open);

	public static PathFigure CreateClosed()
	{
		return closed;
	}

	public static PathFigure CreateOpen()
	{
		return open;
	}

	public SubpathState GetState()
	{
		return state;
	}

	public BoundsF GetBrush()
	{
		return BoundsF.Empty;
	}

	public FillRule3 GetStroke()
	{
		return stroke;
	}

	public void SetStroke(FillRule3 value)
	{
		stroke = value;
	}

	public float GetWidth()
	{
		return width;
	}

	public void SetWidth(float value)
	{
		width = value;
	}

	/// <summary>
	/// Returns the closed instance even when called on the open one.
	/// </summary>
	public DrawOptions Clone()
	{
		return CreateClosed();
	}

	public IEnumerable<IEnabledState> GetSegments()
	{
		return Array.Empty<IEnabledState>();
	}

	public DrawOptions WithTransform(Matrix3x2 transform)
	{
		return this;
	}

	public void AddTo(PathGeometry4.PathBuilder2 builder)
	{
	}
}
