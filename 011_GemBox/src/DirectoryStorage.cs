using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A storage node of a compound file that holds streams and child storages.
/// </summary>
internal class DirectoryStorage : ElementBase
{
  private List<StreamEntry2> _streams = new List<StreamEntry2>();

  private List<DirectoryStorage> _storages = new List<DirectoryStorage>();

  /// <summary>
  /// Holds streams and storages together; BuildTree sorts this list into sibling-tree order.
  /// </summary>
  private List<ElementBase> _children = new List<ElementBase>();

  /// <summary>
  /// Initializes a new instance of <see cref="DirectoryStorage"/>.
  /// </summary>
  internal DirectoryStorage(String name, RenderContext document) : base(name, document)
  {
    SetEntryType(ColorModel2.STGTY_STORAGE);
  }

  internal List<StreamEntry2> GetStreamEntries()
  {
    return _streams;
  }

  internal List<DirectoryStorage> GetChildStorages()
  {
    return _storages;
  }

  /// <summary>
  /// Adds a stream entry to this storage unless one with the same name exists.
  /// </summary>
  public void AddStream(String name, Stream stream)
  {
    String packedName = name;

    // Names are compared exactly, so a duplicate adds nothing and the first stream is kept.
    if (_streams.Exists(e => packedName == e.GetName()))
    {
      return;
    }

    StreamEntry2 entry = new StreamEntry2(packedName, stream, GetDocument());
    _streams.Add(entry);
    _children.Add(entry);
  }

  /// <summary>
  /// Returns the child storage with the specified name or creates a new one if it doesn't exist.
  /// </summary>
  public DirectoryStorage AddStorage(String name)
  {
    String member_name = name;
    DirectoryStorage sub_entry = _storages.Find(s => member_name == s.GetName());

    if (sub_entry != null)
    {
      return sub_entry;
    }

    sub_entry = new DirectoryStorage(member_name, GetDocument());
    _storages.Add(sub_entry);
    _children.Add(sub_entry);

    return sub_entry;
  }

  /// <summary>
  /// Sets the class identifier of this storage.
  /// </summary>
  public void SetClassId(Guid classId)
  {
    SetClsid(classId);
  }

  /// <summary>
  /// Recursively collects all streams and storages contained within this storage, including itself.
  /// </summary>
  internal List<ElementBase> GetAllEntries()
  {
    List<ElementBase> fileElements = new List<ElementBase>();
    return GetAllEntries(fileElements);
  }

  /// <summary>
  /// Order: entries of child storages, then this storage's streams, then this storage last.
  /// </summary>
  private List<ElementBase> GetAllEntries(List<ElementBase> list)
  {
    foreach (DirectoryStorage folderEntry in _storages)
    {
      list.AddRange(folderEntry.GetAllEntries());
    }

    foreach (StreamEntry2 fileEntry in _streams)
    {
      list.Add(fileEntry);
    }

    if (!list.Contains(this))
    {
      list.Add(this);
    }

    return list;
  }

  /// <summary>
  /// Arranges the children of this storage and of all child storages into balanced trees.
  /// </summary>
  internal void ArrangeTree()
  {
    // The root of the children's tree becomes this storage's child id, or uint.MaxValue with no
    // children. Ids are assigned here before child storages number their own children.
    SetChildId(BuildTree());

    foreach (DirectoryStorage storage in _storages)
    {
      storage.ArrangeTree();
    }
  }

  private uint BuildTree()
  {
    // Sorting before numbering makes ids rise in name order.
    _children.Sort(CompareEntryNames);

    foreach (ElementBase elem in _children)
    {
      elem.SetId(GetDocument().GetNextId());
    }

    // Depth is floor(log2 count), the deepest level of the tree; 4 children give depth 2. With no
    // children it is unused, since BuildSubtree returns first.
    return BuildSubtree(_children, (Int32)Math.Floor(Math.Log(_children.Count, 2)), 0);
  }

  private uint BuildSubtree(List<ElementBase> members, Int32 depth, Int32 currentDepth)
  {
    if (members.Count < 1)
    {
      return uint.MaxValue;
    }

    // Only leaves at the deepest level are coloured red; other nodes keep their existing colour.
    if (members.Count == 1)
    {
      if (currentDepth == depth)
      {
        members[0].SetColor(CompressionType.DE_RED);
      }

      return members[0].GetId();
    }

    // The lower middle member becomes the root. For [a,b,c,d], b is the root, a is left, and c is
    // right with d below it; d, at depth 2, is red.
    Int32 index = GetSubtreeRootIndex(members);

    List<ElementBase> subMembers1 = members.GetRange(0, index);
    List<ElementBase> subMembers2 = members.GetRange(index + 1, members.Count - index - 1);

    Int32 sub1Index = GetSubtreeRootIndex(subMembers1);
    Int32 sub2Index = GetSubtreeRootIndex(subMembers2);

    // Sibling ids use the same root index the recursive call will pick.
    if (subMembers1.Count > 0)
    {
      members[index].SetLeftSiblingId(subMembers1[sub1Index].GetId());
      _ = BuildSubtree(subMembers1, depth, currentDepth + 1);
    }

    if (subMembers2.Count > 0)
    {
      members[index].SetRightSiblingId(subMembers2[sub2Index].GetId());
      _ = BuildSubtree(subMembers2, depth, currentDepth + 1);
    }

    return members[index].GetId();
  }

  private static Int32 GetSubtreeRootIndex(List<ElementBase> list)
  {
    return (Int32)Math.Floor((list.Count - 1) / 2.0);
  }

  /// <summary>
  /// Shorter names sort first. Equal lengths compare upper-cased characters by code, so "Zz"
  /// precedes "abc" and "a" equals "A". ToUpper uses the current culture.
  /// </summary>
  protected Int32 CompareEntryNames(ElementBase pe1, ElementBase pe2)
  {
    if (pe1.GetName().Length != pe2.GetName().Length)
    {
      return pe1.GetName().Length.CompareTo(pe2.GetName().Length);
    }

    String s1 = pe1.GetName().ToUpper();
    String s2 = pe2.GetName().ToUpper();

    for (Int32 i = 0; i < s1.Length; i++)
    {
      if (s1[i] != s2[i])
      {
        return ((UInt32)s1[i]).CompareTo((UInt32)s2[i]);
      }
    }

    return 0;
  }
}
