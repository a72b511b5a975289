/*
 * A color transform that holds a Vector4 tint and a Vector4 offset, each with a getter and a
 * setter.
 */
using System.Numerics;

internal interface IColorTransform
{
    void SetTint(Vector4 tint);

    Vector4 GetTint();

    void SetOffset(Vector4 offset);

    Vector4 GetOffset();
}
