/*
 * Converts XYZ to sRGB with black point compensation. Input is adapted from its white to
 * equal-energy white E. It is then scaled and offset so that the black point's Y maps to 0 while 1
 * stays 1. Finally it is adapted from E to D65 and passed to the base D65 conversion.
 */
namespace GemBox.Drawing.ColorConversion;

internal sealed class XYZWithBlackPointCompensationTosRGBColorConverter : XYZTosRGBColorConverter
{
  private static readonly ColorVector WhiteE = new(1, 1, 1);
  private static readonly ColorMatrix ChromaticAdaptationFromEToD65Matrix =
    CalculateChromaticAdaptationMatrix(WhiteE, WhiteD65);
  
  private readonly ColorMatrix chromaticAdaptationToEMatrix;
  private readonly double scale;
  private readonly ColorVector offset;

  public XYZWithBlackPointCompensationTosRGBColorConverter(ColorVector white, ColorVector black)
  {
    // Initialize.

    this.chromaticAdaptationToEMatrix = CalculateChromaticAdaptationMatrix(white, WhiteE);
    // The black point is moved to D65 before its Y is taken. An empty matrix is skipped and leaves
    // it unchanged.
    var chromaticAdaptationToD65Matrix = CalculateChromaticAdaptationMatrix(white, WhiteD65);
    if (!chromaticAdaptationToD65Matrix.IsEmpty)
      black = chromaticAdaptationToD65Matrix * black;

    // For example, black.Y = 0.2 gives scale 1.25 and offset −0.25, so 0.2 maps to 0 and 1 maps to
    // 1. The same offset is used for X, Y and Z.
    this.scale = 1 / (1 - black.Y);
    double offset = 1 - this.scale;
    this.offset = new ColorVector(offset, offset, offset);
  }
  
  public override ColorVector Convert(ColorVector value)
  {
    // Check.

    var chromaticAdaptationToEMatrix = this.chromaticAdaptationToEMatrix;
    // An empty adaptation matrix is skipped, leaving the value as it is.
    if (!chromaticAdaptationToEMatrix.IsEmpty)
      value = this.chromaticAdaptationToEMatrix * value;

    value = scale * value + offset;

    // Convert.

    value = ChromaticAdaptationFromEToD65Matrix * value;
    return base.Convert(value);
  }
}
