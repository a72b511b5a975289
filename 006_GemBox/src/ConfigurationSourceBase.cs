// Base of the colour-matrix filters (sepia, warm, invert blend, ...) in the shape its callers use: it keeps the matrix that RenderBase applies.
internal abstract class ConfigurationSourceBase
{
    private readonly Matrix4x5 matrix;

    protected ConfigurationSourceBase(Matrix4x5 matrix)
    {
        this.matrix = matrix;
    }

    public Matrix4x5 GetMatrix() => matrix;
}
