/// <summary>
/// Transform holding a 3x2 matrix, set whole through the base constructor or SetMatrix, or started
/// as a translation; the parameterless form uses zero.
/// </summary>
internal class MatrixTransform : TransformBase
{
    public MatrixTransform() : this(System.Numerics.Vector2.Zero)
    {
    }

    public MatrixTransform(System.Numerics.Matrix3x2 transform) : base(transform)
    {
    }

    public MatrixTransform(System.Numerics.Vector2 translation)
    {
        GetTransform().SetTranslation(translation);
    }

    public void SetMatrix(System.Numerics.Matrix3x2 matrix)
    {
        GetTransform().SetMatrix(matrix);
    }
}
