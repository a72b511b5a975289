/*
 * A codec built from a uniform scale matrix of the given factor; the factor itself is kept so it
 * can be read back.
 */
#nullable disable
internal sealed class FloatValue : BaseCodec
{

    private readonly float value;

    public FloatValue(float a)
      : base(ColorMatrices.UniformScale(a))
    {
        this.value = a;
    }

    public float GetValue()
    {
        return this.value;
    }
}
