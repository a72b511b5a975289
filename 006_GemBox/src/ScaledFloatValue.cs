/// <summary>
/// Keeps the scale it was built with and hands ColorMatrices.CreateBrightnessMatrix(scale) to the
/// base class.
/// </summary>
internal sealed class ScaledFloatValue : ConfigurationSourceBase
{
    private readonly float scale;

    public ScaledFloatValue(float scale) : base(ColorMatrices.CreateBrightnessMatrix(scale))
    {
        this.scale = scale;
    }

    public float GetScale()
    {
        return this.scale;
    }
}
