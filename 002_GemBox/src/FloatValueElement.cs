/// <summary>
/// Keeps a float and passes ColorMatrices.Negate of it to the BaseCodec constructor.
/// </summary>
internal sealed class FloatValueElement : BaseCodec {
    private readonly float value;
    public FloatValueElement(float value) : base(ColorMatrices.Negate(value)) {
        this.value = value;
    }
    public float GetValue() {
        return value;
    }
}
