/// <summary>
/// Where a setting applies.
/// </summary>
internal enum ApplyScope
{
    /// <summary>
    /// All is 0, so an unset scope applies to every item.
    /// </summary>
    All = 0,
    First = 1
}
