/// <summary>
/// None, horizontal or vertical configuration, where None is the zero default.
/// </summary>
internal enum ProcessorConfiguration : int
{
    None = 0,
    Horizontal = 1,
    Vertical = 2,
}
