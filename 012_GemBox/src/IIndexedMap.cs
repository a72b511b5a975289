/// <summary>
/// Region query that maps indices, computes an offset from x and y, and merges or replaces the
/// setting at an index.
/// </summary>
internal interface IIndexedMap : IRegionQuery, IRasterSource
{
    int MapIndex(int index);
    int ComputeOffset(int x, int y);
    SettingBase Merge(int index, SettingBase setting);
    SettingBase Replace(int index, SettingBase setting);
}
