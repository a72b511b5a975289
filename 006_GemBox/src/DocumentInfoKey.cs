/// <summary>
/// Keys of document information entries.
/// </summary>
internal enum DocumentInfoKey
{
    /// <summary>
    /// Each FieldName attribute holds a name string for its value, and Unknown carries null there.
    /// </summary>
    [FieldName(null, false)]
    Unknown = 0,
    [FieldName("S", false)]
    String = 1,
    [FieldName("D", false)]
    Date = 2,
    [FieldName("N", false)]
    Number = 3,
    [FieldName("F", false)]
    Name = 4,
    [FieldName("Desc", false)]
    Description = 5,
    [FieldName("ModDate", false)]
    ModificationDate = 6,
    /// <summary>
    /// CreationDate, Size and CompressedSize carry no FieldName attribute, unlike the other keys
    /// after Unknown.
    /// </summary>
    CreationDate = 7,
    Size = 8,
    CompressedSize = 9,
    [FieldName("AFRelationship", false)]
    AssociatedRelationship = 10
}
