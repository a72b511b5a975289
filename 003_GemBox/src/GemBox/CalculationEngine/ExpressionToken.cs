/*
 * Holds one expression token: its kind, its value as an untyped object, and its position, all
 * fixed at construction.
 */
namespace GemBox.CalculationEngine
{
    internal sealed class ExpressionToken
    {
        public ExpressionTokenType TokenType { get; }

        public object Value { get; }

        public int Position { get; }

        public ExpressionToken(ExpressionTokenType tokenType, object value, int position)
        {
            TokenType = tokenType;
            Value = value;
            Position = position;
        }
    }
}
