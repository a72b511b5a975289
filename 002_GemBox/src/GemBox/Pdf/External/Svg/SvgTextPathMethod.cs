/*
 * Text path methods Align and Stretch; Align is zero and therefore the default.
 */
using System.ComponentModel;

namespace GemBox.Pdf.External.Svg
{
  [TypeConverter(typeof(SvgTextPathMethodConverter))]
  internal enum SvgTextPathMethod
  {
    Align,
    Stretch
  }
}
