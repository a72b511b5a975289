/*
 * Maps XYZ relative to the D65 white into sRGB components in [0, 1]. A fixed matrix gives linear
 * RGB, then the sRGB transfer curve is applied. Create returns a subclass when a black point is
 * given or the white is not D65, and otherwise returns the shared Instance.
 */
using System;

namespace GemBox.Drawing.ColorConversion;

internal class XYZTosRGBColorConverter : ColorConverter
{
  public static readonly XYZTosRGBColorConverter Instance = new();
  
  protected static readonly ColorVector WhiteD65 = new(0.95047, 1, 1.08883);
  
  private static readonly ColorMatrix XYZD65ToLinearsRGBMatrix = new(
  3.2406255, -1.537208, -0.4986286,
  -0.9689307, 1.8757561, 0.0415175,
  0.0557101, -0.2040211, 1.0569959);

  protected XYZTosRGBColorConverter()
  {}

  public static XYZTosRGBColorConverter Create(ColorVector white, ColorVector? black)
  {
    // A black point takes precedence: that subclass handles any white itself.
    if (black != null)
      return new XYZWithBlackPointCompensationTosRGBColorConverter(white, black.Value);

    if (white != WhiteD65)
      return new XYZWithChromaticAdaptationTosRGBColorConverter(white);
    
    return Instance;
  }

  public override ColorVector Convert(ColorVector value)
  {
    value = XYZD65ToLinearsRGBMatrix * value;

    value = new ColorVector(FromLinear(value.X), FromLinear(value.Y), FromLinear(value.Z));
    // Colours outside the gamut can map outside [0, 1], so the result is clamped to the unit
    // range.
    value.Clamp();
    return value;

    // sRGB encoding: linear segment up to 0.0031308, power 1/2.4 above it. For example, v = 1
    // gives 1.055 − 0.055 = 1.
    static double FromLinear(double v) =>
      v > 0.0031308 ? 1.055 * Math.Pow(v, 1 / 2.4) - 0.055 : 12.92 * v;
  }
}
