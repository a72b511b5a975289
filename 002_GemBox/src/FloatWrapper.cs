/// <summary>
/// Codec built from ColorMatrices.Brightness of a float, keeping that float for GetFloat.
/// </summary>
internal sealed class FloatWrapper : BaseCodec
{
    private readonly float amount;
    public FloatWrapper(float value) : base(ColorMatrices.Brightness(value)) {
        amount = value;
    }

    public float GetFloat() {
        return amount;
    }
}
