/*
 * Converts RGB triples to XYZ with a matrix that is built once from a render mode, which defaults
 * to a preset.
 */
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class RgbToXyzConverter : PrimariesMatrixFactory
{
    private readonly Matrix4x4 _matrix;
    private readonly RenderMode _mode;

    public RgbToXyzConverter()
        : this(RenderModePresets.Default)
    {
    }

    public RgbToXyzConverter(RenderMode mode)
    {
        _mode = mode;
        _matrix = PrimariesMatrixFactory.CreateRgbToXyzMatrix(mode);
    }

    public RenderMode GetMode()
    {
        return _mode;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ContextType Transform(in TransformSet value)
    {
        return new ContextType(Vector3.Transform(value.ToVector3(), _matrix));
    }
}
