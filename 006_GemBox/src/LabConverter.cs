/// <summary>
/// Converts a CIE L*a*b* color to XYZ. It derives the f values from L, a and b, maps each through
/// BitMath.oum or a linear segment, clamps the results to [0, 1] and scales them by the white point
/// carried in the value's tag.
/// </summary>
internal sealed class LabConverter
{
    /// <summary>Converts the specified Lab color to XYZ values scaled by the white point it carries.</summary>
    /// <param name="value">Color to convert.</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public FloatVector3 ToRgb(in TaggedPoint3 value)
    {
        float lightness = value.X;
        float aValue = value.Y;
        float bValue = value.Z;
        float fy = (lightness + 16f) / 116f;
        float fx = aValue / 500f + fy;
        float fz = fy - bValue / 200f;

        float fxCubed = BitMath.oum(fx);
        float fzCubed = BitMath.oum(fz);

        // 0.008856452 and 903.2963 are the CIE epsilon and kappa, and 8.000001 lies just above
        // their product. For example, L = 5 gives y = 5 / 903.2963 ≈ 0.0055.
        float x = (fxCubed > 0.008856452f) ? fxCubed : ((116f * fx - 16f) / 903.2963f);
        float y = (lightness > 8.000001f) ? BitMath.oum((lightness + 16f) / 116f) : (lightness / 903.2963f);
        float z = (fzCubed > 0.008856452f) ? fzCubed : ((116f * fz - 16f) / 903.2963f);

        System.Numerics.Vector3 whitePoint = new System.Numerics.Vector3(value.Tag.actk, value.Tag.actl, value.Tag.actm);
        return new FloatVector3(System.Numerics.Vector3.Clamp(new System.Numerics.Vector3(x, y, z), System.Numerics.Vector3.Zero, System.Numerics.Vector3.One) * whitePoint);
    }
}
