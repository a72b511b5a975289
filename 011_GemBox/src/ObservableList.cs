/// <summary>
/// List of distinct, non-null items that raises a change event after each successful Insert, Add,
/// indexer set, RemoveAt, Remove and Clear. Equality for duplicate checks and lookups comes from
/// itemComparer. Handlers are attached and detached without locks through compare-and-swap loops,
/// while ReplaceItems swaps the backing list without checks or notification.
/// </summary>
internal sealed class ObservableList<T> : System.Collections.Generic.IList<T> {
   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   readonly System.Collections.Generic.IEqualityComparer<T> itemComparer;
   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   System.Collections.Generic.List<T> items = [];

   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   System.EventHandler changed;

   internal ObservableList(System.Collections.Generic.IEqualityComparer<T> comparer) {
      // A null comparer falls back to EqualityComparer<T>.Default.
      if (comparer is null)
         itemComparer = System.Collections.Generic.EqualityComparer<T>.Default;
      else
         itemComparer = comparer;
   }

   internal void AddChangedHandler(System.EventHandler handler) {
      var head = changed;

      // Combines the handler into a snapshot and publishes it only if changed still holds that
      // snapshot; if another thread changed it meanwhile, the loop retries with the newer value so
      // no handler is lost.
      for (System.EventHandler prev_head; ;) {
         prev_head = head;
         var current = (System.EventHandler)System.Delegate.Combine(prev_head, handler);
         head = System.Threading.Interlocked.CompareExchange(ref changed, current, prev_head);

         if (head == prev_head)
            break;
      }
   }

   internal void RemoveChangedHandler(System.EventHandler handler) {
      var head = changed;

      for (System.EventHandler prev_head; ;) {
         prev_head = head;
         // Same retry pattern as adding; removing a handler that is not attached leaves the chain
         // as it was.
         var current = (System.EventHandler)System.Delegate.Remove(prev_head, handler);
         head = System.Threading.Interlocked.CompareExchange(ref changed, current, prev_head);

         if (head == prev_head)
            break;
      }
   }

   bool System.Collections.Generic.ICollection<T>.IsReadOnly => false;
   public int Count => items.Count;

   public T this[int index] {
      get {
         return items[index];
      }
      set {
         // For value types the two operands are boxed separately, so only nulls are rejected here.
         if (System.Object.ReferenceEquals(value, default(T)))
            throw new System.ArgumentNullException(StringTable.bvwc(-1060892359), StringTable.bvwc(-1060892404));
         // Contains scans every slot including index itself, so assigning an equal item back to
         // its own position also throws.
         if (Contains(value))
            throw new System.InvalidOperationException($"{StringTable.bvwc(-1060892397)}{value}{StringTable.bvwc(-1060739029)}");
         items[index] = value;
         OnChanged();
      }
   }

   System.Collections.Generic.IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator() => items.GetEnumerator();
   System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => items.GetEnumerator();

   void OnChanged() {
      changed?.Invoke(this, System.EventArgs.Empty);
   }

   public void ReplaceItems(System.Collections.Generic.IEnumerable<T> collection) {
      // Copies the collection into a new list without null or duplicate checks and raises no
      // event.
      items = [.. collection];
   }

   public int IndexOf(T item) {
      // Linear scan with itemComparer returning the first match, so the duplicate checks make
      // Insert and the setter O(n).
      for (var index = 0; index < items.Count; ++index)
         if (itemComparer.Equals(item, items[index]))
            return index;
      return -1;
   }

   public bool Contains(T item) => IndexOf(item) >= 0;
   public void Add(T item) => Insert(Count, item);

   public void Insert(int index, T item) {
      if (System.Object.ReferenceEquals(item, default(T)))
         throw new System.ArgumentNullException(StringTable.bvwc(-1060892337), StringTable.bvwc(-1060892404));
      if (Contains(item))
         throw new System.InvalidOperationException($"{StringTable.bvwc(-1060892397)}{item}{StringTable.bvwc(-1060739029)}");
      items.Insert(index, item);
      OnChanged();
   }

   public bool Remove(T item) {
      var index = IndexOf(item);
      if (index >= 0) {
         // Goes through RemoveAt so the event fires once; an absent item returns false with no
         // event.
         RemoveAt(index);
         return true;
      }
      return false;
   }

   public void RemoveAt(int index) {
      items.RemoveAt(index);
      OnChanged();
   }

   public void Clear() {
      items.Clear();
      OnChanged();
   }

   public void CopyTo(T[] array, int arrayIndex) => items.CopyTo(array, arrayIndex);
}
