/// <summary>
/// DocumentBase built with Brush2.Default and the given resample settings, or a fresh
/// ResampleSettings by default.
/// </summary>
internal sealed class DefaultEncoder2 : DocumentBase
{
  public DefaultEncoder2()
    : this(new ResampleSettings())
  {
  }
  public DefaultEncoder2(ResampleSettings settings)
    : base(Brush2.Default, settings)
  {
  }
}
