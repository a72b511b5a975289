/// <summary>
/// Provides two 2x2 matrices: a reflection that negates the second axis, and a quarter turn that
/// swaps the axes with one sign change.
/// </summary>
internal static class OrthogonalMatrices
{
    public static Matrix2<float> GetReflectionMatrix()
    {
        return (Matrix2<float>)new float[,] { { 1f, 0f }, { 0f, -1f } };
    }

    public static Matrix2<float> GetQuarterTurnMatrix()
    {
        return (Matrix2<float>)new float[,] { { 0f, 1f }, { -1f, 0f } };
    }
}
