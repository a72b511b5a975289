/*
 * Turns L*a*b* values into sRGB. Convert undoes the Lab curve to get XYZ scaled by the stored
 * white point, then hands that XYZ to the converter that XYZTosRGBColorConverter.Create chose for
 * the white and optional black point. Convert never clamps its input.
 */
namespace GemBox.Drawing.ColorConversion;

internal sealed class LabTosRGBColorConverter : ColorConverter
{
  private readonly ColorVector white;
  private readonly DoubleInterval[] range;
  private readonly XYZTosRGBColorConverter converter;

  public LabTosRGBColorConverter(ColorVector white, ColorVector? black, DoubleInterval[] range)
  {
    // Initialize.

    this.white = white;
    this.range = range;
    this.converter = XYZTosRGBColorConverter.Create(white, black);
  }
  
  /// <summary>
  /// Limits each component to the matching entry of range, so range needs at least three entries.
  /// </summary>
  public void Clamp(ref ColorVector value)
  {
    // Clamp.

    value.Clamp(range[0], range[1], range[2]);
  }

  public override ColorVector Convert(ColorVector value)
  {
    // Convert.

    double t0 = (value.X + 16) / 116;
    double t1 = t0 + value.Y / 500;
    double t2 = t0 - value.Z / 200;

    value = new ColorVector(white.X * g(t1), white.Y * g(t0), white.Z * g(t2));
    return this.converter.Convert(value);

    static double g(double x) => x < 6.0 / 29 ? 108.0 / 841 * (x - 4.0 / 29) : x * x * x;
  }

  public void Convert(double[] inValue, double[] outValue)
  {
    // Convert.

    var r = Convert(new ColorVector(inValue[0], inValue[1], inValue[2]));

    outValue[0] = r.X;
    outValue[1] = r.Y;
    outValue[2] = r.Z;
  }
}
