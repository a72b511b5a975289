#pragma warning disable 8600, 8601, 8602, 8603, 8604, 8618, 8625, 8629
#pragma warning disable 659, 693, 1591

using System;
using System.IO;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;

internal sealed class CappedCache<TKey, TValue> : IDictionary<TKey, TValue>, ICollection<KeyValuePair<TKey, TValue>>, IEnumerable<KeyValuePair<TKey, TValue>>, IEnumerable, IDictionary, ICollection
{
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly static bool disposableValues;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly static Dictionary<TKey, TValue> emptyEntries;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly int mergeThreshold;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly int retainedCount;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly int maxCount;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly Dictionary<TKey, TValue> pending;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly Action<TValue> evictionHandler;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly bool hasEvictionHandler;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private Dictionary<TKey, TValue> entries;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private int pendingLookups;

   static CappedCache()
   {
      CappedCache<TKey, TValue>.disposableValues = typeof(IDisposable).IsAssignableFrom(typeof(TValue));
      CappedCache<TKey, TValue>.emptyEntries = new Dictionary<TKey, TValue>();
   }

   public CappedCache(int mergeThreshold, int retainedCount, int maxCount, int pendingCapacity, IEnumerable<KeyValuePair<TKey, TValue>>? initialEntries, IEqualityComparer<TKey>? comparer, Action<TValue>? evictionHandler = null)
   {
      this.mergeThreshold = mergeThreshold;
      this.retainedCount = retainedCount;
      this.maxCount = maxCount;
      Dictionary<TKey, TValue> entries;
      if (initialEntries is not null)
      {
         entries = new Dictionary<TKey, TValue>(comparer);
         foreach (KeyValuePair<TKey, TValue> entry in initialEntries)
         {
            entries.Add(entry.Key, entry.Value);
         }
      }
      else
      {
         // The shared empty dictionary is never written to, because the first merge replaces it.
         // It uses the default comparer rather than the supplied one, which only matters while it
         // is empty.
         entries = CappedCache<TKey, TValue>.emptyEntries;
      }

      this.entries = entries;
      this.pending = new Dictionary<TKey, TValue>(pendingCapacity, comparer);
      this.evictionHandler = evictionHandler;
      this.hasEvictionHandler = (this.evictionHandler is not null);
   }

   private Dictionary<TKey, TValue> GetEntries()
   {
      // Interface reads flush first, so pending values are visible through them and the cap is
      // applied.
      this.Flush();
      return this.entries;
   }

   public TValue GetOrAdd(TKey key, Func<TKey, TValue> factory)
   {
      FactoryClosure closure = new FactoryClosure();
      closure.factory = factory;
      return this.GetOrAdd<bool>(key, new Func<TKey, bool, TValue>(closure.Adapt), false);
   }

   public TValue GetOrAdd(TKey key, TryFactory factory)
   {
      TryFactoryClosure closure = new TryFactoryClosure();
      closure.factory = factory;
      return this.GetOrAdd<bool>(key, new Func<TKey, bool, TValue>(closure.Adapt), false);
   }

   public TValue GetOrAdd<TArg>(TKey key, Func<TKey, TArg, TValue> factory, TArg argument)
   {
      // This read happens outside the lock. It depends on entries never being mutated once
      // published: merges always build a new dictionary and swap the reference.
      if (!this.entries.TryGetValue(key, out TValue value))
      {
         lock (this.pending)
         {
            // The check is repeated under the lock because another thread may have merged or added
            // the key since the unlocked read.
            if (!this.entries.TryGetValue(key, out value) && !this.pending.TryGetValue(key, out value))
            {
               // The factory runs inside the lock, so concurrent callers asking for the same key
               // get a single created value. A slow factory blocks every other miss.
               this.pending.Add(key, value = factory(key, argument));
            }

            // Every locked lookup counts, including hits in pending, so repeated misses force a
            // merge even when nothing new was added.
            this.pendingLookups++;
            if (this.pendingLookups >= this.mergeThreshold)
            {
               this.MergePending();
            }
         }
      }

      return value;
   }

   private void Flush()
   {
      lock (this.pending)
      {
         this.MergePending();
      }
   }

   private void MergePending()
   {
      if (this.pending.Count > 0)
      {
         this.pendingLookups = 0;
         Dictionary<TKey, TValue> merged;
         int count = this.entries.Count + this.pending.Count;
         // A merge that would reach maxCount keeps only retainedCount entries. Example: maxCount
         // 100, retainedCount 50, 90 entries and 10 pending give 100, which is not below 100, so
         // only 50 are kept.
         if (count < this.maxCount)
         {
            merged = new Dictionary<TKey, TValue>(count, this.pending.Comparer);
            foreach (KeyValuePair<TKey, TValue> existing in this.entries)
            {
               merged.Add(existing.Key, existing.Value);
            }

            foreach (KeyValuePair<TKey, TValue> entry in this.pending)
            {
               merged.Add(entry.Key, entry.Value);
            }
         }
         else
         {
            count = this.retainedCount;
            merged = new Dictionary<TKey, TValue>(count, this.pending.Comparer);
            // Existing entries take priority over pending ones, in dictionary enumeration order.
            // There is no least-recently-used ordering.
            foreach (KeyValuePair<TKey, TValue> existing in this.entries)
            {
               if (count > 0)
               {
                  merged.Add(existing.Key, existing.Value);
                  count--;
               }
               else if (CappedCache<TKey, TValue>.disposableValues)
               {
                  ((IDisposable)existing.Value).Dispose();
               }
               else
               {
                  // When values are neither disposable nor handled, nothing more needs to be
                  // visited, so the loop stops early.
                  if (!this.hasEvictionHandler)
                  {
                     break;
                  }

                  this.evictionHandler(existing.Value);
               }
            }

            foreach (KeyValuePair<TKey, TValue> entry in this.pending)
            {
               if (count > 0)
               {
                  merged.Add(entry.Key, entry.Value);
                  count--;
               }
               else if (CappedCache<TKey, TValue>.disposableValues)
               {
                  ((IDisposable)entry.Value).Dispose();
               }
               else
               {
                  if (!this.hasEvictionHandler)
                  {
                     break;
                  }

                  this.evictionHandler(entry.Value);
               }
            }
         }

         // The new dictionary is published only after it is fully built, which is what lets
         // readers skip the lock.
         this.entries = merged;
         this.pending.Clear();
      }
   }

   int ICollection<KeyValuePair<TKey, TValue>>.Count
   {
      get => this.GetEntries().Count;
   }

   int ICollection.Count
   {
      get => this.GetEntries().Count;
   }

   bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
   {
      get => true;
   }

   bool IDictionary.IsReadOnly
   {
      get => true;
   }

   bool IDictionary.IsFixedSize
   {
      get => false;
   }

   bool ICollection.IsSynchronized
   {
      get => ((ICollection)this.GetEntries()).IsSynchronized;
   }

   object ICollection.SyncRoot
   {
      get => ((ICollection)this.GetEntries()).SyncRoot;
   }

   ICollection<TKey> IDictionary<TKey, TValue>.Keys
   {
      get => this.GetEntries().Keys;
   }

   ICollection IDictionary.Keys
   {
      get => ((IDictionary)this.GetEntries()).Keys;
   }

   ICollection<TValue> IDictionary<TKey, TValue>.Values
   {
      get => this.GetEntries().Values;
   }

   ICollection IDictionary.Values
   {
      get => ((IDictionary)this.GetEntries()).Values;
   }

   TValue IDictionary<TKey, TValue>.this[TKey key]
   {
      get => this.GetEntries()[key];
      set => throw new NotSupportedException();
   }

   object? IDictionary.this[object key]
   {
      get => ((IDictionary)this.GetEntries())[key];
      set => throw new NotSupportedException();
   }

   bool IDictionary<TKey, TValue>.ContainsKey(TKey key)
   {
      return this.GetEntries().ContainsKey(key);
   }

   bool IDictionary.Contains(object key)
   {
      return ((IDictionary)this.GetEntries()).Contains(key);
   }

   bool IDictionary<TKey, TValue>.TryGetValue(TKey key, out TValue value)
   {
      return this.GetEntries().TryGetValue(key, out value);
   }

   bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
   {
      return ((ICollection<KeyValuePair<TKey, TValue>>)this.GetEntries()).Contains(item);
   }

   void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
   {
      ((ICollection<KeyValuePair<TKey, TValue>>)this.GetEntries()).CopyTo(array, arrayIndex);
   }

   void ICollection.CopyTo(Array array, int index)
   {
      ((ICollection)this.GetEntries()).CopyTo(array, index);
   }

   IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
   {
      return this.GetEntries().GetEnumerator();
   }

   IEnumerator IEnumerable.GetEnumerator()
   {
      return ((IEnumerable)this.GetEntries()).GetEnumerator();
   }

   IDictionaryEnumerator IDictionary.GetEnumerator()
   {
      return ((IDictionary)this.GetEntries()).GetEnumerator();
   }

   void IDictionary<TKey, TValue>.Add(TKey key, TValue value)
   {
      throw new NotSupportedException();
   }

   void IDictionary.Add(object key, object? value)
   {
      throw new NotSupportedException();
   }

   void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
   {
      throw new NotSupportedException();
   }

   bool IDictionary<TKey, TValue>.Remove(TKey key)
   {
      throw new NotSupportedException();
   }

   void IDictionary.Remove(object key)
   {
      throw new NotSupportedException();
   }

   bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
   {
      throw new NotSupportedException();
   }

   void ICollection<KeyValuePair<TKey, TValue>>.Clear()
   {
      throw new NotSupportedException();
   }

   void IDictionary.Clear()
   {
      throw new NotSupportedException();
   }

   private sealed class FactoryClosure
   {
      public Func<TKey, TValue> factory;

      public FactoryClosure()
      {
      }

      internal TValue Adapt(TKey key, bool unused)
      {
         return this.factory(key);
      }
   }

   private sealed class TryFactoryClosure
   {
      public TryFactory factory;

      public TryFactoryClosure()
      {
      }

      internal TValue Adapt(TKey key, bool unused)
      {
         TValue value;
         // The return value of the try-factory is ignored. On failure, whatever the out parameter
         // holds, usually default, is cached.
         this.factory(key, out value);
         return value;
      }
   }

   public delegate bool TryFactory(TKey key, out TValue value);
}
