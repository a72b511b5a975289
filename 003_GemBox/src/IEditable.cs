/*
 * Object that reports whether it is read-only.
 */
using System;

internal interface IEditable
{
    #region Methods

    Boolean IsReadOnly();

    #endregion
}
