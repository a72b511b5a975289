/*
 * A storage entry in a compound-file directory tree that owns child streams and child storages.
 * Children are kept in type-specific lists plus _recordList, which holds both kinds and drives
 * tree building; a repeated name adds nothing. BuildTree must run after all children are added.
 * For each directory it sorts _recordList by name, assigns DIDs from the file in that order, links
 * the entries into a balanced binary tree, stores the root as the child DID and recurses into
 * subfolders. GetAllItems flattens the subtree, listing descendants ahead of their directory.
 */
using System;
using System.Collections.Generic;

internal class StorageDirectory : StorageItem
{
    private List<StorageStream> _streamList = [];
    private List<StorageDirectory> _storageList = [];
    private List<StorageItem> _recordList = [];
    internal StorageDirectory(string name, HwpV5File file) : base(name, file)
    {
        SetType(STGTY.STGTY_STORAGE);
    }
    internal List<StorageStream> GetEntries()
    {
        return _streamList;
    }
    internal List<StorageDirectory> GetFolders()
    {
        return _storageList;
    }
    public void AddEntry(string s, System.IO.Stream stm)
    {
        StorageDirectory.EntryNameFilter predicate = new StorageDirectory.EntryNameFilter();
        predicate.Name = s;
        // Matching is exact and case-sensitive. When the name already exists, the given stream is
        // dropped and nothing is reported.
        if (!_streamList.Exists(predicate.MatchesName))
        {
            StorageStream storageStream = new StorageStream(predicate.Name, stm, GetFile());
            _streamList.Add(storageStream);
            _recordList.Add(storageStream);
        }
    }
    public StorageDirectory GetOrAddFolder(string s)
    {
        StorageDirectory.ChildNameFilter predicate = new StorageDirectory.ChildNameFilter();
        predicate.Name = s;
        StorageDirectory storageDirectory = null;
        // A repeated name returns the existing folder rather than adding a second one.
        storageDirectory = _storageList.Find(predicate.MatchesName);
        if (storageDirectory == null)
        {
            storageDirectory = new StorageDirectory(predicate.Name, GetFile());
            _storageList.Add(storageDirectory);
            _recordList.Add(storageDirectory);
        }
        return storageDirectory;
    }
    public void RemoveById(Guid clsid)
    {
        SetCLSID(clsid);
    }
    internal List<StorageItem> GetAllItems()
    {
        List<StorageItem> list = new List<StorageItem>();
        return GetAllItems(list);
    }
    private List<StorageItem> GetAllItems(List<StorageItem> list)
    {
        foreach (StorageDirectory storage in _storageList)
        {
            // Each subfolder's own call appends its whole subtree and finally the subfolder
            // itself, so children precede their parents in the result.
            list.AddRange(storage.GetAllItems());
        }
        foreach (StorageStream stream in _streamList)
        {
            list.Add(stream);
        }
        if (!(list.Contains(this)))
        {
            list.Add(this);
        }
        return list;
    }
    internal void BuildTree()
    {
        SetChildDID(BuildRedBlackTree_deActivable());
        foreach (StorageDirectory storage in _storageList)
        {
            storage.BuildTree();
        }
    }
    private uint BuildRedBlackTree_deActivable()
    {
        // DIDs follow the sorted order, so a directory's children get consecutive numbers before
        // the recursive BuildTree calls number any grandchild.
        _recordList.Sort(new Comparison<StorageItem>(CompareNames));
        foreach (StorageItem storageItem in _recordList)
        {
            storageItem.SetDID(GetFile().GetNextDID());
        }
        // Depth of the deepest full level: 5 entries give floor(log2 5) = 2. Only single-entry
        // sublists reached at that depth are colored red.
        int levelLimit = (int)Math.Floor(Math.Log(_recordList.Count, 2));
        return BuildRedBlackTree_deActivable(_recordList, levelLimit, 0);
    }
    private uint BuildRedBlackTree_deActivable(List<StorageItem> listRecord, int levelLimit, int currentLevel)
    {
        if (listRecord.Count < 1)
        {
            // uint.MaxValue is returned when there is no entry, and it becomes the child DID of an
            // empty directory.
            return uint.MaxValue;
        }
        else if (listRecord.Count == 1)
        {
            if (currentLevel == levelLimit)
            {
                listRecord[0].SetColor(eColor.DE_RED);
            }
            uint _childDID = listRecord[0].GetDID();
            return _childDID;
        }
        else
        {
            // The midpoint root splits the sorted list. With 5 entries index 2 is the root; the
            // left part [0,1] picks index 0 with 1 as its right child, and the right part [3,4]
            // picks 3 with 4 as its right child.
            int num = Record_DeActivable_GetRootIndex(listRecord);
            List<StorageItem> list = listRecord.GetRange(0, num);
            List<StorageItem> list2 = listRecord.GetRange(num + 1, listRecord.Count - num - 1);
            // These must use the same root rule as the recursive call, so the linked child DID is
            // the root that call builds.
            int index = Record_DeActivable_GetRootIndex(list);
            int index2 = Record_DeActivable_GetRootIndex(list2);
            if (list.Count > 0)
            {
                listRecord[num].SetLeftChildDID(list[index].GetDID());
                BuildRedBlackTree_deActivable(list, levelLimit, currentLevel + 1);
            }
            if (list2.Count > 0)
            {
                listRecord[num].SetRightChildDID(list2[index2].GetDID());
                BuildRedBlackTree_deActivable(list2, levelLimit, currentLevel + 1);
            }
            return listRecord[num].GetDID();
        }
    }
    private static int Record_DeActivable_GetRootIndex(List<StorageItem> list)
    {
        return (int)Math.Floor(((list.Count - 1) / 2.0));
    }
    protected int CompareNames(StorageItem obj1, StorageItem obj2)
    {
        // Shorter names sort first regardless of letters, so "Zz" comes before "AAA". Equal
        // lengths compare upper-cased characters by code unit, so names differing only in case
        // compare as equal.
        if (obj1.GetName().Length != obj2.GetName().Length)
        {
            return obj1.GetName().Length.CompareTo(obj2.GetName().Length);
        }
        else
        {
            string text = obj1.GetName().ToUpper();
            string text2 = obj2.GetName().ToUpper();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] != text2[i])
                {
                    return ((uint)text[i]).CompareTo((uint)text2[i]);
                }
            }
            return 0;
        }
    }
    private sealed class ChildNameFilter
    {
        public string Name;
        public ChildNameFilter()
        {
        }
        internal bool MatchesName(StorageDirectory obj)
        {
            return Name == obj.GetName();
        }
    }
    private sealed class EntryNameFilter
    {
        public string Name;
        public EntryNameFilter()
        {
        }
        internal bool MatchesName(StorageStream obj)
        {
            return Name == obj.GetName();
        }
    }
}
