/// <summary>
/// Allocation choice stored as an int, where None is zero and the default.
/// </summary>
internal enum AllocationOptions
    : int
{
    None = 0,
    Clean = 1
}
