/*
 * Owner-aware list of ChildObject items that keeps each item's owner pointer in step with
 * membership. It also caches, per LanguageTag family, runs of consecutive items as start/end index
 * pairs. Mutations call EnsureWritable, update owners, then clear the cached ranges with
 * InvalidateCache; the setter and Insert also run ValidateItem first. GetRangesFor rebuilds the
 * ranges lazily, and FindInRanges walks them to find the first item covering a key. Because ranges
 * hold ushort indices, Insert caps the size. A collection without an owner is read-only.
 */
using GemBox.Collections;
using GemBox.Pdf.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
#nullable disable
[DebuggerTypeProxy(typeof (CollectionDebugView<ChildObject>))]
internal sealed class ChildObjectCollection : IList<ChildObject>, ICollection<ChildObject>, IEnumerable<ChildObject>, IEnumerable, IList, ICollection
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal readonly CustomFontFamily Owner;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly List<ChildObject> items;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private Dictionary<LanguageTag, ushort[]> rangesByTag;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private ushort[] defaultRanges;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly ChildObjectCollection Empty = new ChildObjectCollection((CustomFontFamily) null, new List<ChildObject>());

  /// <summary>
  /// The list is stored as given rather than copied. Each item is claimed by setting its owner to
  /// this collection, without passing through ValidateItem.
  /// </summary>
  internal ChildObjectCollection(CustomFontFamily owner, List<ChildObject> annotations)
  {
    this.Owner = owner;
    this.items = annotations;
    for (int index = 0; index < this.items.Count; ++index)
      this.items[index].SetOwner(this);
  }

  public bool IsReadOnly
  {
    get => this.Owner == null || this.Owner.GetSource().aodm();
  }

  public int Count => this.items.Count;

  public ChildObject this[int index]
  {
    get => this.items[index];
    set
    {
      this.EnsureWritable();
      // ValidateItem rejects any item that already has an owner, including the one in this slot,
      // so assigning an item back to its own index throws ArgumentException.
      ValidateItem(value);
      ChildObject previous = this.items[index];
      previous.SetOwner((ChildObjectCollection) null);
      this.items[index] = value;
      value.SetOwner(this);
      // Cached ranges depend only on each item's family and position. If the new item has the very
      // same family object as the old one the cache stays valid, and any other family object, even
      // an equal one, clears it.
      if ((object) value.GetFamily() == (object) previous.GetFamily())
        return;
      this.InvalidateCache();
    }
  }

  /// <summary>
  /// Membership is decided by the item's owner pointer rather than by scanning the list, so the
  /// check is O(1) and null yields false.
  /// </summary>
  public bool Contains(ChildObject item) => object.Equals((object) item?.GetOwner(), (object) this);

  public int IndexOf(ChildObject item) => !this.Contains(item) ? -1 : this.items.IndexOf(item);

  public void Insert(int index, ChildObject item)
  {
    this.EnsureWritable();
    ValidateItem(item);
    // Range arrays store indices as ushort, so the size is capped below ushort.MaxValue. With
    // 65534 items the check sees 65535 and throws, leaving 65534 as the largest count, and every
    // end index fits in a ushort.
    if (this.items.Count + 1 >= (int) ushort.MaxValue)
      throw new InvalidOperationException("Too many annotations per page.");
    this.items.Insert(index, item);
    item.SetOwner(this);
    this.InvalidateCache();
  }

  public void Add(ChildObject item) => this.Insert(this.Count, item);

  public void RemoveAt(int index)
  {
    this.EnsureWritable();
    this.items[index].SetOwner((ChildObjectCollection) null);
    this.items.RemoveAt(index);
    this.InvalidateCache();
  }

  public bool Remove(ChildObject item)
  {
    // An item owned elsewhere gives -1, so Remove returns false without checking writability or
    // touching this collection.
    int index = this.IndexOf(item);
    if (index < 0)
      return false;
    this.RemoveAt(index);
    return true;
  }

  public void Clear()
  {
    this.EnsureWritable();
    // Owners are cleared before the list is emptied, so the removed items pass ValidateItem and
    // can be added to another collection.
    for (int index = 0; index < this.items.Count; ++index)
      this.items[index].SetOwner((ChildObjectCollection) null);
    this.items.Clear();
    this.InvalidateCache();
  }

  public void CopyTo(ChildObject[] array, int arrayIndex) => this.items.CopyTo(array, arrayIndex);

  public IEnumerator<ChildObject> GetEnumerator() => (IEnumerator<ChildObject>) this.items.GetEnumerator();

  internal void InvalidateCache()
  {
    this.rangesByTag = (Dictionary<LanguageTag, ushort[]>) null;
    this.defaultRanges = (ushort[]) null;
  }

  /// <summary>
  /// Returns the ranges of the first fallback of the profile that has a cached entry, stopping at
  /// the first fallback whose tag is empty. If the profile is null or nothing matches, it returns
  /// ranges built with a null profile. Both caches live until the next mutation.
  /// </summary>
  internal ushort[] GetRangesFor(LanguageTag profile)
  {
    if (profile != null)
    {
      if (this.rangesByTag == null)
        this.rangesByTag = ChildObjectCollection.BuildRanges(this.items);
      foreach (LanguageTag key in profile.GetFallbacks())
      {
        if (key.GetTag().Length == 0)
          break;
        ushort[] ushortArray;
        if (this.rangesByTag.TryGetValue(key, out ushortArray))
          return ushortArray;
      }
    }
    if (this.defaultRanges == null)
      this.defaultRanges = ChildObjectCollection.BuildRanges(this.items, (LanguageTag) null);
    return this.defaultRanges;
  }

  /// <summary>
  /// The group holds pairs of start and exclusive end indices. For [0,2,3,4], items 0, 1 and 3 are
  /// checked in that order, and the first whose Covers accepts the key is returned; otherwise the
  /// result is null.
  /// </summary>
  internal ChildObject FindInRanges(ushort[] group, int structParentKey)
  {
    for (int index1 = 0; index1 < group.Length; index1 += 2)
    {
      ushort index2 = group[index1];
      int num = (int) group[index1 + 1];
      for (int index3 = (int) index2; index3 < num; ++index3)
      {
        ChildObject item = this.items[index3];
        if (item.Covers(structParentKey))
          return item;
      }
    }
    return (ChildObject) null;
  }

  private static ushort[] BuildRanges(List<ChildObject> annotations, LanguageTag profile)
  {
    // Collects maximal runs of consecutive matching items as start/end pairs. Take families A, A,
    // B, A with a profile that FamilyMatches accepts for A but not B: index 0 opens a run that
    // ends at 2, the outer increment moves past B to 3, and the result is [0,2,3,4].
    List<ushort> ranges = new List<ushort>(6);
    for (int index = 0; index < annotations.Count; ++index)
    {
      if (ChildObject.FamilyMatches(annotations[index].GetFamily(), profile))
      {
        ranges.Add((ushort) index);
        // The inner loop stops on the first non-matching item or on Count. The outer ++ then skips
        // that item, which has already failed the match.
        ++index;
        while (index < annotations.Count && ChildObject.FamilyMatches(annotations[index].GetFamily(), profile))
          ++index;
        ranges.Add((ushort) index);
      }
    }
    return ranges.ToArray();
  }

  private static Dictionary<LanguageTag, ushort[]> BuildRanges(List<ChildObject> annotations)
  {
    // Builds one range array per distinct non-null family, keyed by the family object met first.
    // Items whose family is null get no key of their own.
    Dictionary<LanguageTag, ushort[]> dictionary = new Dictionary<LanguageTag, ushort[]>();
    for (int index = 0; index < annotations.Count; ++index)
    {
      LanguageTag key = annotations[index].GetFamily();
      if (key != null && !dictionary.ContainsKey(key))
        dictionary.Add(key, ChildObjectCollection.BuildRanges(annotations, key));
    }
    return dictionary;
  }

  internal void EnsureWritable()
  {
    if (this.Owner == null)
      throw new NotSupportedException("Invalid pag page annotation operation: Detached page annotation is read-only.");
    this.Owner.EnsureEditable();
  }

  internal static void ValidateItem(ChildObject item)
  {
    Guard.ThrowIfNull((object) item, nameof (item));
    if (string.IsNullOrEmpty(item.GetSource()))
      throw new ArgumentException("Invalid pag page annotation operation: Type is invalid.");
    if (item.GetOwner() != null)
      throw new ArgumentException();
  }

  bool ICollection.IsSynchronized => false;

  bool IList.IsFixedSize => this.IsReadOnly;

  object ICollection.SyncRoot => (object) null;

  object IList.this[int index]
  {
    get => (object) this[index];
    set => this[index] = (ChildObject) value;
  }

  /// <summary>
  /// Non-ChildObject values give false or -1 here, but the IList Insert, Add, Remove and indexer
  /// setter cast directly and throw InvalidCastException for them.
  /// </summary>
  bool IList.Contains(object value) => value is ChildObject obj && this.Contains(obj);

  int IList.IndexOf(object value) => !(value is ChildObject obj) ? -1 : this.IndexOf(obj);

  void IList.Insert(int index, object value) => this.Insert(index, (ChildObject) value);

  int IList.Add(object value)
  {
    this.Add((ChildObject) value);
    // Add always appends, so the new item's index is Count - 1.
    return this.Count - 1;
  }

  void IList.Remove(object value) => this.Remove((ChildObject) value);

  void ICollection.CopyTo(Array array, int arrayIndex)
  {
    ((ICollection) this.items).CopyTo(array, arrayIndex);
  }

  IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
}
