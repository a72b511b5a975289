/// <summary>
/// Maps single floats by passing each value straight to two CurveMath methods, one for Forward and
/// one for Inverse, both marked for aggressive inlining; the constructor only forwards its
/// arguments to the base.
/// </summary>
internal sealed class InlineFloatMapper : FloatMapperBase {
    public InlineFloatMapper(PixelValue value, MapperOptions options) : base(value, options) {
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override float Forward(float value) {
        return CurveMath.auly(value);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override float Inverse(float value) {
        return CurveMath.aulx(value);
    }
}
