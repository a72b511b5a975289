/// <summary>
/// Unary operators positive, negative and percentage, with Positive at zero.
/// </summary>
internal enum UnaryKind : int
{
    Positive = 0,
    Negative = 1,
    Percentage = 2,
}
