/// <summary>
/// Five int error codes, 0 to 4, for problems with operands and operators.
/// </summary>
internal enum ErrorCode : int
{
    InvalidNumberOfOperands = 0,

    InvalidOperandType = 1,

    InvalidOperation = 2,

    InvalidOperandValue = 3,

    MissingOperator = 4,
}
