using System.Numerics;

/// <summary>
/// A bounds provider that returns the rectangle it was built with, ignores the flip flag and always
/// reports the identity transform.
/// </summary>
internal readonly struct TransformContext : BoundsProvider
{
	private readonly PreciseRect bounds;

	public TransformContext(in PreciseRect box)
	{
		this.bounds = box;
		return;
	}

	public void ApplyFlag(bool flipVertical)
	{
		return;
	}

	public PreciseRect BoundSource() => this.bounds;

	public Matrix3x2 Transform() => Matrix3x2.Identity;
}
