/*
 * Exception signalling that ranges combined cell by cell have incompatible sizes; it offers the
 * three usual exception constructors.
 */
using System;

namespace GemBox.CalculationEngine.Ranges
{
    internal class RangeMismatchException : Exception
    {
        public RangeMismatchException()
        {
        }

        public RangeMismatchException(string message)
            : base(message)
        {
        }

        public RangeMismatchException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
