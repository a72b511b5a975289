/// <summary>
/// Codec built from ColorMatrices.DesaturateRec709 of a float, keeping that float for GetFloat.
/// </summary>
internal sealed class FloatBox2 : BaseCodec
{
    private readonly float amount;
    public FloatBox2(float value) : base(ColorMatrices.DesaturateRec709(value)) {
        amount = value;
    }

    public float GetFloat() {
        return amount;
    }
}
