/*
 * Holds a BitmapFrame2 outline and a list of point lists as plain settable state. The accessors
 * store and return references as given, without checks.
 */
using System.Collections.Generic;
using System.Numerics;

internal sealed class PathGeometry5 : IOptions
{
	public PathGeometry5()
	{
	}

	public BitmapFrame2 GetOutline()
	{
		return this.m_outline;
	}

	public void SetOutline(BitmapFrame2 value)
	{
		this.m_outline = value;
	}

	public IList<IList<Vector2>> GetPaths()
	{
		return this.m_paths;
	}

	public void SetPaths(IList<IList<Vector2>> value)
	{
		this.m_paths = value;
	}

	private BitmapFrame2 m_outline;

	private IList<IList<Vector2>> m_paths;
}
