/*
 * Get and set pairs for two Vector4 points, P0 and P3.
 */
using System.Numerics;

internal interface IVectorProperty
{
    void SetP0(
        Vector4 value
    );

    Vector4 GetP0();

    void SetP3(
        Vector4 value
    );

    Vector4 GetP3();
}
