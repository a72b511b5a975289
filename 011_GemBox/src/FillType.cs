/// <summary>
/// Fill kind, tiling or shading; Tiling is 0, the default value.
/// </summary>
internal enum FillType
{
    Tiling,
    Shading,
}
