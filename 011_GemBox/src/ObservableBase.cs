/*
 * Holder of SelfBase-constrained items: get one, add one, or apply an action to each.
 */
using System;

internal interface ObservableBase<T> : IValueMapper<T> where T : SelfBase<T>
{
    T GetItem();

    void AddItem(T item);

    void ForEachItem(Action<T> action);
}
