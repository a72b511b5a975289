/*
 * Converts a ValuePair to an untyped object.
 */
using System;

internal interface IValueConverter
{
    #region Methods

    Object ConvertValue(ValuePair p0);

    #endregion
}
