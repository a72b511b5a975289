/*
 * Holder of cloneable T0 data, with a queue sink, an atomicity check, and generic getters and
 * setters that take delegates to read or write parts of the data.
 */
using System;
using System.Collections.Generic;

internal interface IDataSeries<T0> : FormatTarget<T0> where T0 : ICloneable2
{
    #region Properties

    IEnumerable<T0> Data { get; }
    Boolean IsDataAtomic { get; }
    IDataSink<T0> Queue { get; }

    #endregion

    #region Methods

    void SetData(T0 p0);
    TValue GetData<TValue>(Func<T0, TValue> p0);
    void SetData<TValue>(Action<T0, TValue> p0, TValue p1);

    #endregion
}
