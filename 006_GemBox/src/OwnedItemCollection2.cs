/*
 * Keeps an ordered list of IndirectObject items and records ownership on each item through its
 * CacheEntry. Through this class an item can belong to at most one collection at a time.
 * Membership tests read CacheEntry instead of searching the list, and removal and disposal clear
 * it again. Dispose releases the items but leaves them in the list, whereas Clear releases and
 * empties it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using GemBox.Collections;

#nullable disable
[DebuggerTypeProxy(typeof (EnumerableDebugView<IndirectObject>))]
internal sealed class OwnedItemCollection2 : ICollection<IndirectObject>, IEnumerable<IndirectObject>, IEnumerable, IDisposable
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly List<IndirectObject> queue = new List<IndirectObject>();
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal Queue<ContainerObject> suspendedTasks;

  internal OwnedItemCollection2()
  {
  }

  public int Count => this.queue.Count;

  /// <summary>
  /// Returns false when the item is already here. Claims and appends it when it has no owner.
  /// Throws InvalidOperationException when another collection owns it.
  /// </summary>
  public bool TryAdd(IndirectObject item)
  {
    if (item.CacheEntry != this)
    {
      if (item.CacheEntry == null)
      {
        item.CacheEntry = this;
        this.queue.Add(item);
        return true;
      }
      throw new InvalidOperationException();
    }
    return false;
  }

  /// <summary>
  /// Null gives false; otherwise the answer comes from the item's owner reference, with no list
  /// search.
  /// </summary>
  public bool Contains(IndirectObject a) => a?.CacheEntry == this;

  public void Dispose()
  {
    foreach (IndirectObject placedElement in this.queue)
      placedElement.CacheEntry = (OwnedItemCollection2) null;
  }

  internal ReadOnlyCollection<IndirectObject> AsReadOnlyView() => this.queue.AsReadOnly();

  bool ICollection<IndirectObject>.IsReadOnly => false;

  /// <summary>
  /// The duplicate result is ignored, but an item owned elsewhere still throws.
  /// </summary>
  void ICollection<IndirectObject>.Add(IndirectObject a) => this.TryAdd(a);

  bool ICollection<IndirectObject>.Remove(IndirectObject item)
  {
    if (item == null)
      return false;
    if (item.CacheEntry != this)
      return false;
    item.CacheEntry = (OwnedItemCollection2) null;
    // List.Remove searches the list linearly for the item.
    this.queue.Remove(item);
    return true;
  }

  void ICollection<IndirectObject>.Clear()
  {
    this.Dispose();
    this.queue.Clear();
  }

  void ICollection<IndirectObject>.CopyTo(IndirectObject[] a, int b) => this.queue.CopyTo(a, b);

  IEnumerator<IndirectObject> IEnumerable<IndirectObject>.GetEnumerator() => (IEnumerator<IndirectObject>) this.queue.GetEnumerator();

  IEnumerator IEnumerable.GetEnumerator() => (IEnumerator) this.queue.GetEnumerator();
}
