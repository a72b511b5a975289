/// <summary>
/// Describes a color space by a white point, primaries and one gamma value. It converts a component
/// to pixels with PowerMath.Power and back with PowerMath.Root, both using that gamma. Equals and
/// GetHashCode both use the gamma and the two base keys, so spaces that are equal under Equals also
/// hash alike and can serve as cache keys.
/// </summary>
internal sealed class GammaColorSpace : CacheKey {
    private readonly float gammaValue;

    public GammaColorSpace(float gamma, Point3D whitePoint, TriangleVertices primaries) : base(whitePoint, primaries) {
        gammaValue = gamma;
    }

    public float Scale() {
        return gammaValue;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override float ConvertFromPixels(float value) {
        return PowerMath.Root(value, Scale());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override float ConvertToPixels(float value) {
        return PowerMath.Power(value, Scale());
    }

    public override bool Equals(object obj) {
        if (obj == null) {
            return false;
        }
        if ((object)this == obj) {
            return true;
        }
        GammaColorSpace other = obj as GammaColorSpace;
        if (other != null) {
            // Gamma is compared first, then the two base keys, and any difference gives false.
            if (Scale().Equals(other.Scale())) {
                if (GetFirstKey().Equals(other.GetFirstKey())) {
                    return GetSecondKey().Equals(other.GetSecondKey());
                }
            }
            return false;
        }
        return false;
    }

    public override int GetHashCode() {
        return HashBuilder.Combine<Point3D, TriangleVertices, float>(GetFirstKey(), GetSecondKey(), Scale());
    }
}
