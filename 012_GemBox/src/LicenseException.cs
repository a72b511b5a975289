/// <summary>
/// A RenderException subtype whose only constructor passes its string argument straight to the base
/// constructor.
/// </summary>
internal sealed class LicenseException : RenderException
{
  public LicenseException(string paramName)
    : base(paramName)
  {
  }
}
