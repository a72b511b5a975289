/// <summary>
/// Color given as a short palette index together with its RGB bytes.
/// </summary>
internal interface IPaletteColor
{
  short Indexed { get; }

  byte[] RGB { get; }
}
