/// <summary>
/// Kinds of sectors in a compound file.
/// </summary>
internal enum SectorType
{
    /// <summary>
    /// Normal is 0, so it is the default of an unset field.
    /// </summary>
    Normal = 0,
    Mini = 1,
    FAT = 2,
    DIFAT = 3,
    RangeLockSector = 4,
    Directory = 5
}
