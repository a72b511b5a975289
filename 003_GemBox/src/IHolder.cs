using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;


/// <summary>
/// T must derive from EquatableBase&lt;T&gt;, which lets stored values be compared for equality by
/// value.
/// </summary>
internal interface IHolder<T> : IAnnotationHolder where T : EquatableBase<T>
{
    T GetValue();

    void SetValue(T value);

    TValue GetConverted<TValue>(Converter<T, TValue> converter);

    void SetValue(Action<T> update);
}
