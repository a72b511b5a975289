/// <summary>
/// Sector kinds, including FAT, DIFAT, mini, range-lock and directory sectors.
/// </summary>
internal enum SectorType
{
    Normal,
    Mini,
    FAT,
    DIFAT,
    RangeLockSector,
    Directory,
}
