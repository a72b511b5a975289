using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;


internal interface IPackageSource
{
    ObjectCollectionBase Source { get; }

    bool IsReadOnly();

    IPackageHeader Header { get; }

    bool IsValid();

    void Load(Stream stream);

    void Save();
}
