internal sealed partial class ObjectLocator
{
	public readonly OwnerContext owner;

	public readonly CurvePoint point;

	public ObjectLocator(in CurvePoint point)
	{
		this.point = point;
		// The owner is the curve of the given point.
		owner = point.Curve;
	}

	public bool Matches(byte[] data, in ReadOptions2 options)
	{
		// Wraps the array with ByteBuffer.FromArray and defers to the ByteBuffer overload.
		return Matches(ByteBuffer.FromArray(data), in options);
	}

	public override string ToString()
	{
		return point.Format(true);
	}
}
