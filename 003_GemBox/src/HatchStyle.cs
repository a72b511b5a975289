/// <summary>
/// Six hatch patterns: horizontal, vertical, two diagonals and two crosses.
/// </summary>
internal enum HatchStyle
{
  HS_HORIZONTAL,
  HS_VERTICAL,
  HS_FDIAGONAL,
  HS_BDIAGONAL,
  HS_CROSS,
  HS_DIAGCROSS,
}
