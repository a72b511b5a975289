/// <summary>
/// Applies MathFunctions.asjw to a single double value.
/// </summary>
internal sealed class ScalarFunction : MathFunctionBase
{
  /// <summary>
  /// Initializes a new instance of <see cref="ScalarFunction"/> class.
  /// </summary>
  public ScalarFunction() : base()
  {
  }

  /// <inheritdoc/>
  public override double Evaluate(double value)
  {
    return MathFunctions.asjw(value);
  }
}
