/// <summary>
/// Sets the scale to 100.0 and fixed text and background colors when constructed.
/// </summary>
internal sealed class ThemeDefaults : DefaultsBase
{
  public ThemeDefaults()
  {
    scalePercent = 100.0;
    textColor = new Color((byte)255, (byte)0, (byte)0, (byte)0);
    backgroundColor = new Color((byte)255, (byte)255, (byte)255, (byte)255);
  }
}
