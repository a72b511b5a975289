/// <summary>
/// Three shaping levels: none, simple or complex.
/// </summary>
internal enum ShapingLevel
{
    None = 0,
    Simple = 1,
    Complex = 2,
}
