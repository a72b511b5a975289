using System;

namespace External.CalculationEngine
{
    /// <summary>
    /// Provides the context for the evaluation of an expression.
    /// </summary>
    internal class ExpressionContext
    {
        /// <summary>
        /// Set only by the constructor, so it stays fixed for the life of the context.
        /// </summary>
        ExpressionParser parser; // This field can not be null.

        #region Constructors

        public ExpressionContext(ExpressionParser expressionParser)
        {
            if (expressionParser == null)
            {
                // Rejecting null here keeps Parser non-null for every caller.
                throw new ArgumentNullException("expressionParser");
            }

            this.SetParsser(expressionParser);
        }

        #endregion

        #region Public Properties, Methods

        public ExpressionParser Parser
        {
            get { return this.parser; }
        }

        #endregion

        #region Methods

        void SetParsser(ExpressionParser expressionParser)
        {
            this.parser = expressionParser;
        }

        /// <summary>
        /// Converts a specified <see cref="DateTime"/> that represents a date to a double value.
        /// </summary>
        public virtual double ConvertDateToDouble(DateTime dateTime)
        {
            // Yields days since 30 December 1899 with the time of day as the fraction, so noon on
            // 1 January 1900 gives 2.5.
            return dateTime.ToOADate();
        }

        /// <summary>
        /// Converts the specified double value to a <see cref="DateTime"/> object representing a date.
        /// </summary>
        /// <param name="number">A double containing an OLE Automation date.</param>
        /// <returns>A <see cref="DateTime"/> that contains a value equivalent to the value contained in double.</returns>
        public virtual DateTime ConvertDoubleToDate(double number)
        {
            // Throws ArgumentException for numbers outside the OLE Automation date range; a
            // negative number keeps its fraction as the time, so -1.5 means 29 December 1899 at
            // 12:00.
            return DateTime.FromOADate(number);
        }

        #endregion
    }
}
