/// <summary>
/// Logical operators.
/// </summary>
internal enum LogicalOperator
{
    /// <summary>
    /// Unknown has a null field name and is the 0 default.
    /// </summary>
    [FieldName(null, false)]
    Unknown = 0,
    And = 1,
    Or = 2,
    Not = 3
}
