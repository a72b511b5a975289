/// <summary>
/// A bounds provider that returns the bounds it was built with and an identity matrix; SetEnabled
/// does nothing.
/// </summary>
internal readonly struct RectFill : BoundsProvider
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Bounds bounds;
	public RectFill(in Bounds bounds)
	{
		this.bounds = bounds;
	}

	public void SetEnabled(bool enabled)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Bounds GetBounds()
	{
		return this.bounds;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Numerics.Matrix3x2 GetMatrix()
	{
		return System.Numerics.Matrix3x2.Identity;
	}
}
