/*
 * Adapts XYZ from a given white point to D65 with a matrix computed once in the constructor, then
 * runs the base D65-to-sRGB conversion.
 */
namespace GemBox.Drawing.ColorConversion;

internal sealed class XYZWithChromaticAdaptationTosRGBColorConverter : XYZTosRGBColorConverter
{
  private readonly ColorMatrix chromaticAdaptationMatrix;

  public XYZWithChromaticAdaptationTosRGBColorConverter(ColorVector white)
  {
    // Initialize.

    this.chromaticAdaptationMatrix = CalculateChromaticAdaptationMatrix(white, WhiteD65);
  }
  
  public override ColorVector Convert(ColorVector value)
  {
    // Convert.

    return base.Convert(this.chromaticAdaptationMatrix * value);
  }
}
