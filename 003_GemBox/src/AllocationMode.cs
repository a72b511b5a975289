/// <summary>
/// Two-state mode where None is 0, which is also the default value of an unset field.
/// </summary>
internal enum AllocationMode
{
    None = 0,
    Clean = 1
}
