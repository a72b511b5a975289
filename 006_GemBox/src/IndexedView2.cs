/// <summary>
/// A view that reads elements of one slice through a second slice of positions, so element i is
/// values[indices[i]] and the count is the number of indices rather than values. The indexer
/// returns a reference, so callers can write through to the underlying values. ToArray copies the
/// selected elements in index order and repeats any value whose position appears twice.
/// </summary>
internal struct IndexedView2<T>
{
   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   private ArraySlice<T> values;
   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   private ArraySlice<int> indices;

   public IndexedView2(ArraySlice<T> values, ArraySlice<int> indices)
   {
      this.values = values;
      this.indices = indices;
   }

   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   public ArraySlice<T> Values
   {
      get
      {
         return values;
      }
   }

   public ArraySlice<int> GetIndices()
   {
      return indices;
   }

   public int Count()
   {
      return indices.GetLength();
   }

   [System.Runtime.CompilerServices.IndexerName("Item")]
   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   public ref T this[int index]
   {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
      get
      {
         return ref values[indices[index]];
      }
   }

   public T[] ToArray()
   {
      T[] result = new T[Count()];
      for (int i = 0; i < Count(); i++)
      {
         result[i] = this[i];
      }
      return result;
   }
}
