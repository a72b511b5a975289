/// <summary>
/// Grades a fill as none, simple or complex, in rising order of value.
/// </summary>
internal enum FillComplexity
{
    None = 0,
    Simple = 1,
    Complex = 2,
}
