/// <summary>
/// Names document info fields; most members carry a CMapInfo key such as "Desc" or
/// "AFRelationship", while CreationDate, Size and CompressedSize carry none.
/// </summary>
internal enum DocumentInfoField
{
    [CMapInfo(null, false)]
    Unknown = 0,
    [CMapInfo("S", false)]
    String = 1,
    [CMapInfo("D", false)]
    Date = 2,
    [CMapInfo("N", false)]
    Number = 3,
    [CMapInfo("F", false)]
    Name = 4,
    [CMapInfo("Desc", false)]
    Description = 5,
    [CMapInfo("ModDate", false)]
    ModificationDate = 6,
    CreationDate = 7,
    Size = 8,
    CompressedSize = 9,
    [CMapInfo("AFRelationship", false)]
    AssociatedRelationship = 10,
}
