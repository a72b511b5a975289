/// <summary>
/// Five kinds numbered 0 through 4; InvalidNumberOfOperands is zero and therefore the default.
/// </summary>
internal enum FormulaErrorKind : global::System.Int32 {
  InvalidNumberOfOperands = 0,

  InvalidOperandType = 1,

  InvalidOperation = 2,

  InvalidOperandValue = 3,

  MissingOperator = 4
}
