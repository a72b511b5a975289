/// <summary>
/// Builds fresh 2x2 float matrices: one keeps the first coordinate and negates the second, the
/// other is a quarter-turn rotation.
/// </summary>
internal static class MatrixFactory
{
	#region FlipMatrix

	public static Matrix2<float> FlipMatrix()
	{
		return (Matrix2<float>)new float[,]{
			{1, 0},
			{0, -1}
		};
	}

	#endregion

	#region Rotate90Matrix

	public static Matrix2<float> Rotate90Matrix()
	{
		return (Matrix2<float>)new float[,]{
			{0, 1},
			{-1, 0}
		};
	}

	#endregion
}
