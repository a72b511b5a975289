/*
 * Steps through the Memory blocks of an IMemoryList one at a time, starting before the first
 * block. Each constructor takes a different source type but stores it the same way, with its Count
 * captured once. As a ref struct it can live only on the stack. Call MoveNext, and read
 * CurrentMemory only after it has returned true.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

#pragma warning disable 0436

[EditorBrowsable(EditorBrowsableState.Never)]
internal ref struct MemorySlice<T0> where T0 : struct
{
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
  readonly IMemoryList<T0> list;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  readonly int count;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  int index;
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  internal MemorySlice(cyt<T0>.cyu source)
  {
    this.list = source;
    this.count = source.Count;
    this.index = -1;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  internal MemorySlice(cyt<T0>.cyx source)
  {
    this.list = source;
    this.count = source.Count;
    this.index = -1;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  internal MemorySlice(IPixelBuffer<T0> source)
  {
    this.list = source;
    this.count = source.Count;
    this.index = -1;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public Memory<T0> CurrentMemory()
  {
    return this.list[this.index];
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool MoveNext()
  {
    // At the end the index stays on the last block rather than moving past it.
    int next = this.index+1;
    if(next < this.count)
    {
      this.index = next;
      return true;
    }
    return false;
  }
}
