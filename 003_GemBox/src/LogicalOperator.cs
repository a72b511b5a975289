/// <summary>
/// And, Or and Not, with Unknown at zero carrying a null ValueLabel.
/// </summary>
internal enum LogicalOperator : int
{
    [ValueLabel(null, false)]
    Unknown = 0,
    And = 1,
    Or = 2,
    Not = 3,
}
