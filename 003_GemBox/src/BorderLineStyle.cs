/// <summary>
/// Border line styles stored as short, with None as zero.
/// </summary>
internal enum BorderLineStyle : short
{
  None,
  Thin,
  Medium,
  Dashed,
  Dotted,
  Thick,
  Double,
  Hair,
  MediumDashed,
  DashDot,
  MediumDashDot,
  DashDotDot,
  MediumDashDotDot,
  SlantedDashDot,
}
