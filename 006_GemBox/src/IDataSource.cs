/*
 * Source and sink of IValueHolder items: items can be listed, checked for presence, queried
 * through a change tracker, added, or projected through a selector.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Source of value holders.
/// </summary>
internal interface IDataSource<T> : IDataSink<T> where T : IValueHolder
{
    IEnumerable<T> GetItems();

    bool HasItems();

    IChangeTracker<T> Query();

    void Add(T item);

    TValue Select<TValue>(Func<T, TValue> selector);

    void AddWith<TValue>(Action<T, TValue> action, TValue value);
}
