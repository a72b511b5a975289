/// <summary>
/// Declares forward and inverse per-index transforms of SettingBase values.
/// </summary>
internal interface IGlyphTransform : IRegionQuery, IRasterSource
{
    SettingBase Transform(int index, SettingBase value);
    SettingBase InverseTransform(int index, SettingBase value);
}
