/// <summary>
/// Reference options as bit values; Optional is zero, so it is simply the absence of Required.
/// </summary>
internal enum ReferenceFlags
{
    Optional = 0,
    Required = 1,
    Direct = 2,
    Indirect = 4,
    SetExistingIndirect = 8,
}
