/*
 * Extends the tree node of DirectoryEntry with the stored fields of one directory entry, plus Read
 * and Write on a Stream. An entry therefore serves both as a tree node and as a serialized record.
 */
using System;
using System.IO;

internal interface EntryHandle : IComparable, DirectoryEntry
{
	int GetChild();

	void SetChild(int value);

	byte[] GetCreationDate();

	void SetCreationDate(byte[] value);

	byte[] GetEntryNameBytes();

	string GetEntryName();

	/// <summary>
	/// The sibling and child links here are integer ids, kept alongside the object links inherited
	/// from DirectoryEntry.
	/// </summary>
	int GetLeftSibling();

	void SetLeftSibling(int value);

	byte[] GetModifyDate();

	void SetModifyDate(byte[] value);

	string GetName();

	ushort GetNameLength();

	void SetNameLength(ushort value);

	/// <summary>
	/// Write takes a FormatVersion, while Read takes none.
	/// </summary>
	void Write(Stream stream, FormatVersion version);

	int GetRightSibling();

	void SetRightSibling(int value);

	void SetEntryName(string name);

	int GetSid();

	void SetSid(int value);

	long GetSize();

	void SetSize(long value);

	int GetStartSector();

	void SetStartSector(int value);

	int GetStateBits();

	void SetStateBits(int value);

	NodeColor2 GetEntryColor();

	void SetEntryColor(NodeColor2 value);

	StorageKind GetStorageKind();

	void SetStorageKind(StorageKind value);

	Guid GetClassId();

	void SetClassId(Guid value);

	void Read(Stream stream);
}
