/// <summary>
/// Ways text wraps around an object, from inline and both sides to top-bottom, none or in front of
/// text.
/// </summary>
internal enum TextWrapping
{
  Inline,
  BothSides,
  Left,
  Right,
  Largest,
  TopBottom,
  None,
  InFrontOfText,
}
