/*
 * Pairs a Vector4 array with a jagged vertex array; the readonly fields keep the caller's arrays,
 * whose elements stay writable.
 */
using System.Diagnostics;
using System.Numerics;

internal readonly struct ColorTileData
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly Vector4[] Faces;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly ColorVertex[][] Vertices;

    public ColorTileData(Vector4[] faces, ColorVertex[][] vertices)
    {
        this.Faces = faces;
        this.Vertices = vertices;
    }
}
