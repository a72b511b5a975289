/// <summary>
/// Keeps the raw value, while the base codec receives it passed through ColorMatrices.Saturate.
/// </summary>
internal sealed class ScaledLength : BaseCodec
{
    private readonly float value;

    public ScaledLength(float dashSpacePortion) : base(ColorMatrices.Saturate(dashSpacePortion))
    {
        value = dashSpacePortion;
    }

    public float GetValue()
    {
        return value;
    }
}
