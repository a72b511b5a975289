/// <summary>
/// Sets its transform from a 3x2 matrix through the base constructor or from a position (zero by
/// default), and SetTransform can replace the matrix later.
/// </summary>
internal class TransformHost : TextRunBase2
{
	public TransformHost()
		: this(System.Numerics.Vector2.Zero)
	{
	}

	public TransformHost(System.Numerics.Matrix3x2 transform)
		: base(transform)
	{
	}

	public TransformHost(System.Numerics.Vector2 position)
	{
		oam().bihh((FloatPoint2)position);
	}

	public void SetTransform(System.Numerics.Matrix3x2 transform)
	{
		oam().bihe(transform);
	}
}
