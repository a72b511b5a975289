using System;

namespace External.CalculationEngine
{
    /// <summary>
    /// Provides the basic data type for tokenizing an expression.
    /// </summary>
    internal class ExpressionToken
    {
        ExpressionTokenType type;
        /// <summary>
        /// May be null; stored as the caller's reference.
        /// </summary>
        object value;
        /// <summary>
        /// Stored exactly as given; no range check is made against the expression text.
        /// </summary>
        int position;

        /// <summary>
        /// Kind, value and position are fixed at construction; only private setters exist, so a
        /// token never changes afterwards.
        /// </summary>
        public ExpressionToken(ExpressionTokenType type, object value, int position)
        {
            this.SetTokenType(type);
            this.SetValue(value);
            this.SetPosition(position);
        }

        public ExpressionTokenType TokenType
        {
            get { return type; }
        }

        /// <summary>
        /// Sets the type of the <see cref="ExpressionToken"/>.
        /// </summary>
        /// <param name="type">The <see cref="ExpressionTokenType"/> enumeration value defining the type of the token.</param>
        private void SetTokenType(ExpressionTokenType type)
        {
            this.type = type;
        }

        /// <summary>
        /// Gets the value of the <see cref="ExpressionToken"/>.
        /// </summary>
        public Object Value
        {
            get { return value; }
        }

        /// <summary>
        /// Sets the value of the <see cref="ExpressionToken"/>.
        /// </summary>
        /// <param name="value">The value of the <see cref="ExpressionToken"/>.</param>
        private void SetValue(Object value)
        {
            this.value = value;
        }

        /// <summary>
        /// Gets the position of the <see cref="ExpressionToken"/> in the expression.
        /// </summary>
        public int Position
        {
            get { return position; }
        }

        /// <summary>
        /// Sets the position of the <see cref="ExpressionToken"/> in the expression.
        /// </summary>
        /// <param name="position">The position of the <see cref="ExpressionToken"/> in the expression.</param>
        private void SetPosition(int position)
        {
            this.position = position;
        }
    }
}
