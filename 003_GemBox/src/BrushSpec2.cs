/// <summary>
/// Two-state brush setting, with None (0) as the default and Standard as 1.
/// </summary>
internal enum BrushSpec2
{
    None = 0,
    Standard = 1
}
