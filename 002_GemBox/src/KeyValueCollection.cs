/*
 * Keyed collection of key-value pairs, looked up by key through the supplied comparer, in which
 * storing a default value deletes the key.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal sealed class KeyValueCollection<TKey, TValue> : KeyedCollection<TKey, KeyValuePair<TKey, TValue>>
{
   internal KeyValueCollection(IEqualityComparer<TKey> comparer)
      : base(comparer)
   {
   }

   public TValue GetValue(TKey key)
   {
      if (!this.Contains(key))
         return default;

      return base[key].Value;
   }

   public void SetValue(TKey key, TValue value)
   {
      // Remove followed by Add moves an updated key to the end, which shifts KeyAt positions. A
      // default value leaves the key absent, matching the default that GetValue returns for
      // missing keys.
      this.Remove(key);
      if (!EqualityComparer<TValue>.Default.Equals(value, default))
         this.Add(new KeyValuePair<TKey, TValue>(key, value));
   }

   public TKey KeyAt(int index)
   {
      return this.Items[index].Key;
   }

   protected override TKey GetKeyForItem(KeyValuePair<TKey, TValue> item)
   {
      return item.Key;
   }
}
