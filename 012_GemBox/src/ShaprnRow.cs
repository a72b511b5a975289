/// <summary>
/// Two 3x3 gradient kernels with weights 3, 10, 3 for horizontal and vertical edges. Each call
/// allocates a new matrix.
/// </summary>
internal static class ShaprnRow
{
	public static Matrix2<float> SobelX()
	{
		return (Matrix2<float>)new float[,]
		{
			{ -3f, 0f, 3f },
			{ -10f, 0f, 10f },
			{ -3f, 0f, 3f }
		};
	}

	public static Matrix2<float> SobelY()
	{
		return (Matrix2<float>)new float[,]
		{
			{ 3f, 10f, 3f },
			{ 0f, 0f, 0f },
			{ -3f, -10f, -3f }
		};
	}
}
