/// <exclude/>
internal sealed class ScaledFloat : ConfigurationSourceBase
{
    /// <summary>
    /// The base gets a scale matrix built from the same value that GetValue later returns.
    /// </summary>
    public ScaledFloat(float deviceProperties) : base(ColorMatrices.CreateScaleMatrix(deviceProperties))
    {
        _dpi = deviceProperties;
    }

    private readonly float _dpi;

    public float GetValue()
    {
        return _dpi;
    }
}
