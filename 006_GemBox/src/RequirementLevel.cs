/// <summary>
/// Whether something may or must happen.
/// </summary>
internal enum RequirementLevel
{
    /// <summary>
    /// Ordered by strength, so a comparison such as level &gt;= Can holds for Can and Must.
    /// </summary>
    Never = 0,
    Can = 1,
    Must = 2
}
