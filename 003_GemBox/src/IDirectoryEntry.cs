using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;


internal interface IDirectoryEntry : External.NPOI.POIFS.FileSystem.Entry, IEnumerable<External.NPOI.POIFS.FileSystem.Entry>, IEnumerable
{
    IEnumerator<External.NPOI.POIFS.FileSystem.Entry> EnumerateEntries();

    List<string> ListNames();

    bool IsEmpty();

    int EntryCount();

    IDirectoryEntry GetEntry(string name);

    ByteStorage Document();

    void SetDocument(ByteStorage document);

    bool HasEntry(string name);
}
