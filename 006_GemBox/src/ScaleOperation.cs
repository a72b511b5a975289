/// <summary>
/// Wraps a contrast matrix built from one float and keeps that float.
/// </summary>
internal sealed class ScaleOperation : ConfigurationSourceBase {
  private readonly float value;

  public ScaleOperation(float value)
    : base(ColorMatrices.CreateContrastMatrix(value))
  {
    this.value = value;
  }

  public float Value() => this.value;
}
