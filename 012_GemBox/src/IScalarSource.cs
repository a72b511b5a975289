/// <summary>
/// Provides a scalar value and applies a scale to a given float.
/// </summary>
internal interface IScalarSource
{
    float GetScalar();
    float ApplyScale(float value);
}
