/*
 * Numeric stepping: a step size, a sequence from start to stop with a count, a bound test, and
 * normalization of a value.
 */
using System;
using System.Collections.Generic;

internal interface INumericRange
{
    #region Methods

    Double GetStep();
    IEnumerable<Double> GetRange(Double start, Double stop, Int32 count);
    Boolean IsInRange(Double current, Double stop);
    Double Normalize(Double current);

    #endregion
}
