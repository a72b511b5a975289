using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;


internal interface IStorageRecord : IComparable, ISortableItem
{
    int Index();

    void SetIndex(int index);

    byte[] Data();

    void SetData(byte[] data);

    byte[] Key();

    string Label();

    int Count();

    void SetCount(int count);

    byte[] Signature();

    void SetSignature(byte[] signature);

    string Title();

    ushort Code();

    void SetCode(ushort code);

    void Import(Stream stream, ImportOptions options);

    int Version();

    void SetVersion(int version);

    void SetTitle(string title);

    int Revision();

    void SetRevision(int revision);

    long Timestamp();

    void SetTimestamp(long timestamp);

    int Size();

    void SetSize(int size);

    int Offset();

    void SetOffset(int offset);

    BinaryColor Owner();

    void SetOwner(BinaryColor owner);

    RegionRange Region();

    void SetRegion(RegionRange region);

    Guid Identifier();

    void SetIdentifier(Guid identifier);

    void Export(Stream stream);
}
