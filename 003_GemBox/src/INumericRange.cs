using System;
using System.Collections.Generic;

/// <summary>
/// Steps through and tests numeric ranges; Normalize maps a value onto the range's scale.
/// </summary>
internal interface INumericRange
{
    #region Methods

    Double GetStep();
    IEnumerable<Double> GetRange(Double p0, Double p1, Int32 p2);
    Boolean IsInRange(Double p0, Double p1);
    Double Normalize(Double p0);

    #endregion
}
