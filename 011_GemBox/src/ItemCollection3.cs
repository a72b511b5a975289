/*
 * Abstract base for collections of chained nodes that routes each public ICollection<T0> member to
 * a protected abstract Core method, leaving storage to derived classes. First and Last read the
 * end items, while Remove, Clear, CopyTo and IsReadOnly are implemented explicitly and are
 * reachable only through an ICollection<T0> reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

internal abstract class ItemCollection3<T0> : CollectionRoot, ICollection<T0> 
  where T0 : ChainedNode
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private protected abstract T0 FirstItemCore
  { get; }

  private protected abstract void PushFrontCore(T0 item);

  private protected abstract void PushBackCore(T0 item);

  private protected abstract void AddCore(T0 item);

  private protected abstract bool RemoveCore(T0 item);

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private protected abstract T0 LastItemCore
  { get; }

  private protected abstract void ClearCore();

  private protected abstract bool ContainsCore(T0 item);

  private protected abstract void CopyToCore(T0[] array, int arrayIndex);

  private protected abstract IEnumerator<T0> GetEnumeratorCore();

  /// <summary>
  /// The private protected constructor lets only derived classes in the same assembly create
  /// instances.
  /// </summary>
  private protected ItemCollection3()
  {
  }

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public T0 First
  {
    get => FirstItemCore;
  }

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public T0 Last
  {
    get => LastItemCore;
  }

  public void Add(T0 item)
  {
    AddCore(item);
  }

  public bool Contains(T0 item)
  {
    return ContainsCore(item);
  }

  public IEnumerator<T0> GetEnumerator()
  {
    return GetEnumeratorCore();
  }


  bool ICollection<T0>.IsReadOnly
  {
    get => false;
  }

  bool ICollection<T0>.Remove(T0 item)
  {
    return RemoveCore(item);
  }

  void ICollection<T0>.Clear()
  {
    ClearCore();
  }

  void ICollection<T0>.CopyTo(T0[] array, int arrayIndex)
  {
    CopyToCore(array, arrayIndex);
  }
}
