/// <summary>
/// Five kinds of formula error, from operand count to a missing operator.
/// </summary>
internal enum FormulaErrorKind
{
    InvalidNumberOfOperands,
    InvalidOperandType,
    InvalidOperation,
    InvalidOperandValue,
    MissingOperator,
}
