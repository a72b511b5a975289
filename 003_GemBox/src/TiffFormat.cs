/// <summary>
/// TIFF variant: Default, the zero value, or BigTIFF.
/// </summary>
internal enum TiffFormat
{
  Default,
  BigTIFF,
}
