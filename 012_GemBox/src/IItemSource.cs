/*
 * Value holder over ICopyable items that lists them, tells whether any exist, exposes a view, and
 * applies actions or selectors.
 */
using System;
using System.Collections.Generic;

internal interface IItemSource<T> : IValueHolder<T>
    where T : ICopyable
{
    IEnumerable<T> GetItems();

    bool HasItems();

    IOwnerBinder<T> GetView();

    void Apply(T item);

    TValue Select<TValue>(Func<T, TValue> selector);

    void Apply<TValue>(Action<T, TValue> action, TValue value);
}
