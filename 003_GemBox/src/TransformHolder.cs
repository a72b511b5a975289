/*
 * Drawable that carries only a clip region; SetEnabled ignores its argument and GetTransform
 * always returns the identity matrix.
 */
using System.Diagnostics;
using System.Numerics;

internal readonly struct TransformHolder : IDrawable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ClipRegion clipRegion;

	public TransformHolder(in ClipRegion clipRegion)
	{
		this.clipRegion = clipRegion;
	}

	public void SetEnabled(bool _)
	{
	}

	public ClipRegion GetClipRegion()
	{
		return this.clipRegion;
	}

	public Matrix3x2 GetTransform()
	{
		return Matrix3x2.Identity;
	}
}
