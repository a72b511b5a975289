/// <summary>
/// Match requirement levels in rising value order: Never, Can, Must.
/// </summary>
internal enum MatchRequirement
{
    Never = 0,
    Can = 1,
    Must = 2,
}
