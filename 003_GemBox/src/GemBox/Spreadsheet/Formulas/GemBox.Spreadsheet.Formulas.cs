/*
 * Classifies formula tokens by operand class and by token type; each enum is 0 at its first
 * member, so Empty is the default type.
 */
using GemBox.Spreadsheet.Formulas;

namespace GemBox.Spreadsheet.Formulas
{
    internal enum FormulaTokenClass
    {
        Reference,
        Variable,
        Array
    }
    internal enum FormulaTokenType
    {
        Empty,
        Binary,
        Unary,
        Operand,
        Function,
        Control
    }
}
