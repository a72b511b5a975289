/*
 * Disposable buffer of T0 items that also sets a boolean flag keyed by an integer.
 */
using System;

internal interface IDataCursor<T0> : IBuffer<T0>, IDisposable
{
    #region Methods

    void SetFlag(Int32 p0, Boolean p1);

    #endregion
}
