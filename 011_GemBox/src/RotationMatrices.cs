/// <summary>
/// Returns two fixed 2×2 float matrices, built as float[,] and converted to Matrix2D&lt;float&gt;:
/// diag(1, −1) and [[0, 1], [−1, 0]].
/// </summary>
internal static class RotationMatrices
{
    public static Matrix2D<float> Reflection()
    {
        float[,] array = new float[2, 2];
        array[0, 0] = 1f;
        array[1, 1] = -1f;
        return array;
    }

    public static Matrix2D<float> Rotation90()
    {
        float[,] array = new float[2, 2];
        array[0, 1] = 1f;
        array[1, 0] = -1f;
        return array;
    }
}
