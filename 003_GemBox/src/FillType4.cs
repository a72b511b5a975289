/// <summary>
/// Fill kinds: solid, pattern, texture, picture, five shade variants and background.
/// </summary>
internal enum FillType4
{
  Solid,
  Pattern,
  Texture,
  Picture,
  Shade,
  ShadeCenter,
  ShadeShape,
  ShadeScale,
  ShadeTitle,
  Background,
}
