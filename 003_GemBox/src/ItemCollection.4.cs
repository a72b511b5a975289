/*
 * Builds a collection that stores, in a fixed-size array, the elements another item collection
 * held at construction, reusing that collection's owner and source.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

[DebuggerTypeProxy(typeof(ItemCollectionDebugView))]
internal abstract partial class ItemCollection : IEnumerable<Element>, IEnumerable {
  [DefaultMember("Item")]
  private sealed class ItemArray : ItemCollection {
    public ItemArray(ItemCollection itemCollection)
      : base(itemCollection.GetOwner(), itemCollection.GetSource()) {
      // The array length is fixed at the source's count, and slots are filled by index from zero.
      items = new Element[itemCollection.GetCount()];
      for (int i = 0; i < items.Length; i++) {
        items[i] = itemCollection[i];
      }
    }
  }
}
