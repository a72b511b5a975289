/*
 * Computes the axis-aligned box of a Vector2 array lazily and reports an identity transform. On
 * first use, while m_Bouding is still empty, the Bounds getter takes the X and Y minima as the
 * origin and max minus min as width and height.
 */
using System.Linq;
using System.Numerics;

#pragma warning disable 1591

internal struct PointCloudBounds : IBounded
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Vector2[] coordinates;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Bounds m_Bouding;

	public PointCloudBounds(Vector2[] coordinates)
	{
		this.coordinates = coordinates;

		this.m_Bouding = Bounds.Empty;
	}

	public void SetCoordinateFlip(bool flip)
	{
	}

	public Bounds Bounds
	{
		get
		{
			// Because this is a struct, only the copy whose getter ran keeps the cached box. An
			// empty coordinate array makes Min throw InvalidOperationException.
			if (m_Bouding.IsEmpty)
				this.m_Bouding = new Bounds(
					coordinates.Select(coordinate => coordinate.X).Min(), 
					coordinates.Select(coordinate => coordinate.Y).Min(), 
					coordinates.Select(coordinate => coordinate.X).Max() - coordinates.Select(coordinate => coordinate.X).Min(), 
					coordinates.Select(coordinate => coordinate.Y).Max() - coordinates.Select(coordinate => coordinate.Y).Min()
				);

			return m_Bouding;
		}
	}

	public Matrix3x2 Transform
	{
		get
		{
			return Matrix3x2.Identity;
		}
	}
}
